/*
 * Swaps a MeshSprite through m_sprites every changeLength seconds, refreshing its UVs after each
 * swap and wrapping to the first sprite after the last.
 */
using UnityEngine;


public class AnimatedMesh : MonoBehaviour 
{
	private float time;
	/// <summary>
	/// Starts at 1, so the first swap shows m_sprites[1].
	/// </summary>
	private int index = 1;

	public Sprite[] m_sprites;
	public MeshSprite m_meshSprite;
	public float changeLength = 0.25f;
	
	private void Update()
	{
		time += Time.deltaTime;
		
		if (time >= changeLength)
		{
			m_meshSprite.sprite = m_sprites[index];
			
			m_meshSprite.UpdateMaterialUVs(false);
			
			index++;
			
			if (index > m_sprites.Length - 1)
			{
				index = 0;
			}
			
			// Keeping the remainder carries extra time into the next count, e.g. 0.3 s with 0.25 s
			// leaves 0.05 s.
			time %= changeLength;
		}
	}
}
