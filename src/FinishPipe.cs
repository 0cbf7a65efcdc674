/*
 * While the level is playing, checks each frame whether the player is inside the end detector. If
 * so, it ends a normal level as a win, or shows the mini-game win screen instead.
 */
using UnityEngine;

public class FinishPipe : PipeBase 
{
	public TiplerDetector m_forcedownCollider;
	public TiplerDetector m_levelEndCollider;

    public void Update()
    {
		// The check repeats every frame while the state stays Playing.
		if(LevelController.instance.LevelState == LevelController.LevelStates.Playing)
		{
			if(m_levelEndCollider.TiplerInside)
			{
				if(!LevelController.instance.IsMiniGame)
				{
					LevelController.instance.EndLevel(true);
				}
				else
				{
					LevelController.instance.ShowMiniGameWinScreen();
				}
			}
		}
	}
}
