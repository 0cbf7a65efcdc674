/*
 * Gives an object a theme-matched sprite and particle sprite, using a sprite-name cache shared
 * with EditorPipeControl. On first use of a key, each swap builds a list of every sprite whose
 * name contains both the folder name and the theme, stores it in the passed dictionary, then picks
 * one entry at random. If the list is empty, the renderer falls back to m_defaultSprite or an
 * error is logged.
 */
using UnityEngine;
using Career.Managers.Data;
using System.Collections.Generic;

public class EditorThemeAssetSwapper : MonoBehaviour {

	public string m_spriteFolder;
	public SpriteRenderer m_spriteRenderer;
    public Sprite m_defaultSprite;

    public string m_particleFolder;
    public ParticleSprites m_particleSprites;

    public void SwapSprite(ref Dictionary<string, List<Sprite>> pipeSprites, Sprite[] allSprites, string theme)
    {
        if (m_spriteRenderer != null)
        {
            bool issue = false;

            // Entries are keyed by folder only, so a list built for one theme is reused for later
            // themes until the dictionary is cleared, as BuildSpriteDictionary does at its start.
            if (pipeSprites.ContainsKey(m_spriteFolder) == false)
            {
                List<Sprite> spriteList = new List<Sprite>();
                foreach (var v in allSprites)
                {
                    string name = v.name;

                    if (name.Contains(m_spriteFolder) == true)
                    {
                        if (name.Contains(theme))
                        {
                            spriteList.Add(v);
                        }
                    }
                }
                pipeSprites.Add(m_spriteFolder, spriteList);
            }

            if (pipeSprites.ContainsKey(m_spriteFolder) == true)
            {
                List<Sprite> spriteList = pipeSprites[m_spriteFolder];
                if (spriteList.Count > 0)
                {
                    // Random.Range with int bounds excludes the upper bound, so the index runs
                    // from 0 to Count - 1.
                    m_spriteRenderer.sprite = spriteList[UnityEngine.Random.Range(0, spriteList.Count)];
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

            // Both a missing key and an empty list end up here.
            if(issue == true)
            {
                if(m_defaultSprite != null)
                {
                    m_spriteRenderer.sprite = m_defaultSprite;

                }
                else
                {
                    Debug.Log("ERROR: Missing sprite for " + m_spriteFolder, this.gameObject);
                }               
            }
        }
    }

    public void SwapParticleSprite(ref Dictionary<string, List<Sprite>> pipeSprites, Sprite[] allSprites, string theme)
    {
        if (m_particleSprites != null)
        {
            bool issue = false;

            // The "PART_" prefix keeps particle lists apart from the sprite list cached under the
            // same folder name.
            if (pipeSprites.ContainsKey("PART_" + m_particleFolder) == false)
            {
                List<Sprite> spriteList = new List<Sprite>();
                foreach (var v in allSprites)
                {
                    string name = v.name;

                    if (name.Contains(m_particleFolder) == true)
                    {
                        if(name.Contains(theme))
                        {
                            // Particle sprites must also contain "Particles" in their name.
                            if (name.Contains("Particles"))
                            {
                                spriteList.Add(v);
                            }
                            
                        }
                    }
                }
                pipeSprites.Add("PART_"+m_particleFolder, spriteList);
            }

            if (pipeSprites.ContainsKey("PART_"+m_particleFolder) == true)
            {
                List<Sprite> spriteList = pipeSprites["PART_"+m_particleFolder];
                if (spriteList.Count > 0)
                {                  
                    m_particleSprites.sprite = spriteList[UnityEngine.Random.Range(0, spriteList.Count)];
                    m_particleSprites.UpdateMaterialUVs();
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

            // Particles have no default sprite, so a missing list only logs and leaves the current
            // sprite in place.
            if (issue == true)
            {                 
                Debug.Log("ERROR: Missing Particle sprite for " + m_particleFolder, this.gameObject);
            }
        }
    }
}
