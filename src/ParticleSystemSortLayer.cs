/*
 * On Start, applies the inspector's sorting layer name and order to this particle system's
 * renderer, so it sorts among sprite renderers.
 */
using UnityEngine;

public class ParticleSystemSortLayer : MonoBehaviour
{
    public string sortLayer;
    public int sortOrder;
    void Start()
    {
		ParticleSystem particleSystem = GetComponent<ParticleSystem>();
        Renderer MyRenderer = particleSystem.GetComponent<Renderer>();

        MyRenderer.sortingLayerName = sortLayer;
        MyRenderer.sortingOrder = sortOrder;
    }
}
