/*
 * Helpers on the singleton utility component. They total a character's magic power bonus from the
 * deck-bonus and ability master data, collect its combo abilities, and filter quests against
 * save-data conditions. They also compute capped heal amounts, spawn effects, and look up
 * localized strings by table and entry name. Three UI pointers (dungeon, main and sub) are each
 * created lazily on their first Set call and remembered with their last target and running tween.
 * A Set call animates only when the target changes, and the matching Away call destroys the
 * pointer and clears that target. UtilityInit tears down the description board and every pointer
 * at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SYS;
using CHAR;
using MAGIC;
using CUT;
using AUDIO;
using UniRx;
using DECK;
using COMDATA;
using System;
using DG.Tweening;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization;
using ABILITY;

public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{
    //魔法のチャーム効果を計算する
    public int CalcDeckBonusPower(CharaData charaData, Magic magicdata)
    {
        // Enemies always get 0. For players, each deck-bonus row of the character's master entry
        // is checked on its own, so rows whose thresholds are met stack.
        int Value = 0;
        //対象はプレイヤーのみ、なので無視
        if (charaData.eCHARATYPE == ECHARATYPE.ENEMY) return Value;

        //魔法カテゴリ
        var charaDeckBonusElement = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find((c) => c.ID == charaData.PlayerData.eCHARAID).DECKBONUSs;
        foreach (var countTable in charaDeckBonusElement)
        {
            //チャームセット数チェック
            if (countTable.CardCount > charaData.PlayerData.currentLacryma.MagicList.Count) continue;
            //ボーナスチャームの抽出
            var dbvalue = SingletonMonoBehaviour<GameManager>.Ins.deckBonusMaster.DBs.Find((de) => de.ID == countTable.eDECKBONUSID);
            // Only POWER bonuses whose element equals the magic's element add value, and
            // SPCIAL-type magics never gain from them. For example, two fire rows worth 5 and 10
            // that both meet their counts give a fire attack magic 15.
            if (dbvalue.TYPE == EDECKBONUSTYPE.POWER && magicdata.ELEMENT == dbvalue.EELEMENT && magicdata.TYPE != MAGIC.EMAGICTYPE.SPCIAL)
            {
                Value += (int)dbvalue.VALUE;
            }
        }
        return Value;
    }

    public int CalcAbilityPower(CharaData charaData, Magic magicdata)
    {
        // Sums the VALUE of every ability id on the current set that matches the magic. Ids absent
        // from the ability master are skipped, and an id listed twice is counted twice.
        int Value = 0;
        foreach (var abi in charaData.PlayerData.currentLacryma.AbilityIds)
        {
            var _ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find((abm) => abm.ID == abi);
            if (_ability == null)
            {
                continue;
            }
            switch (_ability.eVALUTYPE)
            {
                // MAGIC_ENHANCE only boosts the single magic whose ID equals the ability's
                // ENHANCE_MAGICID.
                case EABILITYTYPE.MAGIC_ENHANCE:
                    if (magicdata.ID == _ability.ENHANCE_MAGICID)
                    {
                        // The repeated Find returns the same entry as _ability, so this adds
                        // _ability.VALUE.
                        Value += SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find((abm) => abm.ID == abi).VALUE;
                    }
                    break;

                case EABILITYTYPE.ATTACK_NO_ELEMENT:
                    // This boosts only attack magics that have no element and no main kind. Every
                    // other ability type adds nothing.
                    if (magicdata.ELEMENT == COMDATA.EELEMENT.NONE && magicdata.MAIN_MAGICKIND == EMAGICKIND.NONE && magicdata.TYPE == EMAGICTYPE.ATTACK)
                    {
                        Value += SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find((abm) => abm.ID == abi).VALUE;
                    }
                    break;

                default:
                    break;
            }
        }
        return Value;
    }

    public List<Ability> GetComboAbility(CharaData charaData)
    {
        // Collects the COMBO_PLUS and COMBO_MULTI abilities on the current set, in AbilityIds
        // order.
        var ComboAbilitys = new List<Ability>();
        charaData.PlayerData.currentLacryma.AbilityIds.ForEach((a) =>
        {
            if (SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Count((ab) => ab.ID == a &&
                (ab.eVALUTYPE == EABILITYTYPE.COMBO_PLUS || ab.eVALUTYPE == EABILITYTYPE.COMBO_MULTI)) > 0)
            {
                var comboAbility = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find((ab) => ab.ID == a);
                // Combo abilities with fewer than two CONBOs entries are logged and left out. The
                // return exits only this lambda call, so ForEach goes on with the next id.
                if (comboAbility.CONBOs.Count < 2) { Debug.Log("コンビネーションアイビリティ魔法設定不備!"); return; }
                ComboAbilitys.Add(comboAbility);
            }
        });
        return ComboAbilitys;
    }
    //アニメートリガをリセットする
    public void ResetTriggers(Animator self)
    {
        // Clears every trigger parameter, so a trigger set earlier but not yet consumed cannot
        // fire on a later transition. Bool, int and float parameters keep their values.
        foreach (AnimatorControllerParameter parameter in self.parameters)
        {
            if (parameter.type == AnimatorControllerParameterType.Trigger)
            {
                self.ResetTrigger(parameter.name);
            }
        }
    }

    public Color MakeAbilityEffectColor(Ability ability)
    {
        // Uses the colour configured for the ability's type, or the default text colour when no
        // entry exists. The Count check keeps Find's null result from being dereferenced.
        return _systemVariableMaster.SystemColor.SystemAbilityTypeColors.Count((type) => type.eABILITYTYPE == ability.eVALUTYPE) != 0 ? _systemVariableMaster.SystemColor.SystemAbilityTypeColors.Find((type) => type.eABILITYTYPE == ability.eVALUTYPE).COLOR : _systemVariableMaster.SystemColor.SystemColorTextDefult;
    }

    public string MakeAmuletDescription(AMULET.Amulet amulet) { return ""; }

    public Color MakeAmuletEffectColor(AMULET.Amulet amulet) { return _systemVariableMaster.SystemColor.SystemColorTextDefult; }

    public void AwayDungeonPointer()
    {
        // Clearing the previous target makes the next SetDungeonPointer treat any target as new
        // and animate to it.
        Debug.Log("Util AwayPointer");
        _prevDungeonPointerTarget = null;
        Destroy(_dungeonPointer);
        _dungeonPointer = null;
    }

    public void EnableDungeonPointer(bool Flg)
    {
        // This flag only gates SetDungeonPointer. Turning it off neither hides nor destroys a
        // pointer that already exists.
        EnableDungeonPointerFlg = Flg;
    }

    public void SetDungeonPointer(GameObject target, float adjustx = 0, float adjusty = 0, bool selectSE = false, bool selectVibe = false)
    {
        if (!EnableDungeonPointerFlg) { return; }

        //ポインタがない場合には生成
        if (_dungeonPointer == null)
        {
            // On creation the pointer appears at the target's world position under the sub canvas
            // at unit scale, with its particle system started.
            _dungeonPointer = Instantiate(_dungeonPointerPrefab);
            _dungeonPointer.GetComponent<ParticleSystem>().Play();
            _dungeonPointer.transform.SetParent(_canvasSub.transform);
            _dungeonPointer.transform.localScale = new Vector3(1f, 1f);
            _dungeonPointer.transform.position = target.transform.position;
        }

        // Repeated calls with the same target do nothing, so the select sound and the move only
        // happen when the target changes.
        if (_prevDungeonPointerTarget != target)
        {
            if (selectSE) { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT, selectVibe); }

            // The previous move is killed before the new one starts, so two tweens never drive the
            // position at once.
            if (_dungeonPointerTween != null)
            {
                _dungeonPointerTween.Kill();
            }

            // The target's world x and y plus the offsets, with z at 0, become the destination of
            // a local-position tween. The duration and easing come from the system variable
            // master.
            Vector3 movePos = new Vector3(target.transform.position.x + adjustx, target.transform.position.y + adjusty);
            var time = _systemVariableMaster.Utility.PointerMoveWait;
            var ease = _systemVariableMaster.Utility.PointerMoveEase;
            _dungeonPointerTween = _dungeonPointer.transform.DOLocalMove(movePos, time).SetEase(ease);
            _dungeonPointerTween.Play();

            _prevDungeonPointerTarget = target;
        }
    }

    public void SetPointerMain(GameObject target, float adjustx = 20, float adjusty = 20, bool fromSelf = false, bool selectSE = false, bool selectVibe = false, bool selfparent = false, float scale = 1.0f)
    {
        // Works like SetPointer but on the main canvas. The scale argument only takes effect when
        // the pointer is first created.
        Debug.Log("Util SetPointerMain");
        //ポインタがない場合には生成
        if (_pointerMain == null)
        {
            _pointerMain = Instantiate(_pointerPrefabMain);
            _pointerMain.transform.SetParent(_canvasMain.transform);
            _pointerMain.transform.localScale = new Vector3(scale, scale);
            if (fromSelf)
            {
                _pointerMain.transform.position = target.transform.position;
            }
            else
            {
                // Without fromSelf, a new pointer spawns at the fixed world point (1500, 900), so
                // its first move is a tween from there to the target.
                _pointerMain.transform.position = new Vector3(1500f, 900f);
            }

        }

        // The selfparent reparenting runs on every call, even when the target is unchanged, and
        // snaps the pointer to the target's origin.
        if(selfparent)
        {
            _pointerMain.transform.SetParent(target.transform);
            _pointerMain.transform.localPosition = Vector3.zero;
        }

        // Everything in this block runs only when the target differs from the previous call's
        // target.
        if (_prevPointerTargetMain != target)
        {
            if (selectSE) { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT, selectVibe); }

            if (_pointerMainTween != null)
            {
                _pointerMainTween.Kill();
            }

            if (selfparent)
            {
                // When parented to the target, the offsets become a position relative to the
                // target, set at once with no tween.
                _pointerMain.transform.localPosition = new Vector3(adjustx, adjusty);

            }
            else
            {
                Vector3 movePos = new Vector3(target.transform.position.x + adjustx, target.transform.position.y + adjusty);
                var time = _systemVariableMaster.Utility.PointerMoveWait;
                var ease = _systemVariableMaster.Utility.PointerMoveEase;
                if (fromSelf)
                {
                    // fromSelf jumps straight to the destination instead of tweening.
                    _pointerMain.transform.localPosition = movePos;
                }
                else
                {
                    _pointerMainTween = _pointerMain.transform.DOLocalMove(movePos, time).SetEase(ease);
                    _pointerMainTween.Play();
                }

            }

            _prevPointerTargetMain = target;
        }
    }
    public void AwayPointerMain()
    {
        // Does nothing if no main pointer exists. Otherwise it destroys the pointer and forgets
        // its target, so the next SetPointerMain recreates it.
        if (_pointerMain != null)
        {
            Debug.Log("Util AwayPointerMain");
            _prevPointerTargetMain = null;
            Destroy(_pointerMain);
            _pointerMain = null;
        }
    }
    public void SetPointer(GameObject target, float adjustx = 20, float adjusty = 20, bool fromSelf = false, bool selectSE = false, bool selectVibe = false, bool selfparent = false, bool selfparentAdjustPos = false)
    {
        // Controls the sub-canvas pointer. It works like SetPointerMain, except the scale is fixed
        // at 1 and it adds the selfparentAdjustPos option.
        Debug.Log("Util SetPointer");
        //ポインタがない場合には生成
        if (_pointer == null)
        {
            _pointer = Instantiate(_pointerPrefab);
            _pointer.transform.SetParent(_canvasSub.transform);
            _pointer.transform.localScale = new Vector3(1f, 1f);
            if (fromSelf)
            {
                _pointer.transform.position = target.transform.position;
            }
            else
            {
                _pointer.transform.position = new Vector3(1500f, 900f);
            }

        }


        if (selfparent)
        {
            _pointer.transform.SetParent(target.transform);
            _pointer.transform.localPosition = Vector3.zero;
        }

        // selfparentAdjustPos reparents the pointer to the target and places it at the offsets on
        // every call, outside the target-change check. If selfparent is also set, this runs after
        // it, so the offset position wins.
        if (selfparentAdjustPos)
        {
            _pointer.transform.SetParent(target.transform);
            _pointer.transform.localPosition = new Vector3(adjustx, adjusty);

        }


        if (_prevPointerTarget != target)
        {
            if (selectSE) { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT, selectVibe); }

            if (_pointerTween != null)
            {
                _pointerTween.Kill();
            }

            if (selfparent)
            {
                // The offsets are relative to the target here, because selfparent already made the
                // target the parent.
                _pointer.transform.localPosition = new Vector3(adjustx, adjusty);

            }
            else
            {
                Vector3 movePos = new Vector3(target.transform.position.x + adjustx, target.transform.position.y + adjusty);
                var time = _systemVariableMaster.Utility.PointerMoveWait;
                var ease = _systemVariableMaster.Utility.PointerMoveEase;
                if (fromSelf)
                {
                    // With fromSelf the pointer lands on the destination at once. Only the tween
                    // branch updates _pointerTween.
                    _pointer.transform.localPosition = movePos;
                }
                else
                {
                    _pointerTween = _pointer.transform.DOLocalMove(movePos, time).SetEase(ease);
                    _pointerTween.Play();
                }

            }
            _prevPointerTarget = target;
        }
    }

    public void UtilityInit()
    {
        // Resets all pointer and board state. Each Away call also clears its remembered target, so
        // the next Set call animates even to the same object.
        DelDescriptionBoard();
        AwayPointer();
        AwayDungeonPointer();
        AwayPointerMain();

    }

    public void AwayPointer()
    {
        // Safe to call when no pointer exists, because the null check makes it a no-op.
        if (_pointer != null)
        {
            Debug.Log("Util AwayPointer");
            _prevPointerTarget = null;
            Destroy(_pointer);
            _pointer = null;
        }
    }

    public void PlayVolume(List<VolumeParm> VOLUMEPARMS)
    {
        // Passes the volume parameter list unchanged to GameManager.SetProcessing.
        SingletonMonoBehaviour<GameManager>.Ins.SetProcessing(VOLUMEPARMS);
    }

    public void DelDescriptionBoard()
    {
        Debug.Log("Call DelDescriptionBoard");
        if (_descriptionBoard != null)
        {
            Destroy(_descriptionBoard);
            _descriptionBoard = null;
        }
    }

    public void SetDescriptionBoard(DBOARD.DescriptionBoardViewData viewData, GameObject _parent, Vector3 pos)
    {
        // Only one description board exists at a time: any current board is destroyed before the
        // new one is created. _parent must be non-null because its transform is read.
        Debug.Log("Call SetDescriptionBoard");
        if (_descriptionBoard != null)
        {
            Destroy(_descriptionBoard);
            _descriptionBoard = null;
        }
        _descriptionBoard = Instantiate(_descriptionBoardPrefab);
        _descriptionBoard.transform.SetParent(_parent.transform);
        _descriptionBoard.transform.localScale = new Vector3(1f, 1f);
        _descriptionBoard.transform.localPosition = pos;
        // Init runs after parenting, scaling and positioning, so the board is built already in
        // place.
        _descriptionBoard.GetComponent<DBOARD.DescriptionBoardManager>().Init(viewData);
    }

    public void UpdateDescriptionBoardDifficulty(int total, int current, string msg)
    {
        Debug.Log("Call UpdateDescriptionBoardDifficulty");
        // Does nothing when no board is showing.
        if (_descriptionBoard == null) { return; }

        _descriptionBoard.GetComponent<DBOARD.DescriptionBoardManager>().ShowDifficulty(total, current, msg);
    }

    public void AchiveBoardPopUp(ABOARD.AchieveBoardManager_In viewData, float adjusty = 0f)
    {
        // Achievement boards are not tracked. Each call spawns another one at the configured POS,
        // raised by adjusty, and nothing here destroys it.
        GameObject fxObj = Instantiate(_achieveBoardPrefab);
        fxObj.transform.SetParent(_canvasSub.transform);
        fxObj.transform.localScale = new Vector3(1f, 1f);
        fxObj.transform.localPosition = new Vector3(_systemVariableMaster.AchieveVarivable.POS.x, _systemVariableMaster.AchieveVarivable.POS.y + adjusty);
        fxObj.GetComponent<ABOARD.AchieveBoardManager>().Init(viewData);
    }

    public void MoveBookPosition(GameObject panelbook, EBOOKPOS moveBookPos)
    {
    }

    public SystemVariableMaster GetSystemVariable()
    {
        return _systemVariableMaster;
    }

    public void CharaInit(List<CharaData> charaDatas)
    {
        // Gives each character its index as SEQ and the formation slot and position for a party of
        // that size. For example, 2 characters get PT_2_1 and PT_2_2. Any count other than 1, 2 or
        // 3 leaves every entry untouched.
        switch (charaDatas.Count)
        {
            case 1:
                charaDatas[0].SEQ = 0;
                charaDatas[0].ePOS = EPOS.PT_ONLY;
                charaDatas[0].Pos = PositionManager.GetPOS(EPOS.PT_ONLY);
                break;
            case 2:
                charaDatas[0].SEQ = 0;
                charaDatas[0].ePOS = EPOS.PT_2_1;
                charaDatas[0].Pos = PositionManager.GetPOS(EPOS.PT_2_1);
                charaDatas[1].SEQ = 1;
                charaDatas[1].ePOS = EPOS.PT_2_2;
                charaDatas[1].Pos = PositionManager.GetPOS(EPOS.PT_2_2);
                break;
            case 3:
                charaDatas[0].SEQ = 0;
                charaDatas[0].ePOS = EPOS.PT_3_1;
                charaDatas[0].Pos = PositionManager.GetPOS(EPOS.PT_3_1);
                charaDatas[1].SEQ = 1;
                charaDatas[1].ePOS = EPOS.PT_3_2;
                charaDatas[1].Pos = PositionManager.GetPOS(EPOS.PT_3_2);
                charaDatas[2].SEQ = 2;
                charaDatas[2].ePOS = EPOS.PT_3_3;
                charaDatas[2].Pos = PositionManager.GetPOS(EPOS.PT_3_3);
                break;
        }
    }

    /// <summary>
    /// 選択されているクエストIDのリストからクエストリストを返す
    /// </summary>
    /// <param name="eQUESTIDs"></param>
    /// <returns></returns>
    public List<QUEST.Quest> GetSelectedQuest(List<QUEST.EQUESTID> eQUESTIDs, SaveData saveData)
    {
        // Builds the visible quests in input order. A quest with no conditions is always included.
        // Otherwise its conditions are checked in order and the quest is kept only if the flag is
        // still true at the end.
        var Quests_T = new List<QUEST.Quest>();
        foreach (var q in eQUESTIDs)
        {
            bool hbFlg = false;
            var quset = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find((qs) => qs.ID == q);
            // An unknown quest id logs an error and returns only the quests gathered so far,
            // dropping every later id.
            if (quset == null) { Debug.LogError("ギルドマスタのクエストIDに設定ミスがあります。有効なクエストIDを指定してください"); return Quests_T; }

            if (quset.QUESTCONDITIONs.Count == 0)
            {
                Quests_T.Add(quset);
            }
            else
            {
                foreach (var condition in quset.QUESTCONDITIONs)
                {
                    switch (condition.eCONDITIONTYPE)
                    {
                        case QUEST.ECONDITIONTYPE.NONE:
                            hbFlg = true;
                            break;
                        case QUEST.ECONDITIONTYPE.SOLO:
                            // SOLO passes when the saved solo success count is at least the
                            // condition value. For example, a value of 3 passes with 5 successes
                            // and fails with 2. MULTI works the same way with the multiplayer
                            // count.
                            if (condition.value <= saveData.archiverecord.TotalSoloQuestSuccess)
                            {
                                hbFlg = true;
                            }
                            else
                            {
                                hbFlg = false;
                            }
                            break;
                        case QUEST.ECONDITIONTYPE.MULTI:
                            if (condition.value <= saveData.archiverecord.TotalMultiQuestSuccess)
                            {
                                hbFlg = true;
                            }
                            else
                            {
                                hbFlg = false;
                            }
                            break;
                        case QUEST.ECONDITIONTYPE.KEYCUT:
                            // KEYCUT passes when the required cut id is among the cleared cut ids
                            // in the save's record.
                            if (saveData.archiverecord.eCLREARCUTIDs.FindIndex((cq) => cq == condition.COMPeCUTID) != -1)
                            {
                                hbFlg = true;
                            }
                            else
                            {
                                hbFlg = false;
                            }
                            break;
                        case QUEST.ECONDITIONTYPE.KEYQUIEST:
                            // KEYQUIEST passes when the save's clear info contains an entry for
                            // the required quest.
                            if (saveData.archiverecord.clearInfoDatas.FindIndex((cq) => cq.eQUESTID == condition.COMPeQUESTID) != -1)
                            {
                                hbFlg = true;
                            }
                            else
                            {
                                hbFlg = false;
                            }
                            break;
                        // An unrecognised condition type leaves the flag as it was, which is false
                        // if it is the first condition checked.
                        default:
                            break;
                    }
                    //非表示条件に引っかかった場合
                    if (quset.HideClear_CUTID != ECUTID.NONE)
                    {
                        // This runs after each condition. If the hide cut has been cleared, the
                        // quest is hidden even when the condition passed.
                        if (IsCLEARCUT(quset.HideClear_CUTID))
                        {
                            hbFlg = false;
                        }

                        //再度表示する場合
                        if (quset.ReShowClear_CUTID != ECUTID.NONE)
                        {
                            // A cleared re-show cut sets the flag back to true. It is only checked
                            // when a hide cut is set, and it can also override a condition that
                            // failed.
                            if (IsCLEARCUT(quset.ReShowClear_CUTID))
                            {
                                hbFlg = true;
                            }
                        }
                    }



                    // Stopping at the first false flag makes the conditions act as an AND, and the
                    // hide and re-show rules are applied once per condition checked.
                    if (hbFlg == false) { break; }
                }
                if (hbFlg)
                {
                    Quests_T.Add(quset);

                }
            }

        }

        return Quests_T;
    }


    /// <summary>
    /// 属性マグナのアイコンを与える
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    public Sprite GetMagicIcon(MAGIC.Magic magic)
    {
        // Returns null when no icon is configured for the magic's type. Callers must handle a
        // missing sprite.
        Sprite IconImage = null;
        if (_systemVariableMaster.SystemImage.SystemMagicTypeIcons.Count((type) => type.ID == magic.TYPE) != 0)
        {
            IconImage = _systemVariableMaster.SystemImage.SystemMagicTypeIcons.Find((type) => type.ID == magic.TYPE).ICONIMAGE;
        }
        return IconImage;
    }

    public int GetHealValue(bool FixedFlg, float in_value, int currentvalue, int MaxValue)
    {
        // Returns how much to heal, capped so that current plus heal never exceeds the maximum.
        int HP_val = 0;
        if (FixedFlg)
        {
            // In fixed mode in_value is an absolute amount truncated to int. With max 100 and
            // current 90, a fixed heal of 30 gives 10.
            if (MaxValue < currentvalue + (int)(in_value))
            {
                HP_val = MaxValue - currentvalue;
            }
            else
            {
                HP_val = (int)(in_value);
            }
        }
        else
        {
            // In ratio mode in_value is a fraction of the maximum, rounded. With max 100, current
            // 50 and a ratio of 0.25, the heal is 25.
            int healAmount = Mathf.RoundToInt(MaxValue * in_value);
            if (MaxValue < healAmount + currentvalue)
            {
                HP_val = MaxValue - currentvalue;
            }
            else
            {
                HP_val = healAmount;
            }
        }
        return HP_val;
    }

    public GameObject PlayFx(GameObject FxObject, Transform Parent, Vector3? Offset = null)
    {
        // A missing prefab is logged and returns null, so callers must check the result.
        if (FxObject == null)
        {
            Debug.Log("Fx Object 未設定");
            return null;
        }

        GameObject fxObj = Instantiate(FxObject);
        fxObj.transform.SetParent(Parent);
        // The pattern match alone already rules out null. It places the effect at the offset, or
        // at the parent's origin when no offset is given.
        if (Offset != null && Offset is Vector3 offset)
        {
            fxObj.transform.localPosition = offset;
        }
        else
        {
            fxObj.transform.localPosition = Vector3.zero;
        }
        // The prefab's root must carry a ParticleSystem, or GetComponent returns null here. The
        // caller owns the returned instance and must destroy it.
        fxObj.GetComponent<ParticleSystem>().Play();
        return fxObj;
    }

    public GameObject CreObj(GameObject Object, Transform Parent, Vector3? Offset = null)
    {
        // Works like PlayFx without starting any particle system. A null prefab logs and returns
        // null.
        if (Object == null)
        {
            Debug.Log("Object 未設定");
            return null;
        }

        GameObject CreObj = Instantiate(Object);
        CreObj.transform.SetParent(Parent);
        if (Offset != null && Offset is Vector3 offset)
        {
            CreObj.transform.localPosition = offset;
        }
        else
        {
            CreObj.transform.localPosition = Vector3.zero;
        }
        return CreObj;
    }

    /// <summary>
    /// ユニット名文字列
    /// TableName,テーブルエントリー名を入力してください。
    /// </summary>
    /// <param ('UNIT'の文言を含む）_name="Key"></param>
    /// <returns></returns>
    public string GetString_U(ESTRINGTABLE eSTRINGTABLE, string Key)
    {
        // The table name is the enum member's name and the entry is Key with "_UNIT" appended. A
        // key of "SWORD" looks up "SWORD_UNIT".
        string TableName = eSTRINGTABLE.ToString();
        string Entry = Key + "_UNIT";
        string Value = "";
        try
        {
            // Any exception from the lookup, such as a missing table or entry, is logged, and an
            // empty string is returned instead.
            Value = LocalizationSettings.StringDatabase.GetTableEntry(TableName, Entry).Entry.LocalizedValue;
        }
        catch (Exception)
        {
            Debug.Log("Key:" + Entry + "に対応する文字列が見つかりません");
        }

        return Value;
    }

    /// <summary>
    /// 名前文字列
    /// TableName,テーブルエントリー名を入力してください。
    /// </summary>
    /// <param ('NAME'の文言を含む）_name="Key"></param>
    /// <returns></returns>
    public string GetString_N(ESTRINGTABLE eSTRINGTABLE, string Key)
    {
        string TableName = eSTRINGTABLE.ToString();
        // Same lookup as GetString_U, with "_NAME" appended to the key.
        string Entry = Key + "_NAME";
        string Value = "";
        try
        {
            Value = LocalizationSettings.StringDatabase.GetTableEntry(TableName, Entry).Entry.LocalizedValue;
        }
        catch (Exception)
        {
            Debug.Log("Key:" + Entry + "に対応する文字列が見つかりません");
        }

        return Value;
    }

    /// <summary>
    /// 説明文字列
    /// TableName,テーブルエントリー名を入力してください。
    /// </summary>
    /// <param ('DESC'の文言を含む）_name="Key"></param>
    /// <returns></returns>
    public string GetString_D(ESTRINGTABLE eSTRINGTABLE, string Key)
    {
        string TableName = eSTRINGTABLE.ToString();
        // Same lookup as GetString_U, with "_DESC" appended to the key.
        string Entry = Key + "_DESC";
        string Value = "";
        try
        {
            Value = LocalizationSettings.StringDatabase.GetTableEntry(TableName, Entry).Entry.LocalizedValue;
        }
        catch (Exception)
        {
            Debug.Log("Key:" + Entry + "に対応する文字列が見つかりません");
        }

        return Value;
    }

    /// <summary>
    /// 汎用文字列
    /// TableName,テーブルエントリー名を入力してください。
    /// </summary>
    /// <param name="Key"></param>
    /// <returns></returns>
    public string GetString(ESTRINGTABLE eSTRINGTABLE, ESYSTEM_TEXT_LOCALIZATION_KEY Key)
    {
        string TableName = eSTRINGTABLE.ToString();
        // The entry name is the enum member's name, so renaming a member breaks its lookup.
        string Entry = Key.ToString();
        string Value = "";
        try
        {
            Value = LocalizationSettings.StringDatabase.GetTableEntry(TableName, Entry).Entry.LocalizedValue;
        }
        catch (Exception)
        {
            Value = "";
            Debug.Log("Key:" + Entry + "に対応する文字列が見つかりません");
        }

        return Value;
    }

    public string GetString(ESTRINGTABLE eSTRINGTABLE, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY Key)
    {
        // Delegates to the string overload, using the list key's enum name as the entry.
        return GetString(eSTRINGTABLE, Key.ToString());
    }

    public string GetString(ESTRINGTABLE eSTRINGTABLE, string Key)
    {
        string TableName = eSTRINGTABLE.ToString();
        // The key is used verbatim as the entry name, with nothing appended.
        string Entry = Key;
        string Value = "";
        try
        {
            Value = LocalizationSettings.StringDatabase.GetTableEntry(TableName, Entry).Entry.LocalizedValue;
        }
        catch (Exception)
        {
            Debug.Log("Key:" + Entry + "に対応する文字列が見つかりません");
        }

        return Value;
    }

    public string GetString_Editor(ESTRINGTABLE eSTRINGTABLE, string Key)
    {
        // Returns an empty string when no locale list is available.
        string TableName = eSTRINGTABLE.ToString();
        string Entry = Key;
        string Value = "";
        if (LocalizationSettings.AvailableLocales.Locales == null)
        {
            return "";
        }
        try
        {
            // This switches the global selected locale to the first available one, which affects
            // every later lookup. Failures, including an empty locale list, are swallowed silently
            // with no log, and the result is an empty string.
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[0];
            Value = LocalizationSettings.StringDatabase.GetTableEntry(TableName, Entry).Entry.LocalizedValue;
        }
        catch (Exception)
        {
        }

        return Value;
    }

}
