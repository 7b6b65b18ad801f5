/*
 * Keeps a TMP_Dropdown's opened list where its template sits. Whenever the dropdown's child count
 * changes, it looks for a child named "Dropdown List". From then on, every frame, it re-anchors
 * that list and moves it to the template's local position.
 */
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace CALBETEC
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class DropdownListDirectionFixed : MonoBehaviour
    {
        [SerializeField] private TMP_Dropdown _dropdown;

        private void Start()
        {
            transform.ObserveEveryValueChanged(x => x.childCount, FrameCountType.Update)
                .Subscribe(_ =>
                {
                    var listObj = transform.Find("Dropdown List");
                    if (!listObj) return;
                    var listRect = listObj.GetComponent<RectTransform>();

                    // Each time the list is found, a new per-frame subscription is made on that
                    // list object's own update trigger, so it runs only while that object exists.
                    listObj.UpdateAsObservable()
                        .Subscribe(_ =>
                        {
                            listRect.anchorMin = Vector2.zero;
                            // Vector2.right is (1,0), so the list stretches across the bottom edge
                            // of the dropdown, and the top pivot makes it hang downward from that
                            // edge.
                            listRect.anchorMax = Vector2.right;
                            listRect.pivot = new Vector2(listRect.pivot.x, 1);
                            listRect.localPosition = _dropdown.template.localPosition;
                        });
                });
        }

        private void Reset()
        {
            TryGetComponent(out _dropdown);
        }
    }
}
