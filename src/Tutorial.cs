using UnityEngine;

/// <summary>
/// Base for tutorials: pauses chase water, shows prompts, ignores input for 0.75 seconds, then
/// saves completion.
/// </summary>
public class Tutorial : MonoBehaviour {

	protected TiplerController m_tiplerController;

	public GameObject[] m_enableObjects;

	float m_waitDelay = 0.75f;

	protected bool m_isActive;

	public string m_tutorialSaveKey;

	public bool m_saveTutorialComplete = true;

	public GameObject m_linkedTutorial;

	ChaseWater m_chaseWater;

	protected bool m_waitDelayOver;

	float m_waitTime;

	public bool m_fireTutorialCompleteStatEvent;

	void Start(){

		//if the tutorial is complete, don't bother setting up references
		if (!string.IsNullOrEmpty(m_tutorialSaveKey) && GameDataManager.instance.GetTutorialCompleted (m_tutorialSaveKey)) {
			this.gameObject.SetActive(false);
			if(m_linkedTutorial != null){
				m_linkedTutorial.SetActive(false);
			}
		} else {

			m_tiplerController = TiplerController.instance;
		}

		// The chase water may be absent; every use checks for null.
		m_chaseWater = FindObjectOfType<ChaseWater> ();
	}
	
	public virtual void ActivateTutorial(bool setTutorialState = true){
		
		//set into tutorial state (inform various systems like input that we've entered)
		if(setTutorialState){
			m_tiplerController.SetTiplerInTutorial();
		}

		
		m_isActive = true;

		//turn all tutorial objects on
		for (int i = 0; i < m_enableObjects.Length; i++){
			m_enableObjects[i].SetActive(true);
		}

		if (m_chaseWater != null) {
			m_chaseWater.SetPaused(true);
		}
	}
	
	protected virtual void Update(){
		
		if (m_isActive) {

			// Completion is blocked until m_waitDelay has passed since activation.
			if(!m_waitDelayOver){

				m_waitTime += Time.deltaTime;

				if(m_waitTime >= m_waitDelay){
					m_waitDelayOver = true;

				}
			}

		} 
	}

	protected virtual void TutorialComplete(bool endTutorialState = true){

		if (m_waitDelayOver) {
			////turn it all off
			if (endTutorialState) {
				m_tiplerController.EndTutorialState ();
			}

			//set the complete flag in game data
			m_isActive = false;

			//turn all tutorial objects off again
			for (int i = 0; i < m_enableObjects.Length; i++) {
				m_enableObjects [i].SetActive (false);
			}


			// An empty save key is still passed here when saving is enabled.
			if(m_saveTutorialComplete)
				GameDataManager.instance.SetTutorialCompleted(m_tutorialSaveKey);

			//and lastly this tutorial object
			this.gameObject.SetActive(false);

			//put chase water's speed back to usual
			if(m_chaseWater != null){
				m_chaseWater.SetPaused(false);
			}
			
			if(m_linkedTutorial != null){
				m_linkedTutorial.SetActive(false);
			}

			if(m_fireTutorialCompleteStatEvent){
				StatSystem.StatEventHappened(StatEvent.TutorialCompleted, null);
			}
		}
	
	}

	/// <summary>
	/// Restores a pending tutorial on checkpoint restore: delay cleared, prompts hidden, object
	/// enabled but inactive until the zone is entered again.
	/// </summary>
	protected void Reset(){

		m_waitTime = 0;
		m_waitDelayOver = false;
		m_isActive = false;

		//turn all tutorial objects off again
		for (int i = 0; i < m_enableObjects.Length; i++){
			m_enableObjects[i].SetActive(false);
		}

		this.gameObject.SetActive(true);

	}

	protected bool CheckTutorialCompleted(){
		return (!string.IsNullOrEmpty(m_tutorialSaveKey) && GameDataManager.instance.GetTutorialCompleted (m_tutorialSaveKey));
	}
}
