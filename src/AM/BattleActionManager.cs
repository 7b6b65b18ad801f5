/*
 * Runs one battle character's turn: picks the queued magic, resolves targets and any guard
 * reaction, moves the sprite, fires animator triggers and effects, and handles items and lantan
 * abilities as one-off actions aimed at the user. Control usually goes NextAction, then a
 * type-specific Do...Action, then ActionSEQ and ActionSEQ_main, while Landing and WaitAction also
 * re-enter ActionSEQ after a dodge or a delay. Steps share per-action state in fields, mainly
 * _currentMagic, _actionControllCount and the parallel effect_subs_* lists, so each entry point
 * resets these before use. Every character carries its own instance, and one instance writes to
 * the others through the BattleManager lists to clear their damage counts and block and dodge
 * flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MAGIC;
using CHAR;
using AUDIO;
using COMDATA;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DamageNumbersPro;
using GIMMICK;
using SYS;
using BU;
using ITEM;
using LANTAN;

namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {
        public bool FadeHalf_FLG = false;
        bool isShowingMessage = false;
        bool isShowingMessage_ability = false;
        /// <summary>
        /// Reset to 0 whenever the effect_subs_* lists are rebuilt, by ActionSEQ_main,
        /// DoGuardMagicAction, UseItem and UseLantanAbility, so it always starts over with a new
        /// effect set.
        /// </summary>
        int fxI = 0;

        [SerializeField] GameObject _weakEffect;
        [SerializeField] GameObject _registEffect;
        [SerializeField] GameObject _invalidEffect;
        [SerializeField] GameObject _enemyDeathEffect;
        [SerializeField] GameObject _assistEffect;
        [SerializeField] GameObject _breakFxPrefab;
        GameObject _breakFx;
        [SerializeField] GameObject _itemUseFxPrefab;
        GameObject _itemUseFx;
        [SerializeField] GameObject _abiUseFxPrefab;
        GameObject _abiUseFx;
        [SerializeField] GameObject _abiReadyFxPrefab;
        GameObject _abiReadyFx;
        [SerializeField] GameObject _gurdFxPrefab;
        GameObject _gurdFx;
        [SerializeField] GameObject _blockBreakFxPrefab;
        [SerializeField] GameObject _blockBreakFxPrefabE;
        [SerializeField] GameObject _blockFxPrefab;
        [SerializeField] GameObject _dodgeFxPrefab;
        [SerializeField] GameObject _fukidashiPrefab;
        GameObject _fukidashi;

        [SerializeField] public GameObject _dash_S_FxPrefab;
        [SerializeField] public GameObject _dash_S_FxPrefab_R;
        [SerializeField] public GameObject _dash_M_FxPrefab;
        [SerializeField] public GameObject _dash_M_FxPrefab_R;
        [SerializeField] public GameObject _dash_M2_FxPrefab;
        [SerializeField] public GameObject _dash_M2_FxPrefab_R;
        [SerializeField] public GameObject _dash_L_Fx_Prefab;
        [SerializeField] public GameObject _dash_L_Fx_Prefab_R;
        public GameObject _crack_S_FxPrefab = null;
        public GameObject _Crack_M_FxPrefab = null;


        [SerializeField] List<VolumeParm> _assistVolume;

        [SerializeField] GameObject EnemyUnionPrefab;
        [SerializeField] GameObject CriticalFX;
        [SerializeField] GameObject BossFx;
        GameObject BFx;
        [SerializeField] public GameObject StanbyReadFx;
        [SerializeField] GameObject _kandenPrefab;
        [SerializeField] GameObject _yakedoPrefab;
        [SerializeField] GameObject _poisonPrefab;
        [SerializeField] GameObject _touketsuPrefab;
        [SerializeField] GameObject _debuff_Lock_ForceActionPetroFx;

        [SerializeField] public GameObject EnemyStandbyReadyFx;
        AudioClip _actClip;
        AudioClip _actClipSub;

        [SerializeField] RuntimeAnimatorController _fukidasi_E;
        [SerializeField] RuntimeAnimatorController _fukidasi_M;
        [SerializeField] RuntimeAnimatorController _fukidasi_N;
        [SerializeField] GameObject _buttonIndicator;
        public DateTime StandByTime;
        int DamageCount;
        Magic _currentMagic;
        MagicSlotData _magicSlotData;
        int _fxSeq;
        EFXPOS _fxPos;
        /// <summary>
        /// Counts actions one-based, so the current step is read as
        /// ActionCoSEQ.ASEQ[_actionControllCount - 1]; a count of 1 reads ASEQ[0]. UseItem and
        /// UseLantanAbility set it to 0 because they take no ASEQ entry.
        /// </summary>
        int _actionControllCount;
        GameObject _mainEffect = null;
        /// <summary>
        /// Holds at most one live range effect per character, because ActionSEQ_main destroys the
        /// previous one before it creates another.
        /// </summary>
        GameObject _mainEffectRange = null;
        bool _onDamage;
        bool _blnCancelFlgEnd;
        Vector3 _nextTargetPOS;
        float _nextTargetWidth;
        float _nextTargetHight;
        bool _goDashFlg;
        bool _partyAttackFlg = false;
        ECHARATYPE _ePREVCHARATYPE;
        /// <summary>
        /// Index into BattleManager.BCHARENEMYs that CheckGimmickAction uses as the single target
        /// of a non-range special attack.
        /// </summary>
        int _prevSEQ;
        ECHARATYPE _eFXTARGETCHARATYPE;
        bool _targetChangeFlg;
        int _hitCounter;
        int _totalDmg;
        int _cosHit;
        bool _cutSceneFLG = false;
        bool _blnOnDamageCancelFlg = false;
        MagicMaster _magicMaster;
        SystemVariableMaster _systemVariableMaster;
        BattleActionManagerVariable _battleActionManagerVariable;
        GameManager _gameManager;
        BattleCameraManager _cameraManager;
        BuffDebuffMaster _buffDebuffMaster;
        UtilityManager _utilityManager;
        bool _guardMagicSuccessFlg;
        GameObject _guardMagicGameObject;
        Vector2 _pivotBK;
        Vector2 _actionStartPos;
        bool _criticalFlg;

        [SerializeField] public Material PlayerMaterial;
        [SerializeField] public Material EnemyMaterial;
        [SerializeField] public Material BossMaterial;



        /// <summary>
        /// Must run before any action: it caches the managers, stores the standby time, character
        /// data and options, and fetches the save data. UtilityManager is found by the GameObject
        /// name "GameManager", so that object must exist in the scene.
        /// </summary>
        public void Init(DateTime dateTime, GameManager game, CharaData charadata, OptionData optionData)
        {
            _gameManager = game;
            _magicMaster = _gameManager.magicMaster;
            _buffDebuffMaster = _gameManager.buffDebuffMaster;
            _cameraManager = SingletonMonoBehaviour<BattleCameraManager>.Ins;
            StandByTime = dateTime;
            charaData = charadata;
            _optionData = optionData;
            _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            _utilityManager = GameObject.Find("GameManager").GetComponent<UtilityManager>();
            _systemVariableMaster = _gameManager.systemVariableMaster;
            _battleActionManagerVariable = _systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable;
            // Only PLAYER and ENEMY get a trail; any other character type leaves the trail as it
            // was.
            switch (charaData.eCHARATYPE)
            {
                case ECHARATYPE.PLAYER:
                    SetTrail(ETRAIL.PLAYER);
                    break;
                case ECHARATYPE.ENEMY:
                    SetTrail(ETRAIL.ENEMY);
                    break;
            }
        }
        public void SetBCUI(GameObject bcui)
        {
            BCUIStatus = bcui;
        }

        /// <summary>
        /// Each frame does two things: it flashes the sprite while damage is shown, and it ends a
        /// wait on an assisting ally once that ally has finished.
        /// </summary>
        private void Update()
        {
            // Alpha is |sin(6t)|, so it swings between 0 and 1 about every 0.52 s (π/6). The tint
            // is taken from the parent SpriteRenderer.
            if (_onDamage)
            {
                if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
                {
                    if (!charaData.DeathFlg)
                    {

                        // アルファ値を計算。Sin関数を使用して滑らかな変化を得る
                        float alpha = Mathf.Abs(Mathf.Sin(Time.time * 6.0f));
                                                                              // 計算されたアルファ値を使ってSpriteRendererの色を変更。
                        GetComponentInParent<SpriteRenderer>().color = new Color(0.8f, 0.5f, 0.5f, alpha); // R, G, Bは固定値, Aはアルファ値で調整
                    }
                    else
                        _onDamage = false;
                }
                else
                {
                    // Unlike the player branch, a dead non-player keeps _onDamage set; the colour
                    // simply stops being updated.
                    if (!charaData.DeathFlg)
                    {

                        // アルファ値を計算。Sin関数を使用して滑らかな変化を得る
                        float alpha = Mathf.Abs(Mathf.Sin(Time.time * 6.0f));
                                                                              // 計算されたアルファ値を使ってSpriteRendererの色を変更。
                        GetComponentInParent<SpriteRenderer>().color = new Color(0.8f, 0.5f, 0.5f, alpha); // R, G, Bは固定値, Aはアルファ値で調整
                    }
                }

            }

            // _assistSeq indexes BCHARs. The check passes once that ally's _doAssistFlg goes
            // false. Then the wait state is cleared (-1 means no assist) before the camera is
            // rebuilt and the next action begins.
            if (_assistWaitFlg && SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_assistSeq].GetComponent<BattleActionManager>()._doAssistFlg == false)
            {
                _assistWaitFlg = false;
                _assistSeq = -1;
                _cameraManager.ReSetCamera();
                List<GameObject> cameraTargets = new List<GameObject>();
                cameraTargets.Add(this.gameObject);
                // The camera frames this character plus every enemy still alive; dead enemies are
                // left out so the zoom does not stretch to them.
                foreach (var C in SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs)
                {
                    if (false == C.GetComponent<BattleActionManager>().charaData.DeathFlg)
                    {
                        cameraTargets.Add(C);
                    }
                }
                _cameraManager.AddZoomCameraTarget(cameraTargets);
                // Moves on with false as the argument, once the assist has finished.
                Event_NextAction(false);
            }
        }

        /// <summary>
        /// Returns the sprite to battlePOS 0.2 s after the given delay, with a 0.2 s tween, so the
        /// whole trip takes about 0.4 s by default.
        /// </summary>
        public IEnumerator WaitEnemyBack(float wait = 0.2f)
        {
            yield return new WaitForSeconds(wait);
            rect.DOLocalMove(battlePOS, 0.2f);
        }
        /// <summary>
        /// Runs when a dodge lands. ActionFlg is cleared first, then the landing sound and an
        /// S-size enemy dash effect play, and the action starts again at once while the move back
        /// to battlePOS is delayed by WaitEnemyBack.
        /// </summary>
        public void Landing()
        {
            ActionFlg = false;

            StartCoroutine(Event_Dodge_Landing_SE());
            Event_DashFX(true, EDASHTYPE.S, ECHARATYPE.ENEMY);

            ActionSEQ();
            StartCoroutine(WaitEnemyBack());
        }
        /// <summary>
        /// Delays the start of the action sequence by the given number of seconds.
        /// </summary>
        public IEnumerator WaitAction(float wait)
        {
            yield return new WaitForSeconds(wait);
            ActionSEQ();
        }

        /// <summary>
        /// A player whose magic is not OUT first slides to targetPOS in 0.05 s, and the main
        /// sequence starts only when that tween completes. Enemies and OUT magic start at once.
        /// </summary>
        private void ActionSEQ()
        {
            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER && !_currentMagic.OUT)
                gameObject.transform.DOLocalMove(targetPOS, 0.05f).OnComplete(ActionSEQ_main);
            else
                ActionSEQ_main();
        }

        private void Event_AdjustPos()
        {
            gameObject.transform.DOLocalMove(battlePOS, 0.05f);
        }

        /// <summary>
        /// Starts the resolved action. It resets per-action counters, blocks it if a debuff allows,
        /// pays MP, fires the animation and loads the sub-effect data that later animation-driven
        /// steps read.
        /// </summary>
        private void ActionSEQ_main()
        {
            Debug.Log("------POS" + gameObject.transform.localPosition.x.ToString());
            DEATHFLG = false;
            _cosHit = 0;
            _exORMag = 1f;
            _criticalFlg = false;
            // Clears damage counts and block and dodge flags on every player and enemy, so nothing
            // left from a previous action changes this one's hits.
            SingletonMonoBehaviour<BattleManager>.Ins.BCHARs.ForEach(C =>
            {
                C.GetComponent<BattleActionManager>().DamageCount = 0;
                C.GetComponent<BattleActionManager>().charaData.blockPrm.BlockValueFlg = false;
                C.GetComponent<BattleActionManager>().charaData.dodgePrm.DodgeFlg = false;
            });
            SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs.ForEach(C =>
            {
                C.GetComponent<BattleActionManager>().DamageCount = 0;
                C.GetComponent<BattleActionManager>().charaData.blockPrm.BlockValueFlg = false;
                C.GetComponent<BattleActionManager>().charaData.dodgePrm.DodgeFlg = false;
            });


            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
            {
                cY = gameObject.GetComponent<RectTransform>().localPosition.y;
                gameObject.GetComponent<SpriteRenderer>().sortingOrder = _systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.PlayersortingOrder;
            }

            // An assist action skips both the debuff check and the MP cost.
            if (!_doAssistFlg)
            {
                bool LimitingFlg = false;
                var buffdebuff = new BUFFDEBUFF();
                charaData.BuffDEBuffs.ForEach(bf =>
                {
                    BeforeActionDebuffEffectCheck(bf, ref LimitingFlg, ref buffdebuff);
                });
                // When any buff or debuff sets LimitingFlg, the action is replaced by the debuff
                // effect coroutine and returns before MP is paid or any animation plays.
                if (LimitingFlg)
                {
                    StartCoroutine(BeforeActionDebuffEffect(buffdebuff));
                    Debug.Log("デバフによるアクション実行妨害: " + _currentMagic.ACT + ":" + charaData.ePOS.ToString());
                    return;
                }
                // MP is taken from the current ASEQ step's MpCost except in rush mode. There is no
                // floor here, so the value is subtracted as it is.
                if (!SingletonMonoBehaviour<BattleManager>.Ins.Is_RushMode())
                    charaData.currentMp -= ActionCoSEQ.ASEQ[_actionControllCount - 1].MpCost;
            }

            Debug.Log("アクション実行: " + _currentMagic.ACT + ":" + charaData.ePOS.ToString());
            // Marks the player's used magic slot as empty once the action has actually started.
            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
                ActionCoSEQ.ASEQ[_actionControllCount - 1].magicSlotData.EmptyFlg = true;
            // Clears old triggers first so that a trigger left pending cannot fire a second
            // animation after this ACT.
            ResetTriggers(GetComponent<Animator>());
            GetComponent<Animator>().SetTrigger(_currentMagic.ACT);
            Battle_Effect();

            fxI = 0;
            effect_subs_se.Clear();
            effect_subs_se_default.Clear();
            effect_subs_fx.Clear();
            effect_subs_pos.Clear();
            effect_subs_selftotargetwait.Clear();
            effect_subs_volume.Clear();
            // The six lists are filled in step from SUBFXs, so index i of every list describes the
            // same sub-effect; they must stay the same length.
            _currentMagic.SUBFXs.ForEach(obj =>
            {
                effect_subs_se.Add(obj.SE);
                effect_subs_se_default.Add(obj.SE_DEFAULT);
                effect_subs_fx.Add(obj.Effect);
                effect_subs_pos.Add(obj.EFXPOS);
                effect_subs_selftotargetwait.Add(obj.SELF_TO_TARGET_WAIT);
                effect_subs_volume.Add(obj.VOLUMEPARM);
            });

            // Destroys the previous range effect even when the new magic has no range effect, so a
            // non-range action never leaves one behind.
            if (_mainEffectRange != null)
                Destroy(_mainEffectRange);
            // Passing false to SetParent keeps the prefab's local transform relative to the
            // BattleManager, not its world position.
            if (_currentMagic.RANGE && _currentMagic.FX_Range != null)
            {
                _mainEffectRange = Instantiate(_currentMagic.FX_Range);
                _mainEffectRange.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);
            }

            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
            {
                if (_currentMagic.ID != EMAGICID.MG_MAGIC_SELF_HARM)
                    CheckGimmickAction();
                TalkStart();
                ActionFlg = true;
                // Message colouring is skipped for assists and for steps that carry no message
                // object.
                if (!_doAssistFlg && ActionCoSEQ.ASEQ[_actionControllCount - 1].ActionMessage != null)
                    ActionCoSEQ.ASEQ[_actionControllCount - 1].ActionMessage.GetComponent<MessageManager>().SetActionTextColor(_currentMagic.MSGWITEDURATION);
                // A self-harm step with an empty ACT has no animation to trigger, so the effect
                // runs straight away and the rest of the player setup is skipped.
                if (ActionCoSEQ.ASEQ[_actionControllCount - 1].SelfHarmFlg && _currentMagic.ACT == "")
                {
                    Event_Effect();
                    return;
                }
            }
            else
            {
                // For enemies, a gimmick step ends its gimmick display first, and then the enemy
                // chain coroutine runs the action.
                if (ActionCoSEQ.ASEQ[_actionControllCount - 1].GimmickFLG)
                    PlayGimmickEnd();
                StartCoroutine(CoEnemyChain());
            }
        }
        /// <summary>
        /// Adds special-attack progress to the gimmick counters: one for element, one for card
        /// count, the step's MpCost toward the MP cost total, and one for chain when the combo
        /// succeeded. Other magic kinds count nothing.
        /// </summary>
        private void CheckGimmickAction()
        {
            if (_currentMagic.MAIN_MAGICKIND == EMAGICKIND.SPECIAL_ATTACK)
            {
                // Range attacks count on every living enemy; each one gets the same four updates.
                if (_currentMagic.RANGE)
                    foreach (GameObject C in SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs)
                    {
                        if (GetBattleActionManager(C).charaData.DeathFlg != true)
                        {
                            SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.ELEMENT, 1, GetBattleActionManager(C).charaData, _currentMagic.ELEMENT);
                            SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.CARD_NUM, 1, GetBattleActionManager(C).charaData, EELEMENT.NONE);
                            SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.MAX_MP_COST, ActionCoSEQ.ASEQ[_actionControllCount - 1].MpCost, GetBattleActionManager(C).charaData, EELEMENT.NONE);
                            if (ActionCoSEQ.ASEQ[_actionControllCount - 1].ComboSuccessFlag)
                                SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.MAGIC_CHAIN, 1, GetBattleActionManager(C).charaData, EELEMENT.NONE);
                        }
                    }
                else
                {
                    // Single-target attacks count only on the enemy at _prevSEQ, and no death
                    // check is made here.
                    CharaData C = GetBattleActionManager(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_prevSEQ]).charaData;
                    SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.ELEMENT, 1, C, _currentMagic.ELEMENT);
                    SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.CARD_NUM, 1, C, EELEMENT.NONE);
                    SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.MAX_MP_COST, ActionCoSEQ.ASEQ[_actionControllCount - 1].MpCost, C, EELEMENT.NONE);
                    if (ActionCoSEQ.ASEQ[_actionControllCount - 1].ComboSuccessFlag)
                        SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.MAGIC_CHAIN, 1, C, EELEMENT.NONE);
                }
            }
        }

        /// <summary>
        /// Starts a fade to transparent over the given duration, then after the wait sets the
        /// sprite's colour back to opaque white.
        /// </summary>
        public IEnumerator CoWaitFade(GameObject C, float value = 1f, float duration = 0.1f, float wait = 0.0f)
        {
            C.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0.0f), duration);
            yield return new WaitForSeconds(wait);
            C.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }

        /// <summary>
        /// Loads the magic for the current step, resolves targets and guard magic, and hands off to
        /// the player or enemy action routine.
        /// </summary>
        void NextAction()
        {
            Debug.Log("------nextactionPOS" + gameObject.transform.localPosition.x.ToString());
            // Because the index is _actionControllCount - 1, the caller must have advanced the
            // count to at least 1 before this runs.
            _currentMagic = ActionCoSEQ.ASEQ[_actionControllCount - 1].magic;
            var MagicName = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, _currentMagic.ID.ToString());

            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
            {
                // Matches the step's UID against the current lacryma's magic list; if no entry
                // matches, Find gives null for _magicSlotData.
                _magicSlotData = charaData.PlayerData.currentLacryma.MagicList.Find(ml => ml.UID == ActionCoSEQ.ASEQ[_actionControllCount - 1].UID);
                Debug.Log("キャラID：" + charaData.PlayerData.eCHARAID.ToString() + "実行アクション　: " + MagicName + "PTSEQ :" + charaData.SEQ);
            }
            else
                Debug.Log("キャラID：" + charaData.enemyData.eENEMYID.ToString() + "実行アクション　: " + MagicName);

            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
                TargetCheckPlayer();
            else
                TargetCheckEnemy();
            // The guard check runs after targeting, so it sees the targets chosen for this action.
            // On success the guarding character starts its guard animation before this character
            // acts.
            CheckGuardMagic();
            if (_guardMagicSuccessFlg)
                _guardMagicGameObject.GetComponent<BattleActionManager>().DoGuardMagicAction();
            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
                DoPlayerAction();
            if (charaData.eCHARATYPE == ECHARATYPE.ENEMY)
                DoEnemyAction();
        }
        /// <summary>
        /// Plays the reaction of the guarding character. The equipped guard magic is looked up in
        /// MagicMaster, and its GUARDPARM.GUARDID points to a second magic whose sub-effects and
        /// ACT trigger are used.
        /// </summary>
        public void DoGuardMagicAction()
        {
            // EMAGICID.NONE means no guard magic is equipped, so nothing moves or plays.
            if (charaData.GuardMagic.ID == EMAGICID.NONE)
                return;
            gameObject.transform.localPosition = charaData.Pos;
            var action = _magicMaster.MAGICs.Find(mg => mg.ID == charaData.GuardMagic.ID);
            // This is a two-step lookup: the equipped magic gives GUARDID, and that ID selects the
            // magic that is actually played.
            var guard = _magicMaster.MAGICs.Find(mg => mg.ID == action.GUARDPARM.GUARDID);
            fxI = 0;
            effect_subs_se.Clear();
            effect_subs_se_default.Clear();
            effect_subs_fx.Clear();
            effect_subs_pos.Clear();
            effect_subs_selftotargetwait.Clear();
            effect_subs_volume.Clear();
            guard.SUBFXs.ForEach(obj =>
            {
                effect_subs_se.Add(obj.SE);
                effect_subs_se_default.Add(obj.SE_DEFAULT);
                effect_subs_fx.Add(obj.Effect);
                effect_subs_pos.Add(obj.EFXPOS);
                effect_subs_selftotargetwait.Add(obj.SELF_TO_TARGET_WAIT);
                effect_subs_volume.Add(obj.VOLUMEPARM);
            });
            ResetTriggers(GetComponent<Animator>());
            GetComponent<Animator>().SetTrigger(guard.ACT);
            Debug.Log("キャラID：" + charaData.PlayerData.eCHARAID.ToString() + "実行アクション　: " + guard.ACT);
        }
        /// <summary>
        /// Runs a lantan ability as a single action aimed at this character. The same per-action
        /// state that ActionSEQ_main resets is cleared here, and the live-order list is updated
        /// before the effect starts.
        /// </summary>
        public void UseLantanAbility(LantanAbility lantanAbility)
        {
            BackFlg = false;
            _cosHit = 0;
            _hitCounter = 0;
            _totalDmg = 0;

            SingletonMonoBehaviour<BattleManager>.Ins.UPDLiveSEQ();
            fxI = 0;
            // Zero marks that no ASEQ step backs this action, so any code reading
            // ASEQ[_actionControllCount - 1] must not run on this path.
            _actionControllCount = 0;
            _goDashFlg = false;
            _partyAttackFlg = false;
            _targetChangeFlg = false;
            gameObject.transform.localPosition = charaData.Pos;
            DEATHFLG = false;
            _cosHit = 0;
            _exORMag = 1f;
            SingletonMonoBehaviour<BattleManager>.Ins.BCHARs.ForEach(C => { C.GetComponent<BattleActionManager>().DamageCount = 0; });
            SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs.ForEach(C => { C.GetComponent<BattleActionManager>().DamageCount = 0; });

            _currentMagic = lantanAbility.AbilityMagic;
            _currentMagic.SUB_KIND_SELF_FX = new FxInfo();
            // The effect target is set to this character's own type and SEQ, so the ability lands
            // on the user.
            _eFXTARGETCHARATYPE = charaData.eCHARATYPE;
            _fxSeq = charaData.SEQ;
            _fxPos = _currentMagic.EFXPOS;
            // Players show the effect at once; enemies start it after the magic's ENEMYEFFECTWAIT
            // delay.
            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
                Event_Effect();
            else
                StartCoroutine(Event_Effect_Enemy(_currentMagic.ENEMYEFFECTWAIT, true));
        }
        /// <summary>
        /// Builds a temporary Magic from the item and runs it on the user like any other effect.
        /// The amount comes from the item's value, and for healing it also depends on current
        /// stats.
        /// </summary>
        public void UseItem(ITEM.Item item)
        {
            BackFlg = false;
            _cosHit = 0;
            _hitCounter = 0;
            _totalDmg = 0;

            SingletonMonoBehaviour<BattleManager>.Ins.UPDLiveSEQ();
            fxI = 0;
            _actionControllCount = 0;
            _goDashFlg = false;
            _partyAttackFlg = false;
            _targetChangeFlg = false;
            gameObject.transform.localPosition = charaData.Pos;
            DEATHFLG = false;
            _cosHit = 0;
            _exORMag = 1f;
            SingletonMonoBehaviour<BattleManager>.Ins.BCHARs.ForEach(C => { C.GetComponent<BattleActionManager>().DamageCount = 0; });
            SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs.ForEach(C => { C.GetComponent<BattleActionManager>().DamageCount = 0; });

            _currentMagic = new Magic();
            _currentMagic.ID = EMAGICID.MG_Item00;
            _currentMagic.STATUSCOMMITs = new List<STATUSCOMMIT>();
            float value = 0;
            // HEAL_MP passes current MP with a fixed 20. HEAL and RESURRECTION pass current HP
            // with max Hp. Every other kind uses ITEMVALUE.VALUE as it is.
            switch (item.ITEMMAGIC.MAIN_KIND)
            {
                case EMAGICKIND.HEAL_MP:
                    value = GetValue(item.ITEMVALUE, charaData.currentMp, 20);
                    break;
                case EMAGICKIND.HEAL:
                case EMAGICKIND.RESURRECTION:
                    value = GetValue(item.ITEMVALUE, charaData.currentHp, charaData.Hp);
                    break;
                default:
                    value = item.ITEMVALUE.VALUE;
                    break;
            }
            // MAGLISTs keeps the value cast to int, which drops the fraction, while MAG keeps the
            // float. A value of 35.7 gives 35 in MAGLISTs and 35.7 in MAG.
            _currentMagic.MAGLISTs = new List<int>();
            _currentMagic.MAGLISTs.Add((int)value);
            _currentMagic.MAIN_MAGICKIND = item.ITEMMAGIC.MAIN_KIND;
            _currentMagic.MAGICKINDs = item.ITEMMAGIC.eMAGICKINDs;
            _currentMagic.MAG = value;
            _currentMagic.TYPE = item.ITEMMAGIC.eMAGICTYPE;
            _currentMagic.EFXPOS = EFXPOS.SELF;
            _currentMagic.FX = item.ITEMMAGIC.FX;
            _currentMagic.VOLUMEPARM = item.ITEMMAGIC.VOLUMEPARM;
            _currentMagic.SUB_KIND_SELF_FX = new FxInfo();
            _eFXTARGETCHARATYPE = charaData.eCHARATYPE;
            _fxSeq = charaData.SEQ;
            _fxPos = _currentMagic.EFXPOS;
            // As with abilities, a player item takes effect at once and an enemy item waits for
            // ENEMYEFFECTWAIT.
            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
                Event_Effect();
            else
                StartCoroutine(Event_Effect_Enemy(_currentMagic.ENEMYEFFECTWAIT, true));
        }
        [SerializeField] GameObject _ActionFX;
        [SerializeField] GameObject _EnemyGimmikFX_A;
        [SerializeField] GameObject _EnemyGimmikFX_B;
        [SerializeField] GameObject _EnemyGimmikFX_C;
        [SerializeField] GameObject _summonObjPrefab;
        GameObject _gimmikFX;
        GameObject _erzaFZ;
    }
}
