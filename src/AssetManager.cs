/*
 * On Awake, loads every sprite in the MainSprites resource folder into an array reachable through
 * the static instance.
 */
using UnityEngine;

public class AssetManager : MonoBehaviour {

    public static AssetManager instance;

    public Sprite[] m_mainSprites;


    public void Awake()
    {
        instance = this;

        m_mainSprites = Resources.LoadAll<Sprite>("MainSprites");
    }
}
