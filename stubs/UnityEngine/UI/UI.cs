// Stand-in for Unity's UI components (Graphic, Text, Image, Button, ScrollRect, Canvas): they keep their values, the scroll view scrolls; nothing is drawn.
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

    /// <summary>
    /// A horizontal scroll view (the game's are all sideways). There is no RectTransform here, so the content's scroll
    /// width is the span of its active children's x positions, one view-wide page or item a child:
    /// horizontalNormalizedPosition 0 puts the first child at the view's origin, 1 the last, and the content is held
    /// between them (movement type Clamped). A drag moves the content with the finger and measures its velocity; after
    /// the drag the content coasts on that velocity, which decays at Unity's default deceleration rate (inertia).
    /// </summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        const float DecelerationRate = 0.135f;
        bool m_dragging;
        float m_pointerStart, m_contentStart, m_prevX;

        public Transform content { get; set; }
        public Vector2 velocity { get; set; }

        public float horizontalNormalizedPosition
        {
            get { Span(out float min, out float width); return width > 0f ? (-content.localPosition.x - min) / width : 0f; }
            set { Span(out float min, out float width); SetX(-(min + value * width)); }
        }

        void Span(out float min, out float width)
        {
            min = float.MaxValue;
            float max = float.MinValue;
            foreach (Transform child in content)
                if (child.gameObject.activeSelf) { min = Mathf.Min(min, child.localPosition.x); max = Mathf.Max(max, child.localPosition.x); }
            if (max < min) min = max = 0f;
            width = max - min;
        }

        void SetX(float x)
        {
            Span(out float min, out float width);
            content.localPosition = new Vector3(Mathf.Clamp(x, -(min + width), -min), content.localPosition.y, content.localPosition.z);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_dragging = true;
            velocity = Vector2.zero;
            m_pointerStart = eventData.position.x;
            m_contentStart = m_prevX = content.localPosition.x;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_dragging) SetX(m_contentStart + eventData.position.x - m_pointerStart);
        }

        public void OnEndDrag(PointerEventData eventData) { m_dragging = false; }

        void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (m_dragging)
                velocity = Vector2.Lerp(velocity, new Vector2((content.localPosition.x - m_prevX) / dt, 0f), dt * 10f);
            else
            {
                float v = velocity.x * (float)System.Math.Pow(DecelerationRate, dt);
                if (Mathf.Abs(v) < 1f) v = 0f;
                velocity = new Vector2(v, 0f);
                SetX(content.localPosition.x + v * dt);
            }
            m_prevX = content.localPosition.x;
        }
    }
}
