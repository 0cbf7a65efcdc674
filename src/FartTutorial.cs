using UnityEngine;

public class FartTutorial : Tutorial {

	bool m_canComplete;

	protected override void Update () {
	
		base.Update();

		if (m_isActive) {

			// A fresh right press is needed; a press held from before entry does not count.
			if (!InputManager.OnSectionHeld (ScreenSection.RightBottom)) {
				m_canComplete = true;
			}

			if (m_canComplete) {
				//Wormsgo through for both touches as they could be racing down the previous ones
				if (InputManager.OnSectionHeld (ScreenSection.RightBottom)) {
					TutorialComplete();
				} 
			}

		} 
	}

	public override void ActivateTutorial(bool setTutorialState = true){


		base.ActivateTutorial(true);
	}


	protected override void TutorialComplete (bool endTutorialState = true)
	{

		// Presses before the wait delay are ignored; on completion the character jumps.
		if (m_waitDelayOver) {
			base.TutorialComplete(true);
			m_tiplerController.Jump();
		}
	}
}
