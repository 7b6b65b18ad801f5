/*
 * Holds a reference to a button's TextMeshPro label and lets callers read the label or replace its
 * text.
 */
using TMPro;
using UnityEngine;

namespace CALBETEC.UI
{
    public class CommonButtonController : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _labelText;

        public TextMeshProUGUI labelText => _labelText;

        public void SetText(string str)
        {
            _labelText.text = str;
        }

    }
}
