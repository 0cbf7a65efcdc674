/*
 * Bonus-game tutorial that counts fresh presses of the right-bottom section. The first press makes
 * Tipler jump, and completion still waits for the base wait delay. It neither enters nor ends the
 * controller's tutorial state.
 */
using UnityEngine;

public class BonusGameTutorial : Tutorial {

	bool m_canComplete;

	int tapCount;

	protected override void Update () {
	
		base.Update();

		if (m_isActive) {

			if (!InputManager.OnSectionHeld (ScreenSection.RightBottom)) {
				m_canComplete = true;
			}		

			if (m_canComplete) {
				if(InputManager.OnSectionHeld (ScreenSection.RightBottom)){
					// Letting go re-arms m_canComplete, and each armed press raises tapCount by
					// one, from 0 up to 7, so the eighth armed press completes.
					if(tapCount > 6){
						TutorialComplete();
					} else {
						if(tapCount == 0){
							m_tiplerController.Jump();
						}
						tapCount++;
						m_canComplete = false;
					}

				}
			}


			if(LevelController.instance.LevelState != LevelController.LevelStates.BonusGame){

				//turn all tutorial objects off again
				for (int i = 0; i < m_enableObjects.Length; i++){
					m_enableObjects[i].SetActive(false);
				}
			}

		} 
	}

	public override void ActivateTutorial(bool setTutorialState = true){
		base.ActivateTutorial(false);
	}



	protected override void TutorialComplete (bool endTutorialState = true)
	{
		
		if (m_waitDelayOver) {
			base.TutorialComplete(false);
			m_tiplerController.Jump();
		}
	}

}
