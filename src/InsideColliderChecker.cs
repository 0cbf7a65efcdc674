using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks objects on the "Pipe" layer that are currently overlapping this trigger.
/// </summary>
public class InsideColliderChecker : MonoBehaviour
{
    public CircleCollider2D m_collider;

    private int layer;
    private List<GameObject> m_colliders = new  List<GameObject>();

	void Start ()
	{
		layer = LayerMask.NameToLayer("Pipe"); 
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		// Duplicates are skipped, so one object counts once even with several colliders entering.
		if (other.gameObject.layer == layer && !m_colliders.Contains(other.gameObject))m_colliders.Add(other.gameObject);
	}
	
	public void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.layer == layer && m_colliders.Contains(other.gameObject))m_colliders.Remove(other.gameObject);
	}

    public bool IsInsideLayer()
    {
        return m_colliders.Count > 0;
    }
}
