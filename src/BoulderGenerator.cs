/*
 * Builds the end-level bonus field. Start creates pools of themed boulders and moving coins. While
 * the Tipler is cannon-launched and the camera's X isn't locked, Update calls Generate once every
 * m_rowDelay seconds. Generate lays a jittered column of boulders just past the right screen edge,
 * from above to below the view. It then lays a column of coins and returns any coin that lands too
 * close to that row's boulders.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoulderGenerator : MonoBehaviour 
{
	private float m_time;
	private Camera m_camera;
	private CameraFollow m_cameraFollow;
	
	public float m_minDistance = 3; 
	public float m_maxDistance = 3f;
	public float m_coinMinDistance = 1; 
	public float m_coinMaxDistance = 15f;
	public float m_rowDelay = 1f;
	
	private Vector3 m_maxVector = new Vector3(1f, 2f, 0f);
	private Vector3 m_minVector = new Vector3(1f, -1f, 0f);
	
	private List<Boulder> m_boulders = new List<Boulder>();
	
	void Start () 
	{
		//Create pools
		
		string poolName = "EndLevelBonus/";
		// Scifi and Christmas reuse the Hell boulders. Missing level data falls back to Tropical,
		// and an unlisted theme leaves the name with no suffix.
		LevelData? level = LevelDatabase.instance.GetLevelDataForActiveScene();
		if (level.HasValue)
		{
			if (level.Value.LevelTheme == LevelTheme.Hell)
			{
				poolName += "BoulderHell";
			}
			else if (level.Value.LevelTheme == LevelTheme.Tropical)
			{
				poolName += "BoulderTropical";
			}
			else if (level.Value.LevelTheme == LevelTheme.Nuclear)
			{
				poolName += "BoulderNuclear";
			}
			else if (level.Value.LevelTheme == LevelTheme.Scifi)
			{
				poolName += "BoulderHell";
			}
			else if (level.Value.LevelTheme == LevelTheme.Christmas)
			{
				poolName += "BoulderHell";
			}
		}
		else
		{
			poolName += "BoulderTropical";
		}

		PoolManager.instance.CreatePool<Boulder>(poolName, 80);
		PoolManager.instance.CreatePool<MovingCoin>("MovingCoin", 180);
		
		m_camera = Camera.main;
		m_cameraFollow = FindObjectOfType<CameraFollow>();
	}
	
	void Update () 
	{
		if (TiplerController.instance != null && !m_cameraFollow.XLocked && TiplerController.instance.State == TiplerController.TiplerState.CannonLaunched)
		{
			m_time += Time.deltaTime;
			
			if (m_time >= m_rowDelay) 
			{
				Generate();
				// Modulo keeps the overshoot, e.g. 1.2 s elapsed with a 1 s delay leaves 0.2 s
				// toward the next row.
				m_time %= m_rowDelay;
			}
		}
	}
	
	private void Generate()
	{
		// The negated camera z is used as viewport depth, so for a camera at negative z facing +z
		// both points fall on world z 0. Viewport y 2 and -1 reach a screen height above and below
		// the view.
		m_maxVector.z = -m_camera.transform.position.z;
		m_minVector.z = -m_camera.transform.position.z;
		Vector3 maxScreenVector = m_camera.ViewportToWorldPoint(m_maxVector);
		Vector3 minScreenVector = m_camera.ViewportToWorldPoint(m_minVector);
		
		Vector3 workVector = maxScreenVector;
		
		m_boulders.Clear();
		
		// y drops by m_minDistance plus 0 to m_maxDistance (3 to 6 units by default) before each
		// boulder is placed, so the last boulder can land below the bottom point. x sits 0 to
		// m_maxDistance past the right edge.
		while (workVector.y > minScreenVector.y)
		{
			Boulder obj = PoolManager.instance.GetObject<Boulder>();
			
			obj.m_reuse = true;
			
			workVector.x = maxScreenVector.x + Random.Range(0f, m_maxDistance);
			workVector.y -= m_minDistance + Random.Range(0f, m_maxDistance);
			
			obj.transform.position = workVector;
			
			if (!obj.isActiveAndEnabled)
			{
				obj.gameObject.SetActive(true);
			}
			
			m_boulders.Add(obj);
		}
		
		workVector = maxScreenVector;
		
		if (!LevelController.instance.IsGamblingScene)
		{
			while (workVector.y > minScreenVector.y)
			{
				MovingCoin obj = PoolManager.instance.GetObject<MovingCoin>();
				
				obj.m_reuse = true;
				
				// This is the integer overload, so x is 0 to 29 units right. y drops 1 to 16 units
				// per coin by default.
				workVector.x = maxScreenVector.x + Random.Range(0, 30);
				workVector.y -= m_coinMinDistance + Random.Range(0f, m_coinMaxDistance);
				
				obj.transform.position = workVector;
				obj.Reset();
				
				if (!obj.isActiveAndEnabled)
				{
					obj.gameObject.SetActive(true);
				}
				
				// Only this row's boulders are checked, because the list is cleared each call. A
				// squared distance under 20 is about 4.47 units.
				for (int i = 0; i < m_boulders.Count; i++)
				{
					Boulder boulder = m_boulders[i];
					
					float dist = (obj.transform.position - boulder.transform.position).sqrMagnitude;
					
					if (dist < 20f)
					{
						PoolManager.instance.ReturnObject(obj, false);
					}
				}
			}
		}
	}
}
