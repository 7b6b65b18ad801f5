/*
 * Displays the dungeon's lantern counter and runs the lantern ability button. Awake caches the
 * save data and the system master, so it must run before Init or Update. Init copies the saved
 * counter and, only if the unlock id is in the cleared record, shows the ability that matches the
 * saved ability id and wires its description and its hold-to-use button. Update polls the saved
 * counter every frame and animates the text when it differs from the shown value. AbilityUse
 * checks the conditions, plays the effect and starts the battle coroutine. Outside a boss battle
 * it deducts the cost; inside one, which StartBossLantan and EndBossLantan bracket, it uses up the
 * boss lantern visuals instead.
 */
using DG.Tweening;
using CALBETEC.UI;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
namespace LANTAN
{
    public class BDUILantanManager : SingletonMonoBehaviour<BDUILantanManager>
    {
        [SerializeField] GameObject _canvasLantern;
        [SerializeField] GameObject _imageLantern;
        [SerializeField] GameObject _textLantern;
        [SerializeField] GameObject _fxLight;
        [SerializeField] GameObject _lanternAbilityPanel;
        [SerializeField] GameObject _imageLanternAbilityIcon;
        [SerializeField] GameObject _textCost;
        public GameObject Button_Indicator;

        [SerializeField] private GameObject _fxLantanIncreasePrefab;
        [SerializeField] private GameObject _fxLantanDecreasePrefab;
        [SerializeField] private GameObject _fxBossEffectPrefab;
        /// <summary>
        /// Holds the instance that PlayFx returns in StartBossLantan. AbilityUse and EndBossLantan
        /// destroy it and set it back to null, so each of them can run after the other.
        /// </summary>
        private GameObject _fxBossEffect;

        [SerializeField] private UnityEngine.UI.Image _progressImage;
        [SerializeField] ButtonIndicatorHoldController _buttonLanternAbility_C;
        private GameObject _screenBDUI;

        /// <summary>
        /// Holds the last value written to the counter text. UpdateLanternText uses it as the start
        /// of the tween and to pick the increase or decrease effect.
        /// </summary>
        private int _currentLantern = 0;
        /// <summary>
        /// While true, the cost check and the cost deduction are skipped, and using the ability
        /// switches off the lantern visuals instead.
        /// </summary>
        private bool BossBattleFlg = false;

