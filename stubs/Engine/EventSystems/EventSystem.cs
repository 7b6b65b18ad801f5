// Stand-in for UnityEngine.EventSystems' EventSystem and UIBehaviour (not Unity's code): keeps the current selection and tells the selected objects' handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;

        public static EventSystem current
        {
            get => systems.Count > 0 ? systems[0] : null;
            set { int i = systems.IndexOf(value); if (i > 0) { systems.RemoveAt(i); systems.Insert(0, value); } }
        }

        public bool alreadySelecting { get; private set; }
        public GameObject currentSelectedGameObject => selected;

        protected virtual void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected virtual void OnDisable() { systems.Remove(this); }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>Deselects the old object, then selects the new one, calling their IDeselectHandler / ISelectHandler components.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) return;
            if (this.selected == selected) return;
            alreadySelecting = true;
            ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
            this.selected = selected;
            ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.selectHandler);
            alreadySelecting = false;
        }

    }
}
