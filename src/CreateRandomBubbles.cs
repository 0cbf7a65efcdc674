/*
 * On start, spawns 20 randomly chosen prefabs around parent at integer offsets of -32 to 31 in x
 * and -30 to 29 in z, 0.8 up. Each one is parented under this object.
 */
using UnityEngine;

public class CreateRandomBubbles : MonoBehaviour 
{
	public GameObject[] m_prefabs;
	public GameObject parent;
	
	private void Start () 
	{
		CreateBubbles();
	}
	
	void CreateBubbles()
	{
		for (int i = 0; i < 20; i++)
		{
			GameObject obj = Instantiate(m_prefabs[UnityEngine.Random.Range(0, m_prefabs.Length)]);
			
			obj.transform.position = parent.transform.position + new Vector3(Random.Range(-32, 32), 0.8f, Random.Range(-30, 30));
			obj.transform.SetParent(transform);
		}
	}
}
