/*
 * Holds one ObjectPool per component type, found by the type itself, and is the single place
 * objects are taken from and returned to. Awake prewarms a GunProjectile pool in gameplay scenes;
 * other pools are added through CreatePool. Taking an object clears its waiting flag, and
 * returning it sets the flag again and, by default, deactivates it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour {

	public static PoolManager instance;

	/// <summary>
	/// One pool per type. Dictionary.Add throws if the same type is registered twice, for example
	/// GunProjectile in a gameplay scene.
	/// </summary>
	private Dictionary<Type, iObjectPool> m_objectPools = new Dictionary<Type, iObjectPool>();

	void Awake () {
		instance = this;
		// Six projectiles are created under this object up front, but only when LevelDatabase
		// exists and the active scene is a gameplay level.
		if (LevelDatabase.instance != null && LevelDatabase.instance.IsGameplayLevel(LevelDatabase.ActiveScene()))
		{
			ObjectPool<GunProjectile> gunPool = new ObjectPool<GunProjectile>();
			gunPool.CreatePool(Resources.Load("Projectiles/GunProjectile") as GameObject, 6, gameObject);
			m_objectPools.Add(typeof(GunProjectile), gunPool);
		}
	}

	public void CreatePool<T>(string prefabPath, int prewarmAmount) where T : MonoBehaviour
	{
		ObjectPool<T> objPool = new ObjectPool<T>();
		objPool.CreatePool(Resources.Load(prefabPath) as GameObject, prewarmAmount, gameObject);
		m_objectPools.Add(typeof(T), objPool);
	}

	public void CreatePool<T>(GameObject prefab, int prewarmAmount) where T : MonoBehaviour
	{
		ObjectPool<T> objPool = new ObjectPool<T>();
		objPool.CreatePool(prefab, prewarmAmount, gameObject);
		m_objectPools.Add(typeof(T), objPool);
	}

	/// <summary>
	/// The cast to ObjectPool&lt;T&gt; holds because CreatePool stores every pool under typeof(T)
	/// with the same T.
	/// </summary>
	public T GetObject<T>() where T : MonoBehaviour
	{
		iObjectPool objPool;
		if (m_objectPools.TryGetValue(typeof(T), out objPool))
		{
			ObjectPool<T> objectPool = (ObjectPool<T>)objPool;
			T obj = objectPool.GetObject();

			PoolableObject poolObj = obj as PoolableObject;
			// Marked taken here, so the same instance isn't handed out twice. Activating it is
			// left to the caller.
			poolObj.WaitingInPool = false;
			
			return obj;
		}
		else
		{
			Debug.LogErrorFormat("ERROR: Trying to get object {0} from pool, but no pool exists for object type", typeof(T).ToString());
		}
		// Reached only when no pool exists for T, so the caller gets null after the logged error.
		return default(T);
	}

	/// <summary>
	/// With deactivate false the object stays active but is already marked free, so the next
	/// GetObject may hand it out while it is still visible.
	/// </summary>
	public void ReturnObject(PoolableObject obj, bool deactivate = true)
	{
		obj.WaitingInPool = true;
		obj.gameObject.SetActive(!deactivate);
	}
}
