// Stand-in for Unity's UI components (Graphic, Text, Image, Button, ScrollRect, Canvas): they keep their values; nothing is drawn or laid out.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string m_text = "";
        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        public Font font { get; set; }
    }

    public class Image : Graphic
    {
        float m_fillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
    }

    public class Button : MonoBehaviour
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

    }

    /// <summary>Keeps its content, velocity and scroll position (0 left, 1 right); there is no drag, inertia or layout.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public Transform content { get; set; }
        public Vector2 velocity { get; set; }
        public float horizontalNormalizedPosition { get; set; }
    }
}
