/*
 * Panel showing a non-player character's name, HP, MP, MP gain and buff/debuff icons. SetStatus
 * stores the character and fills the panel. Update then polls that character every frame: it
 * starts HPTween when the HP differs from the last value shown, and rebuilds the icons when the
 * buff count changes. The CanvasGroup alpha is set to 0 in Awake, Initialize and SetStatus, and
 * Update holds it at 0 while no character is set.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BDUIEnemyStausDetailManager : MonoBehaviour
{
	[SerializeField]
	private GameObject _uiName;

	[SerializeField]
	private GameObject _uiHp;

	[SerializeField]
	private GameObject _uiMp;

	[SerializeField]
	private GameObject _uiMpGain;

	[SerializeField]
	private GameObject _baffDebuffIconArea;

	[SerializeField]
	private GameObject _baffDebuffIconPrefab;

	private GameManager _gameManager;

	/// <summary>
	/// Null until SetStatus runs. Update checks it before reading anything else.
	/// </summary>
	private CHAR.CharaData _charaData;

	/// <summary>
	/// HP value last reached by HPTween. Update compares the character's HP against it.
	/// </summary>
	private int _currentHP;

	/// <summary>
	/// Handle of the running HP tween, null when no tween runs. Update uses it to avoid starting a
	/// second tween.
	/// </summary>
	private Coroutine _hpTweenRoutine;

	private int _currentMP;

	private int _currentMpGain;

	private List<GameObject> _buffDebuffIcons = new List<GameObject>();

	/// <summary>
	/// Buff count when the icons were last built. A change in count triggers a rebuild; a change
	/// that keeps the same count does not.
	/// </summary>
	private int _currentBuffCount;

	private List<COMDATA.BUFFDEBUFF> _currentBuffDEBuffs = new List<COMDATA.BUFFDEBUFF>();

	[SerializeField]
	private Slider _uiHPSlider;

	[SerializeField]
	private Slider _uiMPSlider;

	private void Awake()
	{
		base.gameObject.GetComponent<CanvasGroup>().alpha = 0f;
	}

	private void Start()
	{
		_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	public void Initialize()
	{
		base.gameObject.GetComponent<CanvasGroup>().alpha = 0f;
	}

	public IEnumerator UpdateSELECT_RESET()
	{
		yield return null;
	}

	/// <summary>
	/// Player characters are ignored. _currentHP is not set here, so if the new character's HP
	/// differs from it, the next Update starts HPTween. The slider already holds that HP, so the
	/// tween only refreshes the text and _currentHP.
	/// </summary>
	public void SetStatus(CHAR.CharaData charaData)
	{
		if (charaData.eCHARATYPE != COMDATA.ECHARATYPE.PLAYER)
		{
			_charaData = charaData;
			_uiHPSlider.maxValue = _charaData.Hp;
			_uiHPSlider.value = _charaData.currentHp;
			_uiName.GetComponent<TextMeshProUGUI>().text = _charaData.enemyData.Name;
			_uiHp.GetComponent<TextMeshProUGUI>().text = HpFormatting(_charaData.Hp, _charaData.currentHp);
			_uiMp.GetComponent<TextMeshProUGUI>().text = MpFormatting(_charaData.currentMp);
			_uiMpGain.GetComponent<TextMeshProUGUI>().text = MpGain(_charaData.MpGain);
			ShowBUFFDEBUFF();
			base.gameObject.GetComponent<CanvasGroup>().alpha = 0f;
		}
	}

	private string HpFormatting(int maxhp, int currenthp)
	{
		return currenthp + " / " + maxhp;
	}

	private string MpFormatting(int currentmp)
	{
		// Shows current MP over the fixed value 20.
		return currentmp + " / " + 20;
	}

	private string MpGain(int mpgain)
	{
		return mpgain.ToString();
	}

	/// <summary>
	/// Destroys all previous icons and creates one per buff/debuff in list order, passing noturnflg
	/// to each. Update passes true and SetStatus uses the default false.
	/// </summary>
	public void ShowBUFFDEBUFF(bool noturnflg = false)
	{
		_buffDebuffIcons.ForEach(delegate(GameObject bi)
		{
			Object.Destroy(bi);
		});
		_buffDebuffIcons.Clear();
		_charaData.BuffDEBuffs.ForEach(delegate(COMDATA.BUFFDEBUFF bf)
		{
			GameObject gameObject = Object.Instantiate(_baffDebuffIconPrefab);
			gameObject.transform.SetParent(_baffDebuffIconArea.transform);
			gameObject.layer = LayerMask.NameToLayer("UI");
			gameObject.GetComponent<BuffDebuffIconManager>().Init(bf, noturnflg);
			_buffDebuffIcons.Add(gameObject);
		});
		_currentBuffCount = _charaData.BuffDEBuffs.Count;
	}

	private void Update()
	{
		if (_charaData == null)
		{
			base.gameObject.GetComponent<CanvasGroup>().alpha = 0f;
			return;
		}
		// _currentHP is only updated when a tween finishes; until then no other tween is started.
		if (_hpTweenRoutine == null && _currentHP != _charaData.currentHp)
		{
			_hpTweenRoutine = StartCoroutine(HPTween());
		}
		if (_charaData.BuffDEBuffs.Count != _currentBuffCount)
		{
			ShowBUFFDEBUFF(noturnflg: true);
		}
	}

	/// <summary>
	/// Stopping the tween and clearing the handle lets Update start a fresh tween after the panel
	/// is re-enabled, since _currentHP still holds the old value.
	/// </summary>
	private void OnDisable()
	{
		if (_hpTweenRoutine != null)
		{
			StopCoroutine(_hpTweenRoutine);
			_hpTweenRoutine = null;
		}
	}

	public void BuffDebuff()
	{
	}

	/// <summary>
	/// Steps the slider toward currentHp, waiting 0.005 s (at least one frame) per step. While the
	/// gap is more than 20, each step moves half the integer gap; otherwise each step moves 1. For
	/// example, 100 to 40 goes 70, 55, then 54 down to 40 one step at a time. At the end it updates
	/// the text, _currentHP and the handle.
	/// </summary>
	public IEnumerator HPTween()
	{
		_uiHp.GetComponent<TextMeshProUGUI>().text = HpFormatting(_charaData.Hp, _charaData.currentHp);
		WaitForSeconds waitmin = new WaitForSeconds(0.005f);
		while ((int)_uiHPSlider.value != _charaData.currentHp)
		{
			if ((int)_uiHPSlider.value > _charaData.currentHp)
			{
				if ((int)_uiHPSlider.value - _charaData.currentHp > 20)
				{
					_uiHPSlider.value -= ((int)_uiHPSlider.value - _charaData.currentHp) / 2;
				}
				else
				{
					_uiHPSlider.value -= 1f;
				}
			}
			else if (_charaData.currentHp - (int)_uiHPSlider.value > 20)
			{
				_uiHPSlider.value += (_charaData.currentHp - (int)_uiHPSlider.value) / 2;
			}
			else
			{
				_uiHPSlider.value += 1f;
			}
			yield return waitmin;
		}
		_uiHp.GetComponent<TextMeshProUGUI>().text = HpFormatting(_charaData.Hp, _charaData.currentHp);
		_currentHP = _charaData.currentHp;
		_hpTweenRoutine = null;
	}

	/// <summary>
	/// Uses the same stepping as HPTween on the MP slider. It keeps no coroutine handle and does
	/// not refresh the MP text at the end.
	/// </summary>
	public IEnumerator MPTween()
	{
		_uiMp.GetComponent<TextMeshProUGUI>().text = MpFormatting(_charaData.currentMp);
		WaitForSeconds waitmin = new WaitForSeconds(0.005f);
		while ((int)_uiMPSlider.value != _charaData.currentMp)
		{
			if ((int)_uiMPSlider.value > _charaData.currentMp)
			{
				if ((int)_uiMPSlider.value - _charaData.currentMp > 20)
				{
					_uiMPSlider.value -= ((int)_uiMPSlider.value - _charaData.currentMp) / 2;
				}
				else
				{
					_uiMPSlider.value -= 1f;
				}
			}
			else if (_charaData.currentMp - (int)_uiMPSlider.value > 20)
			{
				_uiMPSlider.value += (_charaData.currentMp - (int)_uiMPSlider.value) / 2;
			}
			else
			{
				_uiMPSlider.value += 1f;
			}
			yield return waitmin;
		}
		_currentMP = _charaData.currentMp;
	}

	public void TouchBuffDebuffIcon()
	{
	}
}
