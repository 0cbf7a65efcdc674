/*
 * Carries the waiting-in-pool flag that ObjectPool and PoolManager read and set.
 */
using UnityEngine;

public class PoolableObject : MonoBehaviour {

	private bool m_waitingInPool;

	public bool WaitingInPool
	{
		get { return m_waitingInPool; }
		set { m_waitingInPool = value; }
	}
}
