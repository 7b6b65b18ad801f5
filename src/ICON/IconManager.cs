/*
 * Drives one ability or amulet icon. Initialized shows the given sprite, or, when there is none
 * and the amulet's first value is MAGIC_CHANGE, shows the replacing magic's icons with the magi
 * overlay. It then applies the view for the starting status. LockedView, OpendView and EarnedView
 * each overwrite IconViewData.Status and recolour or hide layers. Once _flgMagi is set, the last
 * two views tint the icons with the magi colour instead. Effects are particle prefabs instantiated
 * under the icon, the star or this object, and EarnedView destroys its earlier effects before
 * making new ones.
 */
using ABILITY;
using AMULET;
using BU;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ICON
{
	public class IconManager : MonoBehaviour
	{
		private SYS.SystemVariableMaster _systemMaster;
		private SaveData _saveData;
		
		[SerializeField]
		private GameObject _imageShadow;

		[SerializeField]
		private GameObject _imageIcon;

		[SerializeField]
		private GameObject _imageEmptyIcon;

		[SerializeField]
		private GameObject _imageLock;

		[SerializeField]
		private GameObject _imageLacrima;

		[SerializeField]
		private GameObject _textCost;

		[SerializeField]
		private GameObject _imageBase;

		[SerializeField]
		private GameObject _imageStar;

		[SerializeField]
		private GameObject _openFxPrefab;

		[SerializeField]
		private GameObject _earndFxPrefab;

		[SerializeField]
		private GameObject _activeFxPrefab;

		[SerializeField]
		private GameObject _preActiveFxPrefab;

		[SerializeField]
		private GameObject _circleProgress;

		[SerializeField]
		private GameObject _starFxPrefab;

		[SerializeField]
		private GameObject _imageAmuletIcon_Sub;

		[SerializeField]
		private GameObject _imageMagi;

		[SerializeField]
		private GameObject _imageMagi_Back;

		/// <summary>
		/// Switched on by Initialized for MAGIC_CHANGE amulets. The status views check it to apply
		/// the magi colour.
		/// </summary>
		[SerializeField]
		private bool _flgMagi;
		
		/// <summary>
		/// Effect instances owned by EarnedView and destroyed on its next call.
		/// </summary>
		private GameObject _activeFx;
		private GameObject _preActiveFx;

		[SerializeField]
		private GameObject _textNEXT;

		public IconViewData IconViewData { get; set; }

		private void Awake()
		{
			// The NEXT text starts hidden and is shown only for an EARNED starting status.
			_textNEXT.SetActive(false);
			_systemMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
			_saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

			_imageEmptyIcon.SetActive(false);
			_imageStar.SetActive(false);
		}

		public void Initialized(IconViewData iconViewData)
		{


			_imageLock.SetActive(false);
			IconViewData = iconViewData;

			// With a sprite, the amulet sub-icon is hidden. Without one, the main icon is hidden
			// unless the MAGIC_CHANGE branch below turns it back on.
			if (IconViewData.IconSprite != null)
			{
				_imageIcon.GetComponent<Image>().sprite = iconViewData.IconSprite;
				_imageAmuletIcon_Sub.SetActive(false);
			}
			else
			{
				_imageIcon.SetActive(false);
			}

			// Only the first amulet value decides the look, and only when no sprite was given.
			if (IconViewData.amulet != null && IconViewData.amulet.AMULETVALUES.Count > 0)
			{
				if (IconViewData.IconSprite == null)
				{
					switch (IconViewData.amulet.AMULETVALUES[0].eAMULETYTYPE)
					{
						case EAMULETYTYPE.MAGIC_HOLDER:
							// ブレイジング・ドラゴンみたいなｙつ

							break;
						case EAMULETYTYPE.MAGIC_CHANGE:
							// Marks the icon so later status views use the magi colour.
							_flgMagi = true;
							// 上書きするアミュレット
							_imageIcon.GetComponent<Image>().sprite = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.
								Find(m => m.ID == IconViewData.amulet.AMULETVALUES[0].MagicChange.ChangeMagic).SPRITE_ICONA;

							// In this mode both the main icon and the sub-icon are drawn at 90%
							// scale.
							_imageIcon.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f);

							_imageIcon.SetActive(true);

							// The second sprite is optional, and the sub-icon stays hidden when
							// the changed magic has none.
							if (SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.
								Find(m => m.ID == IconViewData.amulet.AMULETVALUES[0].MagicChange.ChangeMagic).SPRITE_ICONB != null)
							{
								_imageAmuletIcon_Sub.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f);
								// 恒常発動アミュレット
								_imageAmuletIcon_Sub.GetComponent<Image>().sprite = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.
								Find(m => m.ID == IconViewData.amulet.AMULETVALUES[0].MagicChange.ChangeMagic).SPRITE_ICONB;

								_imageAmuletIcon_Sub.SetActive(true);
							}
							_imageMagi.SetActive(true);
							_imageMagi_Back.SetActive(true);

							break;
						case EAMULETYTYPE.MAGIC_GROW:

							break;
					}
				}
			}

			// EARNED only reveals the NEXT text and does not call EarnedView, so no effect or bob
			// starts. Any status not listed keeps the layers as set above.
			switch (IconViewData.Status)
			{
				case EICONSTATUS.LOCKED:
					LockedView();
					break;
				case EICONSTATUS.EARNED:
					_textNEXT.SetActive(true);
					break;
				case EICONSTATUS.OPEND:
					OpendView();
					break;
			}
			_imageBase.SetActive(true);
		}

		/// <summary>
		/// Turns the slot into an empty placeholder. Among the layers touched here, only the empty
		/// icon stays visible.
		/// </summary>
		public void CanselInit(IconViewData iconViewData)
		{
			IconViewData = iconViewData;
			_imageShadow.SetActive(false);
			_imageBase.SetActive(false);
			_imageIcon.SetActive(false);
			_imageEmptyIcon.SetActive(true);
		}
		public void DrawLine(EABILITYICONWAY eABILITYICONWAY)
		{
		}

		public void LockedView()
		{
			// Only the main icon gets the locked tint. The lock image is left as Initialized set
			// it.
			IconViewData.Status = EICONSTATUS.LOCKED;
			_imageIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityLocked;
			_imageStar.SetActive(false);
			_textCost.SetActive(false);
			_imageLacrima.SetActive(false);
		}

		public void OpendFX()
		{
			// Spawned centred on the icon and left in place, and nothing here destroys it.
			GameObject fx = Instantiate(_openFxPrefab);
			fx.transform.SetParent(_imageIcon.transform);
			fx.transform.localPosition = new Vector3(0f, 0f, 0f);
			fx.GetComponent<ParticleSystem>().Play();
		}
		public void OpendView()
		{
			IconViewData.Status = EICONSTATUS.OPEND;
			_imageIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityEarnd;
			_imageAmuletIcon_Sub.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityEarnd;
			_imageMagi.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityEarnd;
			_imageMagi_Back.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityEarnd;
			_textCost.SetActive(false);
			_imageLacrima.SetActive(false);
			_imageStar.SetActive(false);

			// Applied after the earned colour so it wins on the main icon and sub-icon, while the
			// magi images keep the earned colour.
			if (_flgMagi)
			{
				_imageIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;
				_imageAmuletIcon_Sub.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;
			}
		}
		public void EarnedFX()
		{
		}
		/// <summary>
		/// star sets the star's visibility directly. effect decides whether the particle and the
		/// bob start.
		/// </summary>
		public void EarnedView(bool effect = true, bool star = false)
		{
			_imageStar.SetActive(star);
			IconViewData.Status = EICONSTATUS.EARNED;
			_imageIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityEarnd;
			_imageAmuletIcon_Sub.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityEarnd;
			_imageMagi.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityEarnd;
			_imageMagi_Back.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityEarnd;

			if (_flgMagi)
			{
				_imageIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;
				_imageAmuletIcon_Sub.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;
			}

			_imageLock.SetActive(false);
			_imageLacrima.SetActive(false);
			_textCost.SetActive(false);

			// Clears effects from an earlier call so repeated calls don't stack particle objects.
			Destroy(_preActiveFx);
			Destroy(_activeFx);

			if (effect == true)
			{
				_activeFx = Instantiate(_activeFxPrefab);
				_activeFx.transform.SetParent(this.gameObject.transform);
				_activeFx.transform.localScale = new Vector3(1, 1, 1);
				_activeFx.transform.localPosition = new Vector3(0, 0, 100);
				_activeFx.GetComponent<ParticleSystem>().Play();

				// Bobs the icon from its current y to 2.5 higher over 2 seconds and back,
				// endlessly (-1 loops, yoyo).
				_imageIcon.transform.DOLocalMove(new Vector3(_imageIcon.transform.localPosition.x,
					_imageIcon.transform.localPosition.y + 2.5f), 2f).
					SetLoops(-1, loopType:DG.Tweening.LoopType.Yoyo).SetEase(DG.Tweening.Ease.OutCubic);
			}
		}

		public void SetShortage()
		{
			// Only recolours the cost text and leaves its visibility unchanged. It uses the master
			// cached in Awake.
			_textCost.GetComponent<TextMeshProUGUI>().color = _systemMaster.SystemColor.SystemColorCostShortage;
		}

		public void SetStar(bool effect = false)
		{
			_imageStar.SetActive(true);
			if (effect)
			{
				// Optional burst, parented to the star and placed at its centre.
				GameObject fx = Instantiate(_starFxPrefab);
				fx.transform.SetParent(_imageStar.transform);
				fx.transform.localScale = new Vector3(1, 1, 1);
				fx.transform.localPosition = new Vector3(0, 0, 0);
				fx.GetComponent<ParticleSystem>().Play();
			}
		}

		public void ClearStar()
		{
			_imageStar.SetActive(false);
		}

		/// <summary>
		/// Applies the earned colour and clears overlays without changing IconViewData.Status.
		/// </summary>
		public void SetCoverView()
		{
			_imageIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityEarnd;
			_imageLock.SetActive(false);
			_imageLacrima.SetActive(false);
			_imageShadow.SetActive(false);
			_textCost.SetActive(false);
			_imageStar.SetActive(false);
		}
	}

	/// <summary>
	/// Input for Initialized and CanselInit. The view methods rewrite Status, and amulet is read
	/// only when IconSprite is null.
	/// </summary>
	public class IconViewData
	{
		public int No;
		public Sprite IconSprite;
		public EICONSTATUS Status;
		public EVIEW_MODE eVIEW_MODE;
		public AMULET.Amulet amulet;
	}
	
}
