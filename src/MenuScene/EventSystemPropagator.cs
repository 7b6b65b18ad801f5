/*
 * Forwards drag and scroll events received on this object to the matching handlers found on its
 * parents, so a child that catches pointer events still lets an enclosing scroll view move.
 * Handlers are gathered once in Awake. Each event method then calls all of them unless its
 * inspector flag is off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
namespace MenuScene {
    /// <summary>親のScrollView等へイベントを伝播する。</summary>
    public class EventSystemPropagator : MonoBehaviour,
        IBeginDragHandler,
        IEndDragHandler,
        IDragHandler,
        IScrollHandler {

        /// <summary>
        /// The flags are read on every event, so each kind of forwarding can be turned off at
        /// runtime.
        /// </summary>
        [SerializeField]
        private bool m_enableBeginDragHandlers = true;
        [SerializeField]
        private bool m_enableEndDragHandlers = true;
        [SerializeField]
        private bool m_enableDragHandlers = true;
        [SerializeField]
        private bool m_enableScrollHandlers = true;

        private IBeginDragHandler[] m_beginDragHandlers;
        private IEndDragHandler[] m_endDragHandlers;
        private IDragHandler[] m_dragHandlers;
        private IScrollHandler[] m_scrollHandlers;

        #region UGUIのInterface実装

        public void OnBeginDrag(PointerEventData eventData) {
            if (!m_enableBeginDragHandlers) { return; }
            m_beginDragHandlers.ForEach(x => x.OnBeginDrag(eventData));
        }

        public void OnDrag(PointerEventData eventData) {
            if (!m_enableDragHandlers) { return; }
            m_dragHandlers.ForEach(x => x.OnDrag(eventData));

        }

        public void OnEndDrag(PointerEventData eventData) {
            if (!m_enableEndDragHandlers) { return; }
            m_endDragHandlers.ForEach(x => x.OnEndDrag(eventData));
        }

        public void OnScroll(PointerEventData eventData) {
            if (!m_enableScrollHandlers) { return; }
            m_scrollHandlers.ForEach(x => x.OnScroll(eventData));
        }
        #endregion

        private void Awake() {
            // 自分以外のものを伝播させる
            m_beginDragHandlers = GetHandler<IBeginDragHandler>();
            m_endDragHandlers = GetHandler<IEndDragHandler>();
            m_dragHandlers = GetHandler<IDragHandler>();
            m_scrollHandlers = GetHandler<IScrollHandler>();
        }

        private T[] GetHandler<T>() where T : IEventSystemHandler {
            // GetComponentsInParent also returns components on this GameObject, including this
            // instance, so the filter stops it from calling itself. Handlers added after Awake are
            // not picked up.
            return this.GetComponentsInParent<T>().
                Where(x => ((x as EventSystemPropagator) != this)).ToArray();
        }

    }
}
