/*
 * Deactivates its own object once its position leaves the game camera's viewport x range of 0 to
 * 1; vertical position is not checked.
 */
using UnityEngine;

public class DisableOutsideView : MonoBehaviour {

	// Update is called once per frame
	void Update ()
    {
        Vector3 screenPos = CameraFollow.instance.GameCamera.WorldToViewportPoint(transform.position);

        if(screenPos.x < 0.0f || screenPos.x > 1.0f)
        {
            gameObject.SetActive(false);
        }
	}
}
