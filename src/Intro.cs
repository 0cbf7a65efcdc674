using UnityEngine;
using UnityEngine.UI;

public class Intro : MonoBehaviour {

	public string[] m_introStrings;

	public Text m_text;

	public GameObject m_tutorialObj;

	int m_textIndex;

	bool m_introActive;

	float m_timeSinceChange;

	void StartIntro () {
	
		//set first text
		m_text.text = LocalisationSystem.Instance.GetText(m_introStrings[m_textIndex]);

		//turn tutorial on
		m_tutorialObj.SetActive(true);

		//start counting up
		m_introActive = true;
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(m_introActive){

			m_timeSinceChange += Time.deltaTime;

			// Each line shows about 2 seconds; the modulo keeps the overshoot, so 2.03 leaves 0.03
			// toward the next line.
			if(m_timeSinceChange > 2f){

				m_timeSinceChange %= 2;
				m_textIndex++;

				if(m_textIndex < m_introStrings.Length){

				m_text.text = LocalisationSystem.Instance.GetText(m_introStrings[m_textIndex]);
				} else {

					GameDataManager.instance.SetIntroWatched();
					m_introActive = false;
					m_tutorialObj.SetActive(false);

					// Later respawns use this fixed position, past the intro trigger.
					TiplerController.instance.StartPosition = new Vector3(-245f, 32.75f, 0);

				}
			}
		}
	
	}

	void OnTriggerEnter2D(Collider2D other){

		if (PhysicHelper.ColliderIsTipler(other) && m_textIndex < m_introStrings.Length) {
			// Entering the trigger again restarts from the current index; after the end it does
			// nothing.
			StartIntro ();
		}
	}
}
