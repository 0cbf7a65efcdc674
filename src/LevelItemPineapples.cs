/*
 * Holds a level slot's three pineapple images and the sprites swapped into them.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelItemPineapples : MonoBehaviour {

    public Image m_pineapple1;
    public Image m_pineapple2;
    public Image m_pineapple3;

    public Sprite m_pineappleCollected;
    public Sprite m_pineappleUncollected;
}
