using UnityEngine;

public class CowTutorial : Tutorial {

	bool m_canPress;

	protected override void Update () {

		base.Update();

		if (m_isActive) {


			if (!m_canPress) {
				// Both bottom sections must be released first, so a touch held from before entry
				// does not complete it at once.
				if (!InputManager.OnSectionHeld(ScreenSection.RightBottom) && !InputManager.OnSectionHeld (ScreenSection.LeftBottom)) {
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

	/// <summary>
	/// Always enters the tutorial state whatever argument is passed.
	/// </summary>
	public override void ActivateTutorial(bool setTutorialState = true){


		base.ActivateTutorial(true);
		
	}



	protected override void TutorialComplete (bool endTutorialState = true)
	{


		base.TutorialComplete(true);
	}


}
