/*
 * On Awake, swaps a sibling Text's font for the localisation font without loading the system
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FontSwapper : MonoBehaviour {

    // Use this for initialization
    void Awake () {

        Text textComponent = GetComponent<Text>();

        if( textComponent != null && LocalisationSystem.m_font != null )
        {
            textComponent.font = LocalisationSystem.m_font;
        }
	    
	}
}
