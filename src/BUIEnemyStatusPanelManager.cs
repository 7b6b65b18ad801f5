/*
 * Drives one enemy's battle status panel: name, HP and MP text, the HP slider, a block counter,
 * buff and debuff icons, and one prediction panel per chosen action. SetStatus or
 * UpdateBehaviorPrediction fills it from a CharaData and a list of selected magics. They create
 * panels from a prefab, start the enemy's action effect through its BattleActionManager, and keep
 * the CharaData. After that, Update polls the stored data each frame and reacts to changes: HP is
 * counted toward the new value in the HPTween coroutine, block is counted with a DOTween counter,
 * and buff icons are rebuilt when their count changes. EnableCustamButton switches every panel and
 * icon between pointer selection and description popups, and SetTarget animates the target marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AM;
using AUDIO;
using BU;
using DBOARD;
using DG.Tweening;
using ENEMY;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BUIEnemyStatusPanelManager : MonoBehaviour
{
    [SerializeField] GameObject _uiName;
    [SerializeField] GameObject _uiHp;
    [SerializeField] GameObject _uiMp;
    [SerializeField] GameObject _uiMpGain;
    [SerializeField] GameObject _buffDebuffIconArea;
    [SerializeField] GameObject _buffDebuffIconPrefab;
    [SerializeField] GameObject _uiMagicType;
    [SerializeField] GameObject _uiRaceType;
    [SerializeField] GameObject _imageBlock;
    [SerializeField] GameObject _textBlock;
    [SerializeField] GameObject _blockBreakFx;
    [SerializeField] GameObject _behaviorPredictionPanelPrefab;

    /// <summary>
    /// Set by SetStatus. Until then Update keeps the panel transparent, and every later poll reads
    /// HP, block and buffs from it.
    /// </summary>
    CHAR.CharaData _charaData;
    /// <summary>
    /// The HP value that the text and slider last finished counting to. It starts at 0, so the
    /// first Update after SetStatus runs HPTween once. That count ends at once, because SetStatus
    /// already put the slider at the current HP, and then records the value.
    /// </summary>
    int _currentHP;
    /// <summary>
    /// Non-null while HPTween is counting. Update checks it so only one count runs at a time.
    /// </summary>
    Coroutine _hpTweenRoutine;
    int _currentMP;
    int _currentMpGain;
    /// <summary>
    /// The block value last handed to the counter. It starts at 0, so a first nonzero block counts
    /// up from 0.
    /// </summary>
    int _currenBlock;
    /// <summary>
    /// The buff count that ShowBUFFDEBUFF last built from, including entries it skipped for having
    /// no icon.
    /// </summary>
    int _currentBuffCount;
    List<GameObject> _buffDebuffIcons = new List<GameObject>();

    [SerializeField] Slider _uiHPSlider;
    [SerializeField] Slider _uiMPSlider;
    [SerializeField] GameObject _targetBoard;
    [SerializeField] GameObject _textTargetBoard;
    /// <summary>
    /// Prediction panels owned by this panel. Each rebuild destroys them, and GetBehaviorObjects
    /// hands out this same list.
    /// </summary>
    List<GameObject> _magicObjlist = new List<GameObject>();
    List<COMDATA.BUFFDEBUFF> _currentBuffDEBuffs = new List<COMDATA.BUFFDEBUFF>();

    private Tweener _hpTweener;

    private Tweener _blockTweener;

    /// <summary>
    /// Empty until SetPrifix stores a value. SetStatus appends it to the name every time it
    /// rebuilds.
    /// </summary>
    string prifix = "";

    public enum EBSTATE
    {
        NONE,
        SP_STATE_A,
        SP_STATE_B,
        SP_STATE_C
    }

    /// <summary>
    /// Overwritten for each panel built, so it holds the last one's state. Description handlers
    /// read it when they fire, not when they are added.
    /// </summary>
    EBSTATE _eBSTATE = EBSTATE.NONE;

    /// <summary>
    /// The panel starts hidden: it is transparent, the block image and target marker are off, and
    /// the marker's label comes from the localized string table.
    /// </summary>
    private void Awake()
    {
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        _imageBlock.SetActive(false);
        _textTargetBoard.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TARGETBOARD);
        _targetBoard.SetActive(false);
    }

    public void Initialize()
    {
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
    }

    public IEnumerator UpdateSELECT_RESET()
    {
        yield return null;
    }

    /// <summary>
    /// Shows or hides the name, HP, actions and buffs together. Any running fade on the HP slider
    /// and block image is killed first so it cannot overwrite the alpha set here. HPTween later
    /// reads this alpha to decide whether to fade out after a count.
    /// </summary>
    public void ActionView(bool ViewFlg)
    {
        if (ViewFlg)
        {
            _uiHp.SetActive(true);
            _uiName.SetActive(true);
            _uiMagicType.SetActive(true);
            _buffDebuffIconArea.SetActive(true);
            _hpTweener.Kill();
            _blockTweener.Kill();
            _uiHPSlider.GetComponent<CanvasGroup>().alpha = 1f;
            _imageBlock.GetComponent<CanvasGroup>().alpha = 1f;
        }
        else
        {
            _uiHp.SetActive(false);
            _uiName.SetActive(false);
            _uiMagicType.SetActive(false);
            _buffDebuffIconArea.SetActive(false);
            _hpTweener.Kill();
            _blockTweener.Kill();
            _uiHPSlider.GetComponent<CanvasGroup>().alpha = 0f;
            _imageBlock.GetComponent<CanvasGroup>().alpha = 0f;
        }
    }

    /// <summary>
    /// Only the first call with a nonempty value takes effect. The value is appended to the name
    /// already shown and kept for later SetStatus calls.
    /// </summary>
    public void SetPrifix(string s)
    {
        if (prifix == "")
        {
            prifix = s;
            var text = _uiName.GetComponent<TextMeshProUGUI>();
            text.text += " " + prifix;
        }
    }

    /// <summary>
    /// Rebuilds the whole panel. It ignores data of type NONE, destroys old prediction panels and
    /// stops the enemy's running action effect. It then fills the text and slider and builds one
    /// panel per selected magic. The enemy object is found by matching SEQ among the battle's enemy
    /// objects.
    /// </summary>
    public void SetStatus(CHAR.CharaData charaData, List<COMDATA.SelectMagic> selectMagics)
    {
        if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.NONE) return;

        foreach (var obj in _magicObjlist)
        {
            Destroy(obj);
        }

        _magicObjlist.Clear();
        _charaData = charaData;
        var bce = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs.Find(b => b.GetComponent<BattleActionManager>().charaData.SEQ == this._charaData.SEQ);
        bce.GetComponent<BattleActionManager>().StopEnemyActionFX();
        // The maximum is set before the value so the new value is not clamped to the old maximum.
        _uiHPSlider.maxValue = _charaData.Hp;
        _uiHPSlider.value = _charaData.currentHp;
        _uiName.GetComponent<TextMeshProUGUI>().text = _charaData.enemyData.Name + " " + prifix;
        _uiHp.GetComponent<TextMeshProUGUI>().text = HpFormatting(_charaData.Hp, _charaData.currentHp);
        _uiMp.GetComponent<TextMeshProUGUI>().text = MpFormatting(_charaData.currentMp);
        _uiMpGain.GetComponent<TextMeshProUGUI>().text = MpGain(_charaData.MpGain);

        foreach (var sm in selectMagics)
        {
            var eBSTATE = EBSTATE.NONE;
            var _bpp_obj = Instantiate(_behaviorPredictionPanelPrefab);
            _bpp_obj.transform.SetParent(_uiMagicType.transform);
            var magic = sm.magic;
            var _behaviorPredictionPanel_In = new ICON.BehaviorPredictionPanel_in();

            _behaviorPredictionPanel_In.MagicIcon = SingletonMonoBehaviour<UtilityManager>.Ins.GetMagicIcon(magic);

            // Damage actions show a computed power and the generic attack icon in place of the
            // magic's own icon.
            if (magic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
            {
                CalcDamageData cd = new CalcDamageData();
                cd.charaData = _charaData;
                cd.magicdata = magic;
                _behaviorPredictionPanel_In.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(cd);
                _behaviorPredictionPanel_In.MagicIcon = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.SystemMagicTypeIcons.Find(type => type.ID == MAGIC.EMAGICTYPE.ATTACK).ICONIMAGE;
            }

            _behaviorPredictionPanel_In.eMAGICTYPE = magic.TYPE;
            _behaviorPredictionPanel_In.RangeFlg = magic.RANGE;

            var type = _behaviorPredictionPanel_In.eMAGICTYPE;

            // The state is chosen in order. SPATTAK with damage gives C, then the five listed IDs
            // override it to B, and any SPATTAK still at NONE gets A. So a listed damage SPATTAK
            // ends at B, and an unlisted non-damage SPATTAK ends at A.
            if (type == MAGIC.EMAGICTYPE.SPATTAK && magic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
            {
                eBSTATE = EBSTATE.SP_STATE_C;
            }

            switch (magic.ID)
            {
                case MAGIC.EMAGICID.EM_SPMA_RYUCALK_001:
                case MAGIC.EMAGICID.EM_SPMA_RYUCALK_002:
                case MAGIC.EMAGICID.EM_ALL_RYUPLK_001:
                case MAGIC.EMAGICID.EM_ALL_RYUIFK_001:
                case MAGIC.EMAGICID.EM_ALL_RYUIFS_001:
                    eBSTATE = EBSTATE.SP_STATE_B;
                    break;
            }

            if (type == MAGIC.EMAGICTYPE.SPATTAK && eBSTATE == EBSTATE.NONE)
            {
                eBSTATE = EBSTATE.SP_STATE_A;
            }

            _bpp_obj.GetComponent<ICON.BehaviorPredictionPanelManager>().Init(_behaviorPredictionPanel_In);

            // The select handler captures this panel's own type and state. Selection stays off
            // until EnableCustamButton(true).
            _bpp_obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
                {
                    TouchBehavior(type, eBSTATE);
                });
            _bpp_obj.GetComponent<CustomButton>().EnableIndividualOnSelect(false);

            _eBSTATE = eBSTATE;
            AddEventListenerOnDescription(_bpp_obj);

            // The effect position is the enemy master's status position, the same for every magic
            // of this enemy, with an offset for the two listed enemies.
            var enemy = SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(e => e.ID == _charaData.enemyData.eENEMYID);
            var _v3 = enemy.ENEMY_STATUS_POS;

            switch (enemy.ID)
            {
                case EENEMYID.SRCH_SCHYLLA:
                case EENEMYID.SRCH_CHARYBDIS:
                    // Shifts 4.5 right and 1 down. The two-argument Vector3 sets z to 0, so (2, 3,
                    // 5) becomes (6.5, 2, 0).
                    _v3 = new Vector3(enemy.ENEMY_STATUS_POS.x + 4.5f, enemy.ENEMY_STATUS_POS.y - 1f);
                    break;
            }
            bce.GetComponent<BattleActionManager>().PlayEnemyActionFX(true, eBSTATE, _v3);
            _magicObjlist.Add(_bpp_obj);
        }

        // Buff icons are rebuilt, and the panel is made visible only after everything is filled.
        ShowBUFFDEBUFF();
        gameObject.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Hovering shows the action description board, and leaving removes it.
    /// </summary>
    private void AddEventListenerOnDescription(GameObject obj)
    {
        var behavior = obj.GetComponent<ICON.BehaviorPredictionPanelManager>().GetBehaviorPredictionPanel_In();
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDescription(obj, (_) => { TouchBehavior(behavior.eMAGICTYPE, _eBSTATE); }, (_) => { SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard(); });
    }

    /// <summary>
    /// Makes the panel selectable and selects its Button when the pointer reaches it.
    /// </summary>
    private void AddEventListenerOnPointer(GameObject obj)
    {
        obj.GetComponent<CustomButton>().EnableIndividualOnSelect(true);
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(obj, (_) => { SetTarget(obj); });
    }

    private void SetTarget(GameObject obj)
    {
        obj?.GetComponent<Button>().Select();
    }

    /// <summary>
    /// Builds the action description board from a fixed title, an effect text chosen by state and
    /// the default text color. The board type ends as DETAIL, the value set last. With NONE the
    /// effect key is built from names, so type ATTACK looks up SYSTEM_EMAGICTYPE_ATTACK.
    /// </summary>
    private void TouchBehavior(MAGIC.EMAGICTYPE eMAGICTYPE, EBSTATE eBSTATE = EBSTATE.NONE)
    {
        var desc = new DescriptionBoardViewData();
        desc.Type = COMDATA.EBOARD.OTHER;
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        desc.Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ACTION_BEHAVIOR.ToString());
        desc.Desc = "";
        switch (eBSTATE)
        {
            case EBSTATE.SP_STATE_A:
                desc.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SPATTACK_STATE_A);
                break;
            case EBSTATE.SP_STATE_B:
                desc.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SPATTACK_STATE_B);
                break;
            case EBSTATE.SP_STATE_C:
                desc.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SPATTACK_STATE_C);
                break;
            default:
                desc.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EMAGICTYPE_.ToString() + eMAGICTYPE.ToString());
                break;
        }

        desc.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
        desc.Episode = "";
        desc.Type = COMDATA.EBOARD.DETAIL;
        SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(desc, SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI(), SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_DETAIL);
    }

    /// <summary>
    /// The icon and number show only while block is nonzero. UpdateBlock calls this after its
    /// counter ends, so the count reaches 0 before the icon hides.
    /// </summary>
    public void UpdateBlockIcon()
    {
        if (_charaData.blockPrm.BlockValue == 0)
        {
            _imageBlock.SetActive(false);
            _textBlock.SetActive(false);
        }
        else
        {
            _imageBlock.SetActive(true);
            _textBlock.SetActive(true);
        }
    }

    /// <summary>
    /// With true, panels and icons become selectable and are selected on pointer entry. With false,
    /// they go back to description popups on hover.
    /// </summary>
    public void EnableCustamButton(bool flg)
    {
        foreach (var _bpp_obj in _magicObjlist)
        {
            _bpp_obj.GetComponent<CustomButton>().EnableIndividualOnSelect(flg);

            if (flg)
            {
                AddEventListenerOnPointer(_bpp_obj);
            }
            else
            {
                AddEventListenerOnDescription(_bpp_obj);
            }
        }

        foreach (var _bfdb_obj in _buffDebuffIcons)
        {
            _bfdb_obj.GetComponent<CustomButton>().EnableIndividualOnSelect(flg);
            if (flg)
            {
                _bfdb_obj.GetComponent<BuffDebuffIconManager>().AddEventListenerOnPointer();
            }
            else
            {
                _bfdb_obj.GetComponent<BuffDebuffIconManager>().AddEventListenerOnDescription();
            }
        }
    }

    /// <summary>
    /// Leaves the list empty, which makes a later UpdateBehaviorPrediction return before
    /// rebuilding.
    /// </summary>
    public void DestoryBehaviorPrediction()
    {
        foreach (var obj in _magicObjlist)
        {
            Destroy(obj);
        }

        _magicObjlist.Clear();
    }

    /// <summary>
    /// Like SetStatus, but it rebuilds only the prediction panels and buffs and leaves text and
    /// slider to Update. It stops the action effect first and then returns if no panels exist, so
    /// after DestoryBehaviorPrediction the effect stays stopped.
    /// </summary>
    public void UpdateBehaviorPrediction(CHAR.CharaData charaData, List<COMDATA.SelectMagic> selectMagics)
    {
        if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.NONE) return;

        var bce = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs.Find(b => b.GetComponent<BattleActionManager>().charaData.SEQ == charaData.SEQ);
        bce.GetComponent<BattleActionManager>().StopEnemyActionFX();

        if (_magicObjlist.Count == 0) return;

        foreach (var obj in _magicObjlist)
        {
            Destroy(obj);
        }

        _magicObjlist.Clear();

        foreach (var sm in selectMagics)
        {
            var eBSTATE = EBSTATE.NONE;
            var _bpp_obj = Instantiate(_behaviorPredictionPanelPrefab);
            _bpp_obj.transform.SetParent(_uiMagicType.transform);
            var magic = sm.magic;
            var behavior = new ICON.BehaviorPredictionPanel_in();

            behavior.MagicIcon = SingletonMonoBehaviour<UtilityManager>.Ins.GetMagicIcon(magic);
            if (magic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
            {
                CalcDamageData cd = new CalcDamageData();
                // The power and the enemy lookup below use the _charaData stored by SetStatus,
                // while the effect object above was found from the argument's SEQ.
                cd.charaData = _charaData;
                cd.magicdata = magic;
                behavior.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(cd);
                behavior.MagicIcon = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.SystemMagicTypeIcons.Find(type => type.ID == MAGIC.EMAGICTYPE.ATTACK).ICONIMAGE;
            }
            behavior.eMAGICTYPE = magic.TYPE;
            behavior.RangeFlg = magic.RANGE;
            var type = behavior.eMAGICTYPE;

            if (type == MAGIC.EMAGICTYPE.SPATTAK && magic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
            {
                eBSTATE = EBSTATE.SP_STATE_C;
            }

            switch (magic.ID)
            {
                case MAGIC.EMAGICID.EM_SPMA_RYUCALK_001:
                case MAGIC.EMAGICID.EM_SPMA_RYUCALK_002:
                case MAGIC.EMAGICID.EM_ALL_RYUPLK_001:
                case MAGIC.EMAGICID.EM_ALL_RYUIFK_001:
                case MAGIC.EMAGICID.EM_ALL_RYUIFS_001:
                    eBSTATE = EBSTATE.SP_STATE_B;
                    break;
            }

            if (type == MAGIC.EMAGICTYPE.SPATTAK && eBSTATE == EBSTATE.NONE)
            {
                eBSTATE = EBSTATE.SP_STATE_A;
            }

            _bpp_obj.GetComponent<ICON.BehaviorPredictionPanelManager>().Init(behavior);

            // Captures the local behavior and state, so each panel keeps its own.
            _bpp_obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
            {
                TouchBehavior(behavior.eMAGICTYPE, eBSTATE);
            });
            _bpp_obj.GetComponent<CustomButton>().EnableIndividualOnSelect(false);

            _eBSTATE = eBSTATE;
            AddEventListenerOnDescription(_bpp_obj);

            var enemy = SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(e => e.ID == _charaData.enemyData.eENEMYID);
            var _v3 = enemy.ENEMY_STATUS_POS;

            switch (enemy.ID)
            {
                case EENEMYID.SRCH_SCHYLLA:
                case EENEMYID.SRCH_CHARYBDIS:
                    _v3 = new Vector3(enemy.ENEMY_STATUS_POS.x + 4.5f, enemy.ENEMY_STATUS_POS.y - 1f);
                    break;
            }
            bce.GetComponent<BattleActionManager>().PlayEnemyActionFX(true, eBSTATE, _v3);
            _magicObjlist.Add(_bpp_obj);
        }

        ShowBUFFDEBUFF();
        gameObject.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Current HP comes first: 40 of 100 shows as 40/100.
    /// </summary>
    string HpFormatting(int maxhp, int currenthp)
    {
        return currenthp.ToString() + "/" + maxhp.ToString();
    }

    string MpFormatting(int currentmp)
    {
        return currentmp.ToString() + "/" + 20.ToString();
    }

    string MpGain(int mpgain)
    {
        return mpgain.ToString();
    }

    /// <summary>
    /// Destroys all icons and builds one per buff whose master entry has an icon. Update passes
    /// true, which goes to each icon and also marks buffs that carry a battle gimmick.
    /// </summary>
    public void ShowBUFFDEBUFF(bool noturnflg = false)
    {
        _buffDebuffIcons.ForEach(bi => Destroy(bi));
        _buffDebuffIcons.Clear();
        foreach (var bf in _charaData.BuffDEBuffs)
        {
            if (SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(bd => bd.ID == bf.ID).BaseICON == null) continue;
            GameObject obj = Instantiate(_buffDebuffIconPrefab);
            obj.layer = 0;
            obj.transform.SetParent(_buffDebuffIconArea.transform);
            var isGimic = false;
            if(noturnflg && bf.battleGimmick != null)
            {
                isGimic = true;
            }
            obj.GetComponent<BuffDebuffIconManager>().Init(bf, true, noturnflg, isGimic, false);
            _buffDebuffIcons.Add(obj);
        }

        // This is the total count, including skipped entries, so those entries don't make Update
        // rebuild every frame.
        _currentBuffCount = _charaData.BuffDEBuffs.Count;
    }

    /// <summary>
    /// Polls the stored data each frame rather than receiving events. Each check compares the live
    /// value with the last value shown.
    /// </summary>
    private void Update()
    {
        if (_charaData == null)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            return;
        }
        // A new count starts only when none is running. An HP change during a count is still
        // followed, because the running loop compares against live HP.
        if (_hpTweenRoutine == null && _currentHP != _charaData.currentHp)
        {
            _hpTweenRoutine = StartCoroutine(HPTween());
        }
        if (_currenBlock != _charaData.blockPrm.BlockValue)
        {
            UpdateBlock();
        }
        // Only the count is compared. A rebuild here passes true to ShowBUFFDEBUFF.
        if (_charaData.BuffDEBuffs.Count != _currentBuffCount)
        {
            ShowBUFFDEBUFF(true);
        }
    }

    /// <summary>
    /// Stopping the coroutine and clearing the handle lets Update start a new count after
    /// re-enable. A handle left set would block it.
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
    /// Steps the slider toward current HP once per wait. While it is more than 20 away it moves
    /// half the gap, otherwise it moves by 1. From 100 to 40 it goes 70, 55, then 15 single steps
    /// down to 40.
    /// </summary>
    public IEnumerator HPTween()
    {
        _uiHp.GetComponent<TextMeshProUGUI>().text = HpFormatting(_charaData.Hp, _charaData.currentHp);
        WaitForSeconds waitmin = new WaitForSeconds(.005f);
        var tween = false;
        // A slider hidden by ActionView(false) or an earlier fade is shown at full during the
        // count and faded out afterward.
        if (_uiHPSlider.GetComponent<CanvasGroup>().alpha < 1f)
        {
            tween = true;
        }
        if (tween)
        {
            _hpTweener.Kill();
            _blockTweener.Kill();
            _uiHPSlider.GetComponent<CanvasGroup>().alpha = 1f;
            _imageBlock.GetComponent<CanvasGroup>().alpha = 1f;
        }
        while ((int)_uiHPSlider.value != _charaData.currentHp)
        {
            if ((int)_uiHPSlider.value > _charaData.currentHp)
            {
                if ((int)_uiHPSlider.value - _charaData.currentHp > 20)
                {
                    // The half gap is rounded down by integer division, so a gap of 25 moves 12.
                    _uiHPSlider.value -= ((int)_uiHPSlider.value - _charaData.currentHp) / 2;
                }
                else { _uiHPSlider.value--; }
            }
            else
            {
                if (_charaData.currentHp - (int)_uiHPSlider.value > 20)
                {
                    _uiHPSlider.value += (_charaData.currentHp - (int)_uiHPSlider.value) / 2;
                }
                else { _uiHPSlider.value++; }
            }
            // WaitForSeconds resumes no sooner than the next frame, so each step takes at least
            // one frame.
            yield return waitmin;
        }

        if (tween)
        {
            // Fades both to 0 over 1.5 s. The tweeners are kept so ActionView or the next count
            // can kill them.
            _hpTweener = _uiHPSlider.GetComponent<CanvasGroup>().DOFade(0, 1.5f).SetEase(Ease.InQuart);
            _hpTweener.Play();
            _blockTweener = _imageBlock.GetComponent<CanvasGroup>().DOFade(0, 1.5f).SetEase(Ease.InQuart);
            _blockTweener.Play();
        }
        // This is written only when the count finishes; until then Update starts no other HPTween,
        // and the text is set again for an HP change made during the count.
        _uiHp.GetComponent<TextMeshProUGUI>().text = HpFormatting(_charaData.Hp, _charaData.currentHp);
        _currentHP = _charaData.currentHp;
        _hpTweenRoutine = null;
    }

    /// <summary>
    /// Uses the same stepping as HPTween but for MP, with no fade and no running guard. It only
    /// records _currentMP at the end.
    /// </summary>
    public IEnumerator MPTween()
    {
        _uiMp.GetComponent<TextMeshProUGUI>().text = MpFormatting(_charaData.currentMp);
        WaitForSeconds waitmin = new WaitForSeconds(.005f);
        while ((int)_uiMPSlider.value != _charaData.currentMp)
        {
            if ((int)_uiMPSlider.value > _charaData.currentMp)
            {
                if ((int)_uiMPSlider.value - _charaData.currentMp > 20)
                { _uiMPSlider.value -= ((int)_uiMPSlider.value - _charaData.currentMp) / 2; }
                else { _uiMPSlider.value--; }
            }
            else
            {
                if (_charaData.currentMp - (int)_uiMPSlider.value > 20)
                {
                    _uiMPSlider.value += (_charaData.currentMp - (int)_uiMPSlider.value) / 2;
                }
                else { _uiMPSlider.value++; }
            }
            yield return waitmin;
        }
        _currentMP = _charaData.currentMp;
    }

    public void TouchBuffDebuffIcon()
    {

    }

    /// <summary>
    /// Returns the live list, not a copy, and its contents change on every rebuild.
    /// </summary>
    public List<GameObject> GetBuffDebuffObjects()
    {
        return _buffDebuffIcons;
    }

    public List<GameObject> GetBehaviorObjects()
    {
        return _magicObjlist;
    }

    /// <summary>
    /// Counts the block text from the last value to the new one over 0.5 s. _currenBlock is updated
    /// at once so Update does not restart the counter each frame, and icon visibility waits until
    /// the count finishes.
    /// </summary>
    private void UpdateBlock()
    {
        var from = _currenBlock;
        var to = _charaData.blockPrm.BlockValue;
        _textBlock.GetComponent<TextMeshProUGUI>().DOCounter(from, to, 0.5f).SetEase(Ease.OutCirc).OnComplete(
        () =>
        {
            UpdateBlockIcon();
        });
        _currenBlock = _charaData.blockPrm.BlockValue;
    }

    Tweener tweenerA;
    Tweener tweenerB;
    /// <summary>
    /// Kills running tweens so a fast reselect restarts cleanly, then plays the select sound. It
    /// places the marker at x -20 in the light color, then slides it to x 5 while shifting to the
    /// base color over 0.2 s. flg sets only visibility; the sound and tweens run either way.
    /// </summary>
    public void SetTarget(bool flg = false)
    {
        if(tweenerA != null)
        {
            tweenerA.Kill();
        }
        if(tweenerB != null)
        {
            tweenerB.Kill();
        }
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT);
        _targetBoard.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnemyStatus_SelectedLight;
        _targetBoard.transform.localPosition = new Vector3(-20, -1);
        _targetBoard.SetActive(flg);
        tweenerA = _targetBoard.transform.DOLocalMoveX(5, 0.2f).SetEase(Ease.OutCubic);
        tweenerA.Play();
        tweenerB = _targetBoard.GetComponent<Image>().DOColor(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnemyStatus_SelectedBase, 0.2f).SetLoops(1);
        tweenerB.Play();
    }

}
