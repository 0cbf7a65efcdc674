/*
 * Keeps instances of one prefab under a parent transform and hands out ones flagged as waiting,
 * growing when none are free. Objects are created inactive with the flag set. PoolManager clears
 * the flag when it hands an object out and sets it again on return.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool<T> : iObjectPool where T : MonoBehaviour {

	private List<T> m_pooledObjects;
	private GameObject m_prefab;
	private Transform m_poolTransform;

	public void CreatePool(GameObject prefab, int prewarmAmount, GameObject poolParent)
	{
		m_pooledObjects = new List<T>();
		m_prefab = prefab;
		m_poolTransform = poolParent.transform;
		for (int i = 0; i < prewarmAmount; ++i)
		{
			CreateNew();
		}
	}

	private T CreateNew()
	{
		// The prefab's component T must derive from PoolableObject for the cast below to give a
		// usable flag.
		GameObject instance = Object.Instantiate(m_prefab, m_poolTransform);

		T newObj = instance.GetComponent<T>();
		m_pooledObjects.Add(newObj);
		PoolableObject poolObj = newObj as PoolableObject;

		poolObj.WaitingInPool = true;

		instance.SetActive(false);

		return newObj;
	}

	/// <summary>
	/// Returns the first waiting object without clearing its flag or activating it. When none are
	/// waiting it creates one, so with a prewarm of 6 the seventh request grows the list to 7.
	/// </summary>
	public T GetObject()
	{
		for (int i = 0; i < m_pooledObjects.Count; ++i)
		{
			PoolableObject poolObj = m_pooledObjects[i] as PoolableObject;

			if (poolObj.WaitingInPool)
			{
				return m_pooledObjects[i];
			}
		}

		return CreateNew();
	}
}
