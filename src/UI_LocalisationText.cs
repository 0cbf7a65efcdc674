/*
 * On Awake, fills a sibling Text with the localised string for m_localisationID and applies the
 * localisation font.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LocalisationText : MonoBehaviour {

    public string m_localisationID;

    void Awake () {

        Text textComponent = GetComponent<Text>();

        if (textComponent != null)
        {
            // An empty ID leaves the text as authored in the scene.
            if (!string.IsNullOrEmpty(m_localisationID))
            {
                // Accessing Instance loads the system if needed, so m_font is set before the check
                // below.
                textComponent.text = LocalisationSystem.Instance.GetText(m_localisationID);
            }
            else
            {
                //  The Localisation ID is not set!
            }

            if( LocalisationSystem.m_font != null )
            {
                textComponent.font = LocalisationSystem.m_font;
            }
        }
        else
        {
            // Passing the GameObject as context lets the editor highlight it when the log entry is
            // clicked.
            Debug.Log("ERROR: UI_LocalisationText attached to component that doesn't have text component [CLICK ME]", this.gameObject);
        }

	}
}
