using UnityEngine;

public class DuckTutorial : Tutorial {

	bool m_canPress;

	protected override void Update () {
	
		base.Update();

		if (m_isActive) {


			if (!m_canPress) {
				// Waits for the left side to be released so an already held duck does not count.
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

		//also make sure tipler is actually on the ground
		if (m_tiplerController.IsGrounded()) {
			base.ActivateTutorial(true);
		}
	}



	protected override void TutorialComplete (bool endTutorialState = true)
	{


		base.TutorialComplete(true);
	}


}
