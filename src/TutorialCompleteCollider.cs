/*
 * Marks the tutorial key completed whenever Tipler enters this trigger.
 */
using UnityEngine;

public class TutorialCompleteCollider : MonoBehaviour {

	public string m_tutorialCompleteString;

	void OnTriggerEnter2D(Collider2D other){

		if (PhysicHelper.ColliderIsTipler(other)) {
			GameDataManager.instance.SetTutorialCompleted(m_tutorialCompleteString);
		}
	}
}
