/*
 * Shared base for option rows. It holds the row's button, animator and main label, and exposes
 * selection as a reactive flag plus onSelect and onDeselect streams. Start binds the selected and
 * interactable flags to the animator's Selected and Interactable bools, so a subclass that
 * overrides Start must call base.Start for the visuals to follow. The owning list is assigned from
 * outside through optionListController.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CALBETEC.Option.Element
{
    public abstract class OptionElementControllerBase : MonoBehaviour
    {
        [SerializeField] Animator _animator;
        /// <summary>
        /// Serialized so the starting state can be set in the inspector. Setting interactable
        /// pushes the value to the animator once Start has subscribed.
        /// </summary>
        [SerializeField] protected BoolReactiveProperty _interactable = new BoolReactiveProperty(true);
        [SerializeField] protected Button _button;
        [SerializeField] TextMeshProUGUI _textMain;
        protected BoolReactiveProperty _isSelected = new BoolReactiveProperty();

        public OptionListController optionListController { get; set; }
        public bool interactable {
            get => _interactable.Value;
            set => _interactable.Value = value;
        }
        
        private Subject<Unit> _onSelect   = new ();
        private Subject<Unit> _onDeselect = new ();

        /// <summary>
        /// Subclasses return true while they hold input, as the dropdown does while its list is
        /// open.
        /// </summary>
        public virtual bool isBusy => false;
        public IObservable<Unit> onSelect => _onSelect ;
        public IObservable<Unit> onDeselect => _onDeselect; 

        protected virtual void Awake()
        {
        }

        public void SetTextMain(string msg)
        {
            _textMain.GetComponent<TextMeshProUGUI>().text = msg;
        }

        protected virtual void Start ()
        {
            _isSelected
                .Subscribe( x =>
                {
                    _animator.SetBool("Selected", x);
                });

            _interactable
                .Subscribe( x =>
                {
                    _animator.SetBool("Interactable", x);
                });
        }

        public virtual void Select ()
        {
            // The flag is set before onSelect is raised, so subscribers already see the row as
            // selected.
            _isSelected.Value = true;
            _button.Select();
            _onSelect.OnNext(Unit.Default);
        }

        public virtual void Deselect ()
        {
            _isSelected.Value = false;
            _onDeselect.OnNext(Unit.Default);
        }


        protected virtual void Reset ()
        {
            // Takes the animator from the same GameObject when the component is added or reset in
            // the editor, and leaves it null if there is none.
            TryGetComponent<Animator>(out _animator);
        }
    }
}
