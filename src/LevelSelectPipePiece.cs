/*
 * Holds a pipe's water fill images, which LevelItem fills, plus its animator and images.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectPipePiece : MonoBehaviour {
    public Image m_waterImage;
    public Image m_waterImage1;
    public Animator m_animator;
    public Image m_pipePieceImage;
    public Image[] m_additionalPipeImages;
}
