/*
 * Deactivates its own object whenever it is enabled inside a chase level.
 */
using UnityEngine;

public class DisableIfChaseScene : MonoBehaviour {

	void OnEnable ()
    {
        gameObject.SetActive(!LevelController.instance.IsChaselevel);
    }


}
