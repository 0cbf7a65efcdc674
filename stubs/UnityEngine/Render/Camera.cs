// Stand-in for Unity's Camera: a perspective camera at its transform's position looking along +z with no rotation (as in a 2D game); the view maths is done for real, nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        public float fieldOfView { get; set; } = 60f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")); }
        }

        // Half the view's height and width one unit in front of the camera.
        float HalfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float HalfWidth { get { return HalfHeight * aspect; } }

        /// <summary>(0,0) is the bottom left of the view, (1,1) the top right; z is the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float depth = position.z - c.z;
            return new Vector3(0.5f + (position.x - c.x) / (2f * depth * HalfWidth),
                               0.5f + (position.y - c.y) / (2f * depth * HalfHeight), depth);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float depth = position.z;
            return new Vector3(c.x + (position.x - 0.5f) * 2f * depth * HalfWidth,
                               c.y + (position.y - 0.5f) * 2f * depth * HalfHeight, c.z + depth);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
    }
}
