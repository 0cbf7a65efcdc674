/*
 * Runs once, only while the level is not Playing. When Tipler is inside this area and within 0.15
 * of its x, or to its right, the code starts a butt bomb. It also stops horizontal movement and
 * lines Tipler up with this area.
 */
using UnityEngine;

public class ForceTiplerButtBomb : TiplerDetector {


	bool m_hasForcedDown = false;

	void Update()
	{
		if( LevelController.instance.LevelState == LevelController.LevelStates.Playing)
			return;

		if( m_tiplerInside && ! m_hasForcedDown)
		{

			Vector3 tiplerPos = TiplerController.instance.transform.position;

			if( Mathf.Abs( tiplerPos.x - transform.position.x) < 0.15f || tiplerPos.x > transform.position.x)
			{
				TiplerController.instance.DoButtBomb();
				TiplerController.instance.HorizontalSpeed = 0;

				tiplerPos.x = transform.position.x;
				TiplerController.instance.transform.position = tiplerPos;
		

				m_hasForcedDown = true;
			}
		}

	}

}
