/*
 * Creates the persistent scripts object, then loads the scene after the current one in build
 * order, so a scene must exist at the next build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Bootflow : MonoBehaviour
{
    public GameObject m_persistentScriptsPrefab;

    // Use this for initialization
    void Start()
    {
        Instantiate(m_persistentScriptsPrefab);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
              
    }
}
