/*
 * Two-stage tutorial that starts only while Tipler is grounded. A press on either bottom section
 * swaps the first text for the second, and a later fresh press completes it.
 */
using UnityEngine;

public class OnFireTutorial : Tutorial {

	int m_stage;
	bool m_canPress;

	public UnityEngine.UI.Text m_firstText;
	public UnityEngine.UI.Text m_secondText;

	protected override void Update () {

		base.Update();

		if (m_isActive) {


			// A press counts only after both sections are released, so a touch held from before
			// activation, or from stage one, cannot skip ahead.
			if (!m_canPress && !InputManager.OnSectionHeld(ScreenSection.RightBottom) && !InputManager.OnSectionHeld (ScreenSection.LeftBottom)) {
				m_canPress = true;
			}		

			if(InputManager.OnSectionHeld (ScreenSection.RightBottom) || InputManager.OnSectionHeld (ScreenSection.LeftBottom)) {
				if(m_canPress){

					if(m_stage == 0){
						m_stage++;
						m_canPress = false;

						m_firstText.gameObject.SetActive(false);
						m_secondText.gameObject.SetActive(true);
					} else {

						TutorialComplete();

					}
				}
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
