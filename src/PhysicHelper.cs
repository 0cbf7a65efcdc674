/*
 * A collider counts as the Tipler when its parent is TiplerController.instance's GameObject. The
 * result is false when there is no instance or no parent.
 */
using UnityEngine;

public class PhysicHelper : MonoBehaviour 
{
	public static bool ColliderIsTipler(Collider2D collider)
	{
		return TiplerController.instance != null && collider.transform.parent != null && collider.transform.parent.gameObject == TiplerController.instance.gameObject;
	}
}
