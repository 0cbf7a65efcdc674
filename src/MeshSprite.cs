using UnityEngine;

/// <summary>
/// Shows one sprite of an atlas on a mesh: passes the sprite's rectangle within its texture to
/// the mesh's material as normalized UVs (xMin, yMin, xMax, yMax) in "_MinMaxUVs".
/// </summary>
public class MeshSprite : MonoBehaviour
{
	public Sprite sprite;

	void Awake()
	{
		UpdateMaterialUVs();
	}

	/// <summary>
	/// Writes the shared material, so every renderer using it changes. editMaterials is taken
	/// for the same call shape as ParticleSprites and writes the same material.
	/// </summary>
	public void UpdateMaterialUVs(bool editMaterials = false)
	{
		if (sprite == null)
			return;

		Material material = GetComponent<Renderer>().sharedMaterial;
		Rect coord = sprite.textureRect;
		float textureWidth = sprite.texture.width;
		float textureHeight = sprite.texture.height;

		Vector4 minMaxUVs = new Vector4(coord.xMin / textureWidth, coord.yMin / textureHeight, coord.xMax / textureWidth, coord.yMax / textureHeight);
		material.SetVector("_MinMaxUVs", minMaxUVs);
	}
}
