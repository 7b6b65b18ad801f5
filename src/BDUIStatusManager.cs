/*
 * Shows one character's status panel: face, HP bar and counter, MP icons, stats, block value and
 * buff icons. Init caches the character data and master tables, then fills the panel once. After
 * that, Update polls the character data every frame against cached copies and refreshes only what
 * changed. HP goes through the HPTween coroutine, MP goes through UpdateMP and BDUIMpManager,
 * block goes through a DOTween counter, buffs are rebuilt by ShowBUFFDEBUFF, and the other stats
 * go through the public SetStatus. Update reads _charaData, so Init must run before the first
 * enabled frame.
 */
using System.Collections;
using System.Collections.Generic;
using Coffee.UIExtensions;
using DamageNumbersPro;
using DG.Tweening;
using SYS;
using CUT;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BDUIStatusManager : MonoBehaviour
{	
	[SerializeField] GameObject _uiName;	
	[SerializeField] GameObject _uiCurrentHp;
	[SerializeField] GameObject _uiMaxHp;
	[SerializeField] GameObject _uiCurrentMp;
	[SerializeField] GameObject _uiMpGain;
	[SerializeField] GameObject _mpPopPos;
	[SerializeField] GameObject _hpPopPos;
	[SerializeField] GameObject _canvasStatusDetail;

	public int CharaSEQ{ get; set; }

	[SerializeField] GameObject _uiCurrentAtk;
	[SerializeField] GameObject _uiCurrentDef;
	[SerializeField] GameObject _uiCurrentSpd;
	[SerializeField] GameObject _uiCurrentLuc;

	[SerializeField] GameObject _imageUiFace;
	[SerializeField] GameObject _imageUiFace_shadow_A;
	[SerializeField] GameObject _imageUiFace_shadow_B;
	[SerializeField] GameObject _imageUiFaceMask;

	[SerializeField] public GameObject uiSelect;

	[SerializeField] GameObject _baffDebuffIconArea;

	[SerializeField] GameObject _buffDebuffPrefab;

	[SerializeField] GameObject _uiMpGridLayout;

	[SerializeField] GameObject _uiButton;
	[SerializeField] GameObject _uiCharacterChangePanel;

	[SerializeField]public GameObject _SelectedObj;
	
	private GameManager _gameManager;

	/// <summary>
	/// This list is never filled in the code here; the shown buff icons come from _buffDebuffIcons.
	/// </summary>
	private List<COMDATA.BUFFDEBUFF> _currentBuffDEBuffs = new List<COMDATA.BUFFDEBUFF>();
	private List<GameObject> _buffDebuffIcons = new List<GameObject>();

	private CHAR.CharaData _charaData;
	/// <summary>
	/// The _current fields cache the last values shown, and Update compares them with _charaData.
	/// They start at 0, so the first frame after Init refreshes any value that is not 0.
	/// </summary>
	private int _currentHP;
	/// <summary>
	/// Holds the running HP tween so it can be stopped when a new one starts; it is null when no
	/// tween is running.
	/// </summary>
	private Coroutine _hpTweenCoroutine;
	private int _currentMP;
	private int _currentMpGain;
	private int _currentMaxHp;
	private int _currentAtk;
	private int _currentDef;
	private int _currentSpd;
	private int _currentLuc;
	/// <summary>
	/// Last block value shown; UpdateBlock counts from it to the new value.
	/// </summary>
	private int _currenBlock;
	/// <summary>
	/// Holds the count of the buff list, not of the icons made, since entries without an icon are
	/// skipped.
	/// </summary>
	private int _currentBuffCount;
	[SerializeField] Slider _uiHPSlider;
	[SerializeField] Slider _uiMPSlider;

	private CHAR.CharaMaster _charaMaster;

	[SerializeField] GameObject _imageBaseParty;
	[SerializeField] GameObject _imageBaseSolo;

	[SerializeField] GameObject _imageBlock;
	[SerializeField] GameObject _textBlock;

	[SerializeField] GameObject _blockBreakFx;
	public DamageNumber TextPrefab;

	
	private SYS.SystemVariableMaster _systemVariableMaster;
	private SYS.BDUIStatusVariable _bDUIStatusVariable;

	[SerializeField] GameObject _hpGlowFxPrefab;
	[SerializeField] GameObject _hpDownFxPrefab;
	[SerializeField] GameObject _mpGlowFxPrefab;



	private void Awake()
	{
		// Both base images start hidden; the private SetStatus later shows the party base.
		_imageBaseParty.SetActive(false);
		_imageBaseSolo.SetActive(false);			
		_canvasStatusDetail.SetActive(false);
	}  

	private void OnDisable()
	{
		// Coroutines stop when disabled; a pending HP tween is started again on the next Update.
		if(_hpTweenCoroutine != null)
		{
			_hpTweenCoroutine = null;
			// Setting the cache to the bar's current position makes it differ from currentHp,
			// which is why Update restarts the tween from where the bar stopped.
			_currentHP = (int)_uiHPSlider.value;
		}
	}

	public void Init(QUEST.EQUESTTYPE qUESTTYPE, CHAR.CharaData charadata, bool tutorial = false)
	{		
		_gameManager = SingletonMonoBehaviour<GameManager>.Ins;
		_charaData = charadata;
		_charaMaster = _gameManager.charaMaster;
		_systemVariableMaster = _gameManager.systemVariableMaster;
		_bDUIStatusVariable = _systemVariableMaster.ScreenBDUI.BDUISystemStatus;
				
		CharaSEQ = _charaData.SEQ;				

		// The character-change panel starts without raycasts until
		// SetCharacterChangePanelRayCast(true) is called.
		SetCharacterChangePanelRayCast(false);
		// The face gradient is on only in tutorial mode; SetGradient turns it off later.
		if(tutorial)
		{
			_imageUiFace.GetComponent<UIGradient>().SetEnable(true);
		}
		else
		{
			_imageUiFace.GetComponent<UIGradient>().SetEnable(false);
		}


		SetStatus(qUESTTYPE);
	}

	public void SetGradient()
	{
		_imageUiFace.GetComponent<UIGradient>().SetEnable(false);
	}

	//HP回復時効果
	public void GlowHp()
	{
		// Each effect is a new instance parented to this panel at a fixed local offset. The HP
		// effects sit at (40, 22) and the MP effects at (0, -5).
		var fx = Instantiate(_hpGlowFxPrefab);
		fx.transform.SetParent(gameObject.transform);
		fx.transform.localScale = new Vector3(1, 1, 1);
		fx.transform.localPosition = new Vector3(40, 22, 0);
		fx.GetComponent<ParticleSystem>().Play();
	}
	//HPが減った時の効果
	public void DownHp()
	{
		var fx = Instantiate(_hpDownFxPrefab);
		fx.transform.SetParent(gameObject.transform);
		fx.transform.localScale = new Vector3(1, 1, 1);
		fx.transform.localPosition = new Vector3(40, 22, 0);
		fx.GetComponent<ParticleSystem>().Play();
	}
	//MP回復時効果
	public void GlowMp()
	{
		var fx = Instantiate(_mpGlowFxPrefab);
		fx.transform.SetParent(gameObject.transform);
		fx.transform.localScale = new Vector3(1, 1, 1);
		fx.transform.localPosition = new Vector3(0, -5, 0);
		fx.GetComponent<ParticleSystem>().Play();
	}
	//MPが減った時の効果
	public void DownMp()
	{
		// The MP loss effect reuses the HP loss prefab, placed at the MP offset.
		var fx = Instantiate(_hpDownFxPrefab);
		fx.transform.SetParent(gameObject.transform);
		fx.transform.localScale = new Vector3(1, 1, 1);
		fx.transform.localPosition = new Vector3(0, -5, 0);
		fx.GetComponent<ParticleSystem>().Play();
	}

	
	public IEnumerator UpdateSELECT_RESET()
	{
		yield return null;
	}

	//キャラのステータスをUIに反映
	private void SetStatus(QUEST.EQUESTTYPE qUESTTYPE)
	{
		//画像合わせ
		_imageUiFace.GetComponent<Image>().sprite = _charaMaster.Charas.Find(ch =>ch.ID == _charaData.PlayerData.eCHARAID).IMGFACE;
		_imageUiFace_shadow_A.GetComponent<Image>().sprite = _imageUiFace.GetComponent<Image>().sprite;
		_imageUiFace_shadow_B.GetComponent<Image>().sprite = _imageUiFace.GetComponent<Image>().sprite;

		//体力あわせ
		_uiMaxHp.GetComponent<TextMeshProUGUI>().text = _charaData.Hp.ToString();
		_uiCurrentHp.GetComponent<TextMeshProUGUI>().text = _charaData.currentHp.ToString();
		//MP回復量
		_uiMpGain.GetComponent<TextMeshProUGUI>().text = _charaData.MpGain.ToString();
		//MP現量
		_uiCurrentMp.GetComponent<TextMeshProUGUI>().text = _charaData.ToString();
		//各パラメータ現量
		_uiCurrentAtk.GetComponent<TextMeshProUGUI>().text = _charaData.Atk.ToString();
		_uiCurrentDef.GetComponent<TextMeshProUGUI>().text = _charaData.Def.ToString();
		_uiCurrentSpd.GetComponent<TextMeshProUGUI>().text = _charaData.Spd.ToString();
		_uiCurrentLuc.GetComponent<TextMeshProUGUI>().text = _charaData.Luc.ToString();

		// The HP bar is set straight to the current value here; the first HPTween then finds the
		// bar already in place and only animates the counter text from 0.
		_uiHPSlider.maxValue = _charaData.Hp;
		_uiHPSlider.value = _charaData.currentHp;

		// The MP slider range is fixed at 20, the same count as the icons built by BDUIMpManager.
		_uiMPSlider.maxValue = 20;
		_uiMPSlider.value = _charaData.currentMp;

		
		// Block visuals start hidden and are shown by UpdateBlockIcon once a block value other
		// than 0 arrives.
		_imageBlock.SetActive(false);
		_textBlock.SetActive(false);
		_uiMpGridLayout.GetComponent<BDUIMpManager>().UpdateMp(_charaData.currentMp);
		_imageBaseParty.SetActive(true);
	}

	public void EnableCustamButton(bool flg)
	{
		foreach(var bui in _buffDebuffIcons)
		{
			// Each buff icon toggles its own selection, and its listener is switched between
			// pointer handling when enabled and description handling when disabled.
			bui.GetComponent<CustomButton>().EnableIndividualOnSelect(flg);
			if(flg)
			{
				bui.GetComponent<BuffDebuffIconManager>().AddEventListenerOnPointer();
			}
			else
			{
				bui.GetComponent<BuffDebuffIconManager>().AddEventListenerOnDescription();
			}
			

		}
	}

	

	/// <summary>ステータス表示</summary>
	public void SetStatus()
	{				
		//体力あわせ
		_uiMaxHp.GetComponent<TextMeshProUGUI>().text = _charaData.Hp.ToString();
		_uiCurrentMp.GetComponent<TextMeshProUGUI>().text = _charaData.currentHp.ToString();
		//MP回復量
		_uiMpGain.GetComponent<TextMeshProUGUI>().text = "( +" + _charaData.MpGain.ToString() + "/T)";		
		//各パラメータ現量
		_uiCurrentAtk.GetComponent<TextMeshProUGUI>().text = _charaData.Atk.ToString();
		_uiCurrentDef.GetComponent<TextMeshProUGUI>().text = _charaData.Def.ToString();
		_uiCurrentSpd.GetComponent<TextMeshProUGUI>().text = _charaData.Spd.ToString();
		_uiCurrentLuc.GetComponent<TextMeshProUGUI>().text = _charaData.Luc.ToString();

		// These caches stop the stat check in Update from firing again until a stat changes.
		_currentAtk = _charaData.Atk;
		_currentDef = _charaData.Def;
		_currentSpd = _charaData.Spd;
		_currentLuc = _charaData.Luc;
		_currentMpGain = _charaData.MpGain;
		_currentMaxHp = _charaData.Hp;

		UpdateMP();
	}

	public void FaceColorChange(Color color)
	{		
		_imageUiFace.GetComponent<Image>().color = color;
	}

	public void SwitchSelected(Color color)
	{
		_SelectedObj.GetComponent<Image>().color = color;
	}

	private void Update()
	{		
		// HP, MP and block are each checked on their own, so several refreshes can run in the same
		// frame.
		if(_currentHP != _charaData.currentHp)
		{
			// HPTween sets _currentHP when it starts; a running tween is replaced by the new one.
			if(_hpTweenCoroutine != null)
			{
				StopCoroutine(_hpTweenCoroutine);
			}
			_hpTweenCoroutine = StartCoroutine(HPTween());
		}
		if(_currentMP != _charaData.currentMp)
		{
			UpdateMP();
		}

		if(_currenBlock != _charaData.blockPrm.BlockValue)
		{
			UpdateBlock();
		}
		
		// Only a change in the number of buffs triggers a rebuild; a list of the same length with
		// different entries is not detected here.
		if(_charaData.BuffDEBuffs.Count != _currentBuffCount)
		{
			ShowBUFFDEBUFF(true);
		}

		//ステータス変化検知
		if(_currentAtk != _charaData.Atk || _currentDef != _charaData.Def || _currentSpd != _charaData.Spd || _currentLuc != _charaData.Luc || _currentMpGain != _charaData.MpGain || _currentMaxHp != _charaData.Hp)
		{
			SetStatus();
		}
		
	}
		
	/// <summary>HPスライダーとの同一化</summary>
	public IEnumerator HPTween()
	{
		// The counter animates the text from the old cached HP to the new one over 0.5 seconds
		// with no thousands separators. The cache is updated at once so that Update does not
		// restart the tween on the next frame.
		_uiCurrentHp.GetComponent<TextMeshProUGUI>().DOCounter(_currentHP, _charaData.currentHp, 0.5f, false).SetEase(Ease.OutCirc);
		_currentHP = _charaData.currentHp;
		_uiHPSlider.maxValue = _charaData.Hp;
		WaitForSeconds waitmin = new WaitForSeconds(0.005f);

		// Steps are half the gap while it is over 20, then 1 at a time. Example: going from 100 to
		// 40 moves 100→70→55, then 15 single steps, with a short wait between steps. The integer
		// casts make the loop compare whole HP values.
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
					_uiHPSlider.value -= 1;
				}
			}
			else
			{
				if (_charaData.currentHp - (int)_uiHPSlider.value > 20)
				{
					_uiHPSlider.value += (_charaData.currentHp - (int)_uiHPSlider.value) / 2;
				}
				else
				{
					_uiHPSlider.value += 1;
				}
			}
			yield return waitmin;
		}	
		// The bar has arrived; the cache is matched again and the tween is marked finished.
		_currentHP = _charaData.currentHp;
		_hpTweenCoroutine = null;
	}

	/// <summary>
	/// Refreshes the icons and the number, then caches the value so Update stops calling this until
	/// currentMp changes again.
	/// </summary>
	public void UpdateMP()
	{
		_uiMpGridLayout.GetComponent<BDUIMpManager>().UpdateMp(_charaData.currentMp);
		_uiCurrentMp.GetComponent<TextMeshProUGUI>().text = _charaData.currentMp.ToString();
		_currentMP = _charaData.currentMp;
	}

	private void UpdateBlock()
	{
		var _tmpBlockValue = _currenBlock;
		var _blockValue    = _charaData.blockPrm.BlockValue;		
		
		// The text counts from the old value to the new one over 0.5 seconds. The icon visibility
		// is then decided by the block value at the time the tween completes.
		_textBlock.GetComponent<TextMeshProUGUI>().DOCounter( _tmpBlockValue, _blockValue, 0.5f, true).SetEase(Ease.OutCirc).OnComplete(() => UpdateBlockIcon());
		
		// The cache is updated before the tween ends, so a later change starts its own counter
		// from this value.
		_currenBlock = _charaData.blockPrm.BlockValue;
	}

	public void UpdateBlockIcon()
	{		
		if(_charaData.blockPrm.BlockValue != 0)
		{
			_imageBlock.SetActive(true);
			_textBlock.SetActive(true);
		}
		else
		{	
			var layer = LayerMask.NameToLayer("UI");

			_imageBlock.SetActive(false);
			_textBlock.SetActive(false);
		}
	}

	public IEnumerator MPTween()
	{
		_uiCurrentMp.GetComponent<TextMeshProUGUI>().text = _charaData.ToString();
		WaitForSeconds waitmin = new WaitForSeconds(0.005f);

		// Uses the same stepping as HPTween, halving gaps over 20 and then moving 1 at a time, and
		// caches MP only once the slider has arrived.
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
					_uiMPSlider.value -= 1;
				}
			}
			else
			{
				if (_charaData.currentMp - (int)_uiMPSlider.value > 20)
				{
					_uiMPSlider.value += (_charaData.currentMp - (int)_uiMPSlider.value) / 2;
				}
				else
				{
					_uiMPSlider.value += 1;
				}
			}
			yield return waitmin;
		}
		_currentMP = _charaData.currentMp;
	}

	public void SetPlannedMp(int currentMp, int MpCost, bool select = false)
	{
		// Forwards to the MP icon row; the icons to grey are worked out in
		// BDUIMpManager.SetPlannedMp.
		_uiMpGridLayout.GetComponent<BDUIMpManager>().SetPlannedMp(currentMp, MpCost, select);
	}
	
	public void ClearPlannedMp()
	{
		_uiMpGridLayout.GetComponent<BDUIMpManager>().ClearPlannedMpost();
	}

	//バフデバフ表示UIにタッチされた際の処理
	public void TouchBuffDebuffIcon()
	{
	}

	public void ShowBUFFDEBUFF(bool noturnflg = false)
	{
		// All icons are destroyed and rebuilt from the current buff list, so icon order follows
		// the list.
		_buffDebuffIcons.ForEach(bi => {Destroy(bi);});
		_buffDebuffIcons.Clear();


		foreach (COMDATA.BUFFDEBUFF bf in _charaData.BuffDEBuffs)
		{
			//アイコンとして使わないやつはスルー
			if(SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(bd => bd.ID == bf.ID).BaseICON == null)			
			{
				continue;
			}
			var BuffDebuffIcon = Instantiate(_buffDebuffPrefab);
			BuffDebuffIcon.transform.SetParent(_baffDebuffIconArea.transform);
			BuffDebuffIcon.layer = 5;				//UI
			// noturnflg is passed through to each icon's Init; Update always passes true.
			BuffDebuffIcon.GetComponent<BuffDebuffIconManager>().Init(bf,false,noturnflg);

			_buffDebuffIcons.Add(BuffDebuffIcon);
		}
		
		_currentBuffCount = _charaData.BuffDEBuffs.Count ;
	}

	public void SetPopText(string msg, Color color)
	{
		// Colour and font are set on TextPrefab itself before Spawn, so they stay on it for later
		// calls too.
		TextPrefab.SetColor(color);
		Vector3 _ofpos;
		Transform target = null;

		target = _hpPopPos.transform;
		
		// The pop appears at the HP pop anchor plus the offset from the status master variables,
		// with z forced to 0.
		_ofpos = new Vector3(target.position.x + _bDUIStatusVariable.TextPosOffset.x, target.position.y + _bDUIStatusVariable.TextPosOffset.y, 0f);

		TextPrefab.SetFontMaterial(SingletonMonoBehaviour<CALBETEC.FontManager>.Ins.currentMainFont);
		TextPrefab.Spawn(_ofpos, msg);
	}

	public List<GameObject> GetBuffDebuffObjects()
	{
		// Returns the live list, which ShowBUFFDEBUFF clears and refills.
		return _buffDebuffIcons;
	}

	public void SetBuffDebuffArea(int order)
	{
		// Sets the sorting order of the canvas on the buff icon area, which decides whether it
		// draws above or below other canvases.
		_baffDebuffIconArea.GetComponent<Canvas>().sortingOrder = order;
	}

	public GameObject GetButtonObject()
	{
		return _uiButton;
	} 

	public GameObject GetCharacterChange()
	{
		return _uiCharacterChangePanel;
	}

	public void SetCharacterChangePanelRayCast(bool flg)
	{
		_uiCharacterChangePanel.GetComponent<Image>().raycastTarget = flg;
	}

	
}
