/*
 * Writes the chosen sprite's rectangle inside its texture, as normalised UV bounds, into the
 * renderer's shared material in Awake or on request. With no sprite set, nothing is written.
 */
using UnityEngine;

public class ParticleSprites : MonoBehaviour
{
    public Sprite sprite;

    void Awake()
    {
        UpdateMaterialUVs();
    }

    public void UpdateMaterialUVs(bool EditMaterials = false)
    {
        if (sprite == null)
            return;

        Material MyMaterial;

        // sharedMaterial is the asset shared by every renderer using it, so all of them see the
        // new bounds.
        MyMaterial = GetComponent<Renderer>().sharedMaterial;
        Rect coord = sprite.textureRect;
        float textureWidth = sprite.texture.width;
        float textureHeight = sprite.texture.height;

        // Packed as (xMin, yMin, xMax, yMax) over texture size: a 128 to 256 by 0 to 64 rect in a
        // 512 by 256 texture gives (0.25, 0, 0.5, 0.25).
        Vector4 MinMaxUVs = new Vector4(coord.xMin / textureWidth, coord.yMin / textureHeight, coord.xMax / textureWidth, coord.yMax / textureHeight);
        MyMaterial.SetVector("_MinMaxUVs", MinMaxUVs);

        if (EditMaterials)
        {
            MyMaterial.SetVector("_MinMaxUVs", MinMaxUVs);
        }
    }
}
