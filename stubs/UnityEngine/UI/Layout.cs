// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup: lines up the active children along x, spacing apart.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;

        void LateUpdate()
        {
            float x = 0f;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                child.localPosition = new Vector3(x, child.localPosition.y, child.localPosition.z);
                x += spacing;
            }
        }
    }
}
