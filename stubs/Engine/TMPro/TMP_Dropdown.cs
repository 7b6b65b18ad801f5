// Stand-in for TextMesh Pro's TMP_Dropdown (not TextMesh Pro's code): holds its options and value, shown on its caption text; Show() (or a click or Submit on it) adds the "Dropdown List" child with a button an option, choosing one sets the value and removes the list.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [System.Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
        }

        [System.Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        GameObject m_Dropdown;

        public RectTransform template { get => m_Template; set => m_Template = value; }
        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => SetValue(value, true); }

        public void SetValueWithoutNotify(int input) => SetValue(input, false);

        void SetValue(int v, bool sendCallback)
        {
            if (m_Options.Count > 0) v = Mathf.Clamp(v, 0, m_Options.Count - 1);
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? "" : "";
        }

        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        /// <summary>Opens the list: a copy of the template (or a blank rect) named "Dropdown List" becomes a child.</summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null) return;
            if (m_Template != null)
            {
                m_Dropdown = Instantiate(m_Template.gameObject, transform);
                m_Dropdown.SetActive(true);
            }
            else
            {
                m_Dropdown = new GameObject();
                m_Dropdown.AddComponent<RectTransform>();
                m_Dropdown.transform.SetParent(transform, false);
            }
            m_Dropdown.name = "Dropdown List";
            // One item an option, as the list's toggles; choosing one sets the value and closes the list.
            var items = new List<Button>();
            for (int i = 0; i < m_Options.Count; i++)
            {
                int index = i;
                var item = new GameObject($"Item {i}: {m_Options[i].text}");
                item.AddComponent<RectTransform>();
                item.transform.SetParent(m_Dropdown.transform, false);
                var button = item.AddComponent<Button>();
                button.onClick.AddListener(() => { value = index; Hide(); });
                items.Add(button);
            }
            for (int i = 0; i < items.Count; i++)
                items[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = i > 0 ? items[i - 1] : null, selectOnDown = i + 1 < items.Count ? items[i + 1] : null };
            if (m_Value >= 0 && m_Value < items.Count) items[m_Value].Select();
        }

        public void OnPointerClick(PointerEventData eventData) => Show();
        public void OnSubmit(BaseEventData eventData) => Show();

        /// <summary>Closes the list and gives the selection back to the dropdown.</summary>
        void Hide()
        {
            Destroy(m_Dropdown);
            m_Dropdown = null;
            Select();
        }

    }
}