        SaveData _saveData;
        SYS.SystemVariableMaster _systemVariableMaster;
        bool LnatanAbilityDescriptionFlg;
        void Awake()
        {
            _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
            _lanternAbilityPanel.SetActive(false);
            _textLantern.GetComponent<TextMeshProUGUI>().text = "0";
        }
        public void Init()
        {
            // Copying the saved value first makes UpdateLanternText see no change. No effect
            // plays, and the text is set straight to the saved count.
            _currentLantern = _saveData.currentDungeon.CurrentLantan;
            UpdateLanternText();
            // FindIndex returns -1 when the unlock id is not in the cleared list. In that case
            // both the panel and the hold button are hidden.
            if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(at => at == _systemVariableMaster.ScreenBDUI.bDUILantanVariable.OpenLantanAbility) == -1)
            {
                _lanternAbilityPanel.SetActive(false);
                _buttonLanternAbility_C.gameObject.SetActive(false);
            }
            else
            {
                LantanAbility lantanAbility = SingletonMonoBehaviour<GameManager>.Ins.lantanAbilityMaster.lantanAbilities.Find(la => la.ID == _saveData.ELANTANABILITYID);
                // When no master entry has the saved id, only the panel is hidden. The hold
                // button's active state is left unchanged.
                if (lantanAbility == null)
                {
                    _lanternAbilityPanel.SetActive(false);
                }
                else
                {
                    _lanternAbilityPanel.SetActive(true);
                    _lanternAbilityPanel.GetComponent<Image>().sprite = lantanAbility.ICON;
                    _textCost.GetComponent<TextMeshProUGUI>().text = lantanAbility.COST.ToString();
                    // RemoveAll…AddListener replaces any earlier handler, so running Init again
                    // binds the current ability and does not stack calls.
                    _lanternAbilityPanel.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => LnatanAbilityDescription(lantanAbility));
                    _buttonLanternAbility_C.gameObject.GetComponent<Button>().RemoveAllAndAddListener(() => AbilityUse(lantanAbility));
                    _buttonLanternAbility_C.elapsed.Subscribe(x =>
                    {
                        // The fill follows the hold progress as elapsed divided by holdTime. For
                        // example, holdTime 1.5 and elapsed 0.75 give a fill of 0.5.
                        _progressImage.GetComponent<Image>().fillAmount = x / _buttonLanternAbility_C.holdTime;
                    });
                }
            }
        }

        public void LantanAbilityEnable(bool enableFlg)
        {
            // Only tints the icon. Whether the ability can actually be used is decided in
            // LantanAbilityUseCheck.
            _imageLanternAbilityIcon.GetComponent<Image>().color = enableFlg ? _systemVariableMaster.SystemColor.SystemColorEnable : _systemVariableMaster.SystemColor.SystemColorDisable;
        }

        // Updateはフレーム毎に呼ばれます
        void Update()
        {
            // currentDungeon is null outside a dungeon. Polling stops there, because
            // UpdateLanternText would dereference it.
            if (_saveData.currentDungeon == null) return;
            // This per-frame comparison is the only thing that picks up counter changes made
            // elsewhere, including the deduction in AbilityUse.
            if (_currentLantern != _saveData.currentDungeon.CurrentLantan)
            {
                UpdateLanternText();
            }
        }
        /// <summary>
        /// メナ数値更新
        /// </summary>
        private void UpdateLanternText()
        {
            //エフェクト再生
            if (_saveData.currentDungeon.CurrentLantan < _currentLantern)
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(_fxLantanDecreasePrefab, _imageLantern.transform);
            }
            else if (_saveData.currentDungeon.CurrentLantan > _currentLantern)
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(_fxLantanIncreasePrefab, _imageLantern.transform);
            }

            // Counts the displayed integer from the old value to the new one over 0.3 seconds. For
            // example, 5 to 2 counts down while the decrease effect plays.
            _textLantern.GetComponent<TextMeshProUGUI>().DOCounter(_currentLantern, _saveData.currentDungeon.CurrentLantan, 0.3f);
            _currentLantern = _saveData.currentDungeon.CurrentLantan;
        }

        /// <summary>
        /// ランタンアビリティボタン長押しイベント内部処理
        /// </summary>
        private void LnatanAbilityDescription(LantanAbility lantanAbility)
        {
            // Points at the icon, plays the select sound, and opens a description board at the
            // bottom left of the BDUI screen. The board shows the ability name and its effect
            // text, with the description and episode left empty.
            SingletonMonoBehaviour<UtilityManager>.Ins.SetPointer(_imageLanternAbilityIcon);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.SELECT);

            _screenBDUI = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();

            var temp = new DBOARD.DescriptionBoardViewData();
            temp.Type = COMDATA.EBOARD.MAGIC;
            temp.Name = lantanAbility.NAME;
            temp.Desc = "";
            temp.Effect = lantanAbility.DESCRIPTION;
            temp.EffectColor = _systemVariableMaster.SystemColor.SystemColorTextDefult;
            temp.Episode = "";
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(temp, _screenBDUI, _systemVariableMaster.Utility.BOARD_BOTTOMLEFT);
        }
        /// <summary>
        /// ランタンアビリティボタン長押しイベント終了処理
        /// </summary>
        private void DelDescription()
        {
            // AbilityUse calls this to close the pointer and the board before the ability takes
            // effect.
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
        }
        /// <summary>
        /// ランタンアビリティ使用判定
        /// </summary>
        /// <returns></returns>
        private bool LantanAbilityUseCheck()
        {
            // The checks run in order and stop at the first failure. Only the once-per-battle
            // check and the cost check show a warning popup; the earlier failures return silently.
            if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(at => at == _systemVariableMaster.ScreenBDUI.bDUILantanVariable.OpenLantanAbility) == -1)
            {
                return false;
            }
            //親コンポーネントにBATTLEが一つでもあったら使用可能
            if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(ct => ct == COMDATA.ESCREEN.BATTLE) == -1)
            { //バトル画面に居なかったら抜け出す
                return false;
            }
            LantanAbility lantanAbility = SingletonMonoBehaviour<GameManager>.Ins.lantanAbilityMaster.lantanAbilities.Find(la => la.ID == _saveData.ELANTANABILITYID);
            if (lantanAbility == null)
            {
                return false;
            }
            // When the dungeon's once-per-battle flag is set, the player is warned and the use is
            // refused.
            if (_saveData.currentDungeon.BattleLantanUseFlg)
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ONE_TIME_ONLY), COMDATA.ETEXTTYPE.WARNING, 2);
                return false;
            }
            if (!BossBattleFlg)
            {
                // The cost is checked only outside a boss battle. For example, CurrentLantan 3
                // against COST 5 is refused with the cost-shortage message.
                if (_saveData.currentDungeon.CurrentLantan < lantanAbility.COST)
                {
                    SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_LANTAN_COST_SHORTAGE), COMDATA.ETEXTTYPE.WARNING, 2);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ランタンアビリティ使用実処理
        /// </summary>
        private void AbilityUse(LantanAbility lantanAbility)
        {
            // Order of steps: general checks, then a target check for the ability's magic, then
            // close the description, then grey the icon, play the effect and start the battle
            // coroutine, then pay for the use.
            if (!LantanAbilityUseCheck()) return;
            string ErrorMsg = "";
            if (!UserCheckRang(lantanAbility.AbilityMagic, ref ErrorMsg))
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(ErrorMsg, COMDATA.ETEXTTYPE.WARNING, 2);
                return;
            }

            DelDescription();

            //有効化作業ランタン消費
            _imageLanternAbilityIcon.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemColorDisable;
            // The effect is made a child of this object at its local origin. Its root must carry a
            // ParticleSystem for the Play call below to work.
            var fx_prefab = Instantiate(lantanAbility.FX);
            fx_prefab.transform.SetParent(this.gameObject.transform);
            fx_prefab.transform.localPosition = new Vector3(0, 0, 0);
            fx_prefab.GetComponent<ParticleSystem>().Play();
            // Unity runs the battle-side coroutine on this MonoBehaviour, so it stops if this
            // object is disabled or destroyed.
            StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.UseLantanAbility(lantanAbility));
            
            
            // In a boss battle no lantern count is spent. Instead the boss effect is removed and
            // the lantern is greyed and unlit until EndBossLantan restores it.
            if (BossBattleFlg)
            {
                if (_fxBossEffect != null)
                {
                    Destroy(_fxBossEffect);
                    _fxBossEffect = null;
                }
                _imageLantern.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemLantanDisable;
                _fxLight.SetActive(false);
            }
            else
            {
                if (!_systemVariableMaster.DBGPrm.DBGLantanAbility)
                {
                    // The debug flag skips this deduction. Otherwise Update notices the lower
                    // value on the next frame and animates the counter down.
                    _saveData.currentDungeon.CurrentLantan -= lantanAbility.COST;
                }
            }
        }

        /// <summary>
        /// Only HEAL magic is checked; every other kind passes. A character is a valid heal target
        /// when it is alive and below full HP, and the check fails only when no character is valid.
        /// </summary>
        private bool UserCheckRang(MAGIC.Magic magic, ref string ErrorMsg)
        {
            List<bool> check = new List<bool>();
            if (magic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.HEAL)
            {
                _saveData.charaDatas.ForEach(cd =>
                {
                    var cdCheck = true;
                    if (cd.DeathFlg)
                    {
                        Debug.Log("死んでるから使用できない（）");
                        cdCheck = false;
                    }
                    if (cd.Hp == cd.currentHp)
                    {
                        Debug.Log("HP全快アイテム使用不可");
                        cdCheck = false;
                    }
                    check.Add(cdCheck);
                });
                // For example, with two characters where one is dead and the other is at full HP,
                // both entries are false and errcheck stays true. An empty character list also
                // leaves it true, so the check fails.
                var errcheck = true;

                check.ForEach(ck =>
                {
                    if (ck)
                    {
                        errcheck = false;
                    }
                });
                if (errcheck)
                {
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_NO_EFFECT_TARGET);
                    return false;
                }

            }

            return true;
        }
        /// <summary>
        /// ボスバトル開始指示
        /// </summary>
        public void StartBossLantan()
        {
            BossBattleFlg = true;
            // The texts are hidden by setting alpha to 0, not by deactivating them, so
            // EndBossLantan only has to set alpha back to 1.
            _textLantern.GetComponent<TextMeshProUGUI>().alpha = 0;
            _textCost.GetComponent<TextMeshProUGUI>().alpha = 0;
            _fxBossEffect = SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(_fxBossEffectPrefab, _imageLantern.transform);
        }
        /// <summary>
        /// ボスバトル終了指示
        /// </summary>
        public void EndBossLantan()
        {
            // Undoes everything StartBossLantan and a boss-time AbilityUse changed, and also
            // reactivates the lantern canvas.
            BossBattleFlg = false;
            _imageLantern.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemLantanDefult;
            _fxLight.SetActive(true);
            _textLantern.GetComponent<TextMeshProUGUI>().alpha = 1;
            _textCost.GetComponent<TextMeshProUGUI>().alpha = 1;
            if (_fxBossEffect != null)
            {
                Destroy(_fxBossEffect);
                _fxBossEffect = null;
            }
            _canvasLantern.SetActive(true);
        }

        public GameObject AbilityDiscriptionPanel()
        {
            // Returns the ability panel object so that other code can refer to it.
            return _lanternAbilityPanel;
        }

    }
}
