/*
 * Starts the assigned tutorial each time Tipler enters this trigger.
 */
using UnityEngine;

public class TutorialZone : MonoBehaviour {

	public Tutorial tutorial;

	void OnTriggerEnter2D(Collider2D other){

		if (PhysicHelper.ColliderIsTipler(other)) {
			tutorial.ActivateTutorial();		
		}
	}
}
