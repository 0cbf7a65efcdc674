/*
 * On every enable, jumps the animator to the state named for the active scene's level theme; a
 * crossfade time of zero makes the switch instant. If LevelDatabase has no instance nothing
 * changes, and a theme without a branch below also leaves the current state.
 */
using UnityEngine;
using Career.Managers.Data;
using Base.Managers;

public class WorldAnimatorStateSwapper : MonoBehaviour {

	public Animator m_animator;
	public string m_tropicalState;
	public string m_hellState;
    public string m_nuclearState;
    public string m_scifi;
    public string m_christmas;


    /// <summary>
    /// Runs on each enable rather than once, so reactivating the object reapplies the theme state.
    /// </summary>
    void OnEnable()
    {
        Setup();
    }

    private void Setup()
    {

        if (LevelDatabase.instance != null)
        {
            LevelData? levelData = LevelDatabase.instance.GetLevelDataForActiveScene();

            // A scene missing from the database leaves the animator in its default state.
            if (levelData == null)
            {
                return;
            }
            LevelTheme theme = levelData.Value.LevelTheme;

            if (theme == LevelTheme.Hell)
            {
                m_animator.CrossFade(m_hellState, 0.0F);
            }
            else if (theme == LevelTheme.Nuclear)
            {
                m_animator.CrossFade(m_nuclearState, 0.0F);
            }
            else if (theme == LevelTheme.Scifi)
            {
                m_animator.CrossFade(m_scifi, 0.0F);
            }
            

            else if (theme == LevelTheme.Christmas)
            {
                m_animator.CrossFade(m_christmas, 0.0F);
            }
            else if (theme == LevelTheme.Tropical)
            {
                m_animator.CrossFade(m_tropicalState, 0.0F);
            }

        }
    }

   

}
