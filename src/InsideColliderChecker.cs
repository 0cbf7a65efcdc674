using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks colliders on the "Pipe" layer that are currently overlapping this trigger.
/// </summary>
public class InsideColliderChecker : MonoBehaviour
{
    public CircleCollider2D m_collider;

    private int layer;
    private List<Collider2D> m_colliders = new  List<Collider2D>();

	void Start ()
	{
		layer = LayerMask.NameToLayer("Pipe"); 
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		// Each collider counts, so an object with several stays inside until the last one exits.
		if (other.gameObject.layer == layer && !m_colliders.Contains(other))m_colliders.Add(other);
	}
	
	public void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.layer == layer && m_colliders.Contains(other))m_colliders.Remove(other);
	}

    public bool IsInsideLayer()
    {
        return m_colliders.Count > 0;
    }
}
