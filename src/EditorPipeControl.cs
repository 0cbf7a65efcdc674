using UnityEngine;
using System.Collections.Generic;
using Career.Managers.Data;
using System;

#if(UNITY_EDITOR)
using UnityEditor;
#endif

[ExecuteInEditMode]
public class EditorPipeControl : MonoBehaviour {

    public enum PipeType
    {
        Custom,
        Diagonal,
        JointDown,
        JointUp,  
        StraightMedium,
        StraightShort,
        DropThrough,

        VerticalMoving,
        HorizontalMoving
    }


    private static string m_levelTheme = "Default";
    public static string LevelTheme
    {
        set{m_levelTheme = value;}
        get{return m_levelTheme;}
    }

    public static string m_themeOfSpriteDictionary = "Default";

    public static Dictionary<string, List<Sprite>> m_pipeSprites = new Dictionary<string, List<Sprite>>();
    public static void BuildSpriteDictionary()
    {
        m_pipeSprites.Clear();
        Sprite[] allPipes = Resources.LoadAll<Sprite>("MainSprites");

        string theme = m_levelTheme;

        m_themeOfSpriteDictionary = theme;


        foreach (PipeType pt in Enum.GetValues(typeof(PipeType)))
        {
            if (pt != PipeType.Custom)
            {
                string key = pt.ToString();

                List<Sprite> spriteList = new List<Sprite>();
                foreach (var v in allPipes)
                {
                    string name = v.name;
                    if (name.Contains(key) == true)
                    {
                        if (name.Contains(theme))
                        {
                            spriteList.Add(v);
                        }                       
                    }
                }
                m_pipeSprites.Add(key, spriteList);
            }           
        }
    }

    public PipeType m_pipeType = PipeType.Custom;
    public SpriteRenderer m_spriteRenderer;

    public EditorThemeAssetSwapper[] m_themeAssetSwappers;
   

    public static bool m_pipeSnapEnabled = true;

    public void SetPipeSprite(bool rebuild = false)
    {
        bool issue = false;
        string key = m_pipeType.ToString();

        if (rebuild == true)
        {

            BuildSpriteDictionary();
        }

        if (m_pipeSprites.ContainsKey(key) == true)
        {           
            List<Sprite> spriteList = m_pipeSprites[key];
            if (spriteList.Count > 0)
            {
                if (m_spriteRenderer != null)
                {
                    m_spriteRenderer.sprite = spriteList[UnityEngine.Random.Range(0, spriteList.Count)];
                }                
            }
            else
            {
                issue = true;
            }            
        }
        else
        {
            issue = true;
        }


        Sprite[] allSprites = AssetManager.instance.m_mainSprites;
        foreach (EditorThemeAssetSwapper editorThemeAssetSwapper in m_themeAssetSwappers)
        {
            editorThemeAssetSwapper.SwapSprite(ref m_pipeSprites, allSprites, m_levelTheme);
            editorThemeAssetSwapper.SwapParticleSprite(ref m_pipeSprites, allSprites, m_levelTheme);
        }



        if (issue == true && m_pipeType != PipeType.Custom)
        {
            Debug.Log("ERROR: Missing sprite for " + m_pipeType.ToString() + " in theme " + m_levelTheme);
        }
    }
}
