/*
 * Slam tutorial that starts only while Tipler is airborne and not butt-bombing, and completes on a
 * fresh left-bottom press. It registers with the checkpoint manager on enable, so StoreState and
 * RestoreState save and bring back its visibility.
 */
using UnityEngine;

public class SlamTutorial : Tutorial, iCheckpointRestoreable {

	bool m_canPress;

	bool m_isComplete;
	
	protected override void Update () {
		
		base.Update();
		
		if (m_isActive) {
			
			
			if (!m_canPress) {
				if (!InputManager.OnSectionHeld(ScreenSection.LeftBottom)) {
					m_canPress = true;
				}		
				return;
			}
			
			//Wormsgo through for both touches as they could be racing down the previous ones
			if (InputManager.OnSectionHeld (ScreenSection.LeftBottom)) {
				TutorialComplete();
			} 
			
		} 
	}
	
	public override void ActivateTutorial(bool setTutorialState = true){
		
		if (!m_tiplerController.IsGrounded() && !m_tiplerController.IsButtBombing) {
			base.ActivateTutorial(true);
		}

	}

	protected override void TutorialComplete (bool endTutorialState = true)
	{
		
		
		base.TutorialComplete(true);
	}

	public void StoreState(){
		
		// Records whether this object was inactive when the checkpoint was stored.
		m_isComplete = !this.gameObject.activeInHierarchy;
	}
	
	public void OnEnable(){

		CheckpointManager.AddLATECheckpointRestoreable(this);
	}

	public void RestoreState(){

		if(CheckTutorialCompleted()){
			m_linkedTutorial.gameObject.SetActive(false);
			return;
		}

		// If it is hidden now but was active at the checkpoint, Reset shows it again and clears
		// its timer, so it can be triggered again.
		if (!this.gameObject.activeInHierarchy) {
			if(!m_isComplete) {
				Reset();
			}
		}
		
		
	}
}
