// Stand-in for UnityEngine.UI's ScrollRect (not Unity's code): holds content, viewport and the normalized scroll position; drags and scrolls are accepted but move nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [System.Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Normalized;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }

        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            set { if (m_Normalized == value) return; m_Normalized = value; m_OnValueChanged.Invoke(value); }
        }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => normalizedPosition = new Vector2(m_Normalized.x, value); }

        /// <summary>
        /// These drag and scroll handlers are empty, whereas Unity's ScrollRect moves the content
        /// and updates the normalized position.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { }
    }
}
