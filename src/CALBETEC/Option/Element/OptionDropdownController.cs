/*
 * Wraps a TMP dropdown as an option row. Clicking the row's button opens the list. While the list
 * is open, the row's LayoutElement minimum height is tweened to the list's height, and the
 * surrounding scroll view keeps the row centred. Open state is tracked by watching the dropdown
 * transform's child count and looking up its child named "Dropdown List". SetOptions rebuilds the
 * entries and rebinds the value callback.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace CALBETEC.Option.Element
{
    public class OptionDropdownController : OptionElementControllerBase
    {
        [SerializeField] protected TMP_Dropdown  _dropdown;
        [SerializeField] float      _dropdownOpenScrollDuration     = 0.2f;
        [SerializeField] int        _dropdownOpenElementSizeOffset;
        ReactiveProperty<GameObject> _dropdownList = new ();

        /// <summary>
        /// Unity converts a GameObject to true only while it exists and has not been destroyed, so
        /// this is true exactly while the list object is present.
        /// </summary>
        public override bool isBusy => _dropdownList.Value;

        protected override void Awake()
        {
            base.Awake();

            _dropdown.transform
                .ObserveEveryValueChanged(x => x.childCount)
                .Subscribe (_ => {
                    // Runs on every change in child count. When the list child is gone, Find
                    // returns null and the property becomes null, which drives the shrink tween
                    // below.
                    _dropdownList.Value = _dropdown.transform.Find("Dropdown List")?.gameObject;
                });

            // dropdownが開かれた時に高さを伸ばして、中央にスクロールさせる
            var layoutElm = GetComponent<LayoutElement>();
            // Captured once in Awake, so closing restores the row's configured height and not a
            // height left by an earlier tween.
            var defaultMinHeight = layoutElm.minHeight;
            // SkipLatestValueOnSubscribe keeps the initial null from starting a shrink tween and
            // playing a sound at startup. After that, each open and close plays the OK sound.
            _dropdownList
                .SkipLatestValueOnSubscribe()
                .Subscribe (x =>
                {
                    if(x)
                    {
                        // For example, a list 300 units tall with an offset of 40 gives a target
                        // minimum height of 340.
                        float contentsHeight = x.GetComponent<RectTransform>().GetHeight() + _dropdownOpenElementSizeOffset;
                        TweenHeight(contentsHeight);
                    }
                    else
                    {
                        TweenHeight(defaultMinHeight);
                    }
                    AudioManager.Ins.PlaySE(AUDIO.ESE.OK);
                });

            // 開く
            _button.RemoveAllAndAddListener(() =>
            {
                _dropdown.Show();
            });

            void TweenHeight(float size)
            {
                layoutElm
                    .DOMinSize(Vector2.up * size, _dropdownOpenScrollDuration)
                    .OnUpdate(() =>
                    {
                        // Re-centres on every tween frame, so the growing row stays centred in the
                        // option list's scroll rect. optionListController must be set before the
                        // dropdown opens.
                        optionListController.scrollRect.ScrollToCentering(gameObject);
                    });
            }
        }

        public override void Deselect()
        {
            base.Deselect();
            // Clears the event system's selection, so no element keeps navigation focus after this
            // row is deselected.
            EventSystem.current.SetSelectedGameObject(null);
        }

        public void SetValueWithoutNotify(int value)
        {
            _dropdown.SetValueWithoutNotify(value);
        }

        public void SetOptions(IEnumerable<string> options, int initIndex, UnityEngine.Events.UnityAction<int> callback)
        {
            _dropdown.ClearOptions();
            _dropdown.AddOptions(options.ToList());
            // The value is set without notify before the listeners are replaced, so filling the
            // list never fires the old or new callback. Only the callback passed here stays bound.
            _dropdown.SetValueWithoutNotify(initIndex);
            _dropdown.onValueChanged.RemoveAllListeners();
            _dropdown.onValueChanged.AddListener(callback);
        }

        protected override void Reset ()
        {
            base.Reset();
            _dropdown = GetComponentInChildren<TMP_Dropdown>();
        }
    }
}
