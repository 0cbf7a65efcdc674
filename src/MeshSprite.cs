using UnityEngine;

/// <summary>
/// Shows one sprite of an atlas on a mesh: the same UV hand-over to the material as ParticleSprites.
/// </summary>
public class MeshSprite : ParticleSprites
{
}
