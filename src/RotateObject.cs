/*
 * Spins its object about z at m_rotationSpeed degrees a second. It registers with the checkpoint
 * manager so RestoreState can reset to the rotation stored in Awake or by the last StoreState
 * call.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour, iCheckpointRestoreable
{
    private Quaternion m_storedRotation;

    private Vector3 m_rotationAxis = new Vector3(0.0f, 0.0f, 1.0f);

    public float m_rotationSpeed = 30.0f;

    public void OnEnable()
    {
        CheckpointManager.AddCheckpointRestoreable(this);
    }

    private void Awake()
    {
        StoreState();
    }

	private void Update ()
	{
        transform.Rotate(m_rotationAxis, m_rotationSpeed * Time.deltaTime);
	}

    public void StoreState()
    {
        m_storedRotation = transform.rotation;
    }

    public void RestoreState()
    {
        transform.rotation = m_storedRotation;
    }
}
