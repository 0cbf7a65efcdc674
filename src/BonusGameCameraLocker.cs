/*
 * Locks the camera's horizontal follow once, on the first frame during the bonus game in which
 * this object's viewport x falls below 1, that is, left of the right screen edge. The m_hasLocked
 * flag stops any further checks after the lock.
 */
using UnityEngine;

public class BonusGameCameraLocker : MonoBehaviour {

    private CameraFollow m_cameraFollow;
    private LevelController m_levelController;
    private bool m_hasLocked = false;
    // Use this for initialization
    void Start()
    {
        m_cameraFollow = GameObject.FindObjectOfType<CameraFollow>();
        m_levelController = LevelController.instance;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(m_hasLocked == false)
        {
            if (m_levelController.LevelState == LevelController.LevelStates.BonusGame)
            {
                Vector3 pos = CameraFollow.instance.GameCamera.WorldToViewportPoint(transform.position);
                if (pos.x < 1)
                {
                    m_cameraFollow.LockX();
                    m_hasLocked = true;
                }
            }
        }
	}
}
