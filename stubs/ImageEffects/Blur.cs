// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.Blur (an image effect on the camera; nothing is drawn, it only keeps `enabled`).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
    }
}
