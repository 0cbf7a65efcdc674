/*
 * Button target that loads the scene named in m_sceneToLoad asynchronously; the populator fills in
 * these fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DebugLoadScene : MonoBehaviour {
    public string m_sceneToLoad = string.Empty;
    public Text m_text;
    public Image m_pineapple1;
    public Image m_pineapple2;
    public Image m_pineapple3;

    public void Clicked()
    {
        SceneManager.LoadSceneAsync(m_sceneToLoad);
    }
}
