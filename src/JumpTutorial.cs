using UnityEngine;

public class JumpTutorial : Tutorial, iCheckpointRestoreable {

	bool m_canPress;

	bool m_isComplete;
	
	protected override void Update () {
		
		base.Update();
		
		if (m_isActive) {
			
			
			// The right side must be released first so a held jump does not count.
			if (!m_canPress) {
				if (!InputManager.OnSectionHeld(ScreenSection.RightBottom)) {
					m_canPress = true;
				}		
				return;
			}
			
			//Wormsgo through for both touches as they could be racing down the previous ones
			if (InputManager.OnSectionHeld (ScreenSection.RightBottom)) {
				TutorialComplete();
			} 
			
		} 
	}
	
	public override void ActivateTutorial(bool setTutorialState = true){
		
		//also make sure tipler is actually on the ground
		if (m_tiplerController.IsGrounded()) {
			base.ActivateTutorial(true);
		} else {
			m_waitDelayOver = true;
			TutorialComplete(true);
		}
	}
	
	
	
	protected override void TutorialComplete (bool endTutorialState = true)
	{
		
		if (m_waitDelayOver) {
			base.TutorialComplete(true);
			
			m_tiplerController.Jump();
		
		}
	}

	public void OnEnable(){

		CheckpointManager.AddCheckpointRestoreable(this);
	}

	public void StoreState(){
		//store the state of whether the tutorial is currently enabled
		m_isComplete = !this.gameObject.activeInHierarchy;
	}
	public void RestoreState(){

		if(CheckTutorialCompleted())
			return;

		// Reactivated only if it was still pending at the checkpoint but finished after it.
		if (!this.gameObject.activeInHierarchy) {
			if(!m_isComplete) {
				Reset();
			}
		}
		
	}
}
