/*
 * Shared Unity helpers for attaching pointer listeners to UI objects through EventTrigger
 * components, opening the shared confirmation dialog, rolling the contents of a treasure chest and
 * making weighted random choices. OpenTreasureChest is the main flow. It picks which reward types
 * the chest yields from a probability table, then draws one concrete reward per type from
 * cumulative weight ranges. Rewards the party cannot use are swapped for life lacrima, and the
 * final list goes to GameManager.OpenReward. HandleRewardType and AdjustProbabilities are its
 * helpers, while Choose and ChooseWithMiss are standalone weighted pickers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using SYS;
using DG.Tweening;
using System.Collections.Generic;
using System;
using DamageNumbersPro;
using AUDIO;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using Steamworks;
using LA;
using QUEST;
using CUT;
using TMPro;
using MAGIC;
using AMULET;
using CHAR;
using ABILITY;

/// <summary>
/// ユーティリティクラス
/// </summary>
public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{
    /// <summary>
    /// Read by IsInhibitCheck for the list of key amulet IDs that MUGEN quests keep out of chests.
    /// </summary>
    private SYS.SystemVariableMaster _systemVariableMaster;
    private SYS.TextMassage _textMassage;
    private BU.BuffDebuffMaster _buffDebuffMaster;
    private MAGIC.MagicMaster _magicMaster;
    private GameObject _pointer;
    private GameObject _pointerMain;
    private GameObject _dungeonPointer;
    private GameObject _prevPointerTarget;
    private GameObject _prevPointerTargetMain;
    private GameObject _prevDungeonPointerTarget;
    private GameObject _descriptionBoard;
    private Tweener _dungeonPointerTween;
    private Tweener _pointerTween;
    private Tweener _bookTween;
    private Tweener _pointerMainTween;
    [SerializeField]
    private GameObject _canvasSub;
    [SerializeField]
    private GameObject _canvasMain;
    [SerializeField]
    private GameObject _pointerPrefab;
    [SerializeField]
    private GameObject _dungeonPointerPrefab;
    [SerializeField]
    private GameObject _descriptionBoardPrefab;
    [SerializeField]
    private GameObject _achieveBoardPrefab;
    public List<GameObject> AchieveBoardList;
    [SerializeField]
    private GameObject _pointerPrefabMain;
    [SerializeField]
    private GameObject _CutInTextPrefab;
    [SerializeField]
    private GameObject _CutInTextEscapePrefab;
    [SerializeField]
    private GameObject _CutInTextClearPrefab;
    [SerializeField]
    private GameObject _CutInVictoryTextPrefab;
    [SerializeField]
    private GameObject cutinobj;
    [SerializeField]
    private GameObject _nameBoardPrefab;
    private GameObject _backUpEventSystem;
    [SerializeField]
    public DamageNumber TextPrefab;
    [SerializeField]
    public DamageNumber TextPrefab_Normal;
    [SerializeField]
    public DamageNumber TextBattleMassagePrefab;
    [SerializeField]
    public GameObject _systemPopUIPrefab;
    private GameObject _systemPopUI;
    [SerializeField]
    private GameObject _spotPanelPrefab;
    [SerializeField]
    private GameObject _spotMaskPrefab;
    private GameObject _spotPanel;

    /// <summary>
    /// Replaces any EventTrigger on the object with a fresh one holding only the click listener, so
    /// listeners added earlier through the old trigger are dropped with it.
    /// </summary>
    public void AddEventListenerOnButton(GameObject game, Action<PointerEventData> action)
    {
        if (game.GetComponent<EventTrigger>() != null)
        {
            Destroy(game.GetComponent<EventTrigger>());
        }
        var link = game.AddComponent<EventTrigger>();
        link.AddPointerClickListener(action);
    }
    /// <summary>
    /// Same replace-then-add pattern as AddEventListenerOnButton, wiring pointer-enter instead of
    /// click.
    /// </summary>
    public void AddEventListenerOnPointer(GameObject game, Action<PointerEventData> action)
    {
        if (game.GetComponent<EventTrigger>() != null)
        {
            Destroy(game.GetComponent<EventTrigger>());
        }
        var link = game.AddComponent<EventTrigger>();
        link.AddPointerEnterListener(action);
    }
    /// <summary>
    /// Unlike AddEventListenerOnPointer, this keeps any existing EventTrigger and adds another
    /// component, so enter listeners stack with whatever was already attached.
    /// </summary>
    public void AddEventListenerOnPointerEX(GameObject game, Action<PointerEventData> action)
    {
        var link = game.AddComponent<EventTrigger>();
        link.AddPointerEnterListener(action);
    }
    /// <summary>
    /// Enter and exit listeners share one new trigger, and any previous trigger on the object is
    /// destroyed first.
    /// </summary>
    public void AddEventListenerOnDescription(GameObject game, Action<PointerEventData> onaction, Action<PointerEventData> exitAction)
    {
        if (game.GetComponent<EventTrigger>() != null)
        {
            Destroy(game.GetComponent<EventTrigger>());
        }
        var link = game.AddComponent<EventTrigger>();
        link.AddPointerEnterListener(onaction);
        link.AddPointerExitListener(exitAction);
    }

    /// <summary>
    /// Adds a separate EventTrigger without removing existing ones, so it can sit alongside an
    /// enter listener added by AddEventListenerOnPointerEX.
    /// </summary>
    public void AddEventListenerOnPointerExit(GameObject game, Action<PointerEventData> action)
    {
        var link = game.AddComponent<EventTrigger>();
        link.AddPointerExitListener(action);
    }

    /// <summary>
    /// Replaces the existing trigger, so a pointer-down listener cannot coexist with click or enter
    /// listeners added by the replacing helpers.
    /// </summary>
    public void AddEventListenerPointerDown(GameObject game, Action<PointerEventData> action)
    {
        if (game.GetComponent<EventTrigger>() != null)
        {
            Destroy(game.GetComponent<EventTrigger>());
        }

        var link = game.AddComponent<EventTrigger>();
        link.AddPointerDownListener(action);
    }

    /// <summary>
    /// With ReverseFlg the OK button runs cancelEvent and the cancel button runs okEvent; endEvent
    /// is attached to both buttons either way. okonly picks the single-button layout and is also
    /// passed to Msg.
    /// </summary>
    public void AddEventListenerOnDialog(string dialogMsg, UnityEngine.Events.UnityEvent okEvent, bool ReverseFlg = false, UnityEngine.Events.UnityEvent endEvent = null, UnityEngine.Events.UnityEvent cancelEvent = null, bool okonly = false)
    {
        SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
        SingletonMonoBehaviour<GameManager>.Ins.DialogContainer.SetActive(true);
        if (okonly)
        {
            SingletonMonoBehaviour<DialogContainerManager>.Ins.SetOKOnly();
        }
        else
        {
            SingletonMonoBehaviour<DialogContainerManager>.Ins.SetNormal();
        }

        // Clears the current UI selection before the dialog is filled, so no previously focused
        // control stays selected while it is open.
        EventSystem.current.SetSelectedGameObject(null);
        SingletonMonoBehaviour<DialogContainerManager>.Ins.Msg(dialogMsg, "", "", ReverseFlg, okonly);
        if (!ReverseFlg)
        {
            SingletonMonoBehaviour<DialogContainerManager>.Ins.SetOkEvent(okEvent, endEvent);
            SingletonMonoBehaviour<DialogContainerManager>.Ins.SetCancelEvent(cancelEvent, endEvent);
        }
        else
        {
            SingletonMonoBehaviour<DialogContainerManager>.Ins.SetOkEvent(cancelEvent, endEvent);
            SingletonMonoBehaviour<DialogContainerManager>.Ins.SetCancelEvent(okEvent, endEvent);
        }
    }

    /// <summary>
    /// イベントリスナーを削除
    /// </summary>
    public void DisableEventListener(GameObject obj)
    {
        // Only the trigger on obj itself is removed; triggers on child objects stay.
        if (obj.GetComponent<EventTrigger>() != null)
        {
            Destroy(obj.GetComponent<EventTrigger>());
        }
    }

    /// <summary>
    /// イベントリスナーをon/offする
    /// </summary>
    public void EnableEventListener(GameObject obj, bool a_OnOff)
    {
        // Only the enabled flag of EventTrigger components changes, on obj and every descendant;
        // the objects' active state is left as it is.
        RecursiveSetActive(obj, a_OnOff);
        if (obj.GetComponent<EventTrigger>() != null)
        {
            obj.GetComponent<EventTrigger>().enabled = a_OnOff;
        }
    }

    /// <summary>
    /// Depth-first walk: each child toggles its own trigger before its children are visited, so the
    /// whole hierarchy below the starting object is covered.
    /// </summary>
    private void RecursiveSetActive(GameObject a_CheckObject, bool a_OnOff)
    {
        foreach (Transform l_Translation in a_CheckObject.transform)
        {
            var l_ChildrenObject = l_Translation.gameObject;
            if (l_ChildrenObject.GetComponent<EventTrigger>() != null)
            {
                l_ChildrenObject.GetComponent<EventTrigger>().enabled = a_OnOff;
            }
            RecursiveSetActive(l_ChildrenObject, a_OnOff);
        }
    }
    
    /// <summary>
    /// リワードボックス獲得
    /// </summary>
    public void OpenTreasureChest(Reward in_reward, UnityEngine.Events.UnityEvent EndEvent, eRewardType eRewardType, bool cutSceneFlg = false, ECUTID TUTORIAL_CUTID = ECUTID.NONE, CHAR.CharaData charaData = null, AMULET.EAMULETID ForceAMULETID = EAMULETID.AM_NONE)
    {
        // Phase one picks reward types from REWARD_PROB_TABLE, phase two draws one RewardData per
        // type, then quest-type rules adjust the list before it is shown.
        List<QUEST.EREWARDTYPE> RewardFixedAll = new List<QUEST.EREWARDTYPE>();
        int icount = 0;
        SaveData saveData =  SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        Reward clone = in_reward.Clone();
        //ProbTableを利用して今回入手するリワードを確定
        foreach (QUEST.RewardProbTable table in clone.REWARD_PROB_TABLE)
        {
            // Each table entry rolls independently: with PROB 0.8 a roll of 0.5 hits. Hits are
            // collected in table order and the loop stops once REWARDNUMMAX types are chosen, so
            // later entries get no chance after the cap.
            float randomnum = FTDRandom.Range(0f, 1f);
            if (table.PROB > randomnum )
            {
                UnityEngine.Debug.Log(string.Format("抽選されたリワードタイプ：確率{0} タイプ{1}", table.PROB, table.eREWARDTYPE));
                icount++;
                RewardFixedAll.Add(table.eREWARDTYPE);
            }
            if (icount == clone.REWARDNUMMAX)
            {
                break;
            }
        }
        //入手リワードなし
        if (RewardFixedAll.Count == 0)
        {
            // No type won its roll, so EndEvent runs straight away to let the caller's flow
            // continue, and no reward screen opens.
            Debug.Log("宝箱の中身が手に入らなかった");
            EndEvent.Invoke();
            return;
        }

        #region [リワードボックスの中身確定]

        List<QUEST.RewardData> OpenRewardFixAll = new List<QUEST.RewardData>();
        // Holds accepted candidates whose reward is marked NO_DUPLICATION; later types in the same
        // chest consult it through IsDuplicate.
        List<DUNGEON.RoomRewardType> duplicateFound = new List<DUNGEON.RoomRewardType>();

        //宝箱の中身を確定
        foreach (QUEST.EREWARDTYPE fixedtype in RewardFixedAll)
        {
            //入手候補となるリワードのみリストに追加
            List<DUNGEON.RoomRewardType> fixedRewardList = new List<DUNGEON.RoomRewardType>();
            // Running total of candidate weights; each candidate gets the range [min, max) on it.
            // Example: weights 2, 3 and 5 give [0,2), [2,5), [5,10) and a total of 10.
            float roomprobMaxNum = 0;

            foreach (QUEST.RewardData rw in clone.REWARD_DATA)
            {
                if (rw.eREWARDTYPE == fixedtype)
                {
                    // Skips items and amulets whose ID an earlier type in this chest already
                    // produced with NO_DUPLICATION set.
                    if (!IsDuplicate(rw, duplicateFound))
                    {
                        //そのリワードの入手が禁止されていないか
                        if (!IsInhibitCheck(rw, saveData.currentDungeon))
                        {
                            DUNGEON.RoomRewardType roomrewardtype = new DUNGEON.RoomRewardType();
                            roomrewardtype.room_prob_min = roomprobMaxNum;
                            roomprobMaxNum += rw.PROB;
                            roomrewardtype.room_prob_max = roomprobMaxNum;
                            roomrewardtype.reward = rw;
                            fixedRewardList.Add(roomrewardtype);
                            Debug.Log(string.Format("MIN:{0}: MAX{1}", roomrewardtype.room_prob_min, roomrewardtype.room_prob_max));
                        }
                    }
                }
            }

            //アミュレットだけ所持数をカウント
            List<AMULET.EAMULETID> NowHolding = new List<AMULET.EAMULETID>();
            // NowHolding collects amulet candidates whose clear-cut condition is met or absent; it
            // feeds the all-amulets check inside the draw loop.
            foreach(DUNGEON.RoomRewardType re in fixedRewardList)
            {
                if(re.reward.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                {
                    AMULET.Amulet amu = GameManager.Ins.amuletMaster.Amulets.Find(ami => ami.ID == re.reward.eAMULETID);
                    //取得条件がないアミュレットは条件につかってもOKにする
                    if(amu.CON_CLEAR_CUTID == ECUTID.NONE || IsCLEARCUT(amu.CON_CLEAR_CUTID))
                    {
                        NowHolding.Add(re.reward.eAMULETID);
                    }
                }
            }

            // Draws until a candidate is accepted or no range matches; a rejected amulet sends it
            // back for another draw, and a locked one is removed from the ranges first.
            while(true)
            {
                // roomprobは0~roomprobMaxNumの間の数値が選ばれる
                float roomprob = FTDRandom.Range(0f, roomprobMaxNum);

                // 入手可能なリワード候補
                var rw = fixedRewardList.FirstOrDefault(c =>
                    roomprob >= c.room_prob_min &&
                    roomprob < c.room_prob_max
                );
                // 候補なし
                if (rw == null)
                {
                    // A roll outside every range, including the empty-candidate case where the
                    // total is 0, leaves this reward type with nothing.
                    Debug.Log("リワード候補なし");
                    break;
                }
                //必要なもの確保
                HandleRewardType(rw.reward);

                // HandleRewardType has already rolled NUM for this draw, and it runs again on
                // every redraw.
                if(rw.reward.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                {
                    //入手予定リワードが全アミュレットかチェック
                    if(SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.CheckCurrentAmuletDuplicationAll(NowHolding))
                    {
                        // When the all-amulets check passes, the amulet becomes a LIFE lacrima
                        // with NUMMIN 5 and NUMMAX 15, its count is rolled and it is added
                        // directly, skipping the NO_DUPLICATION bookkeeping below.
                        Debug.Log("全てのアミュレットが取得済み");
                        //オリジナルをコピーしてラクリマに
                        QUEST.RewardData rdlacrima = rw.reward.Clone();
                        rdlacrima.eREWARDTYPE = QUEST.EREWARDTYPE.LACRIMA;
                        rdlacrima.eLACRIMAID = LA.ELACRIMAID.LIFE;
                        rdlacrima.NUMMAX = 15;
                        rdlacrima.NUMMIN = 5;
                        HandleRewardType(rdlacrima);
                        OpenRewardFixAll.Add(rdlacrima);
                        break;
                    }

                    //入手予定リワードが所有アミュレットと重複しているかチェック
                    if (!SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.CheckCurrentAmuletDuplication(rw.reward.eAMULETID))
                    {
                        // A false result from CheckCurrentAmuletDuplication makes the loop redraw
                        // from the same ranges, without removing this candidate.
                        Debug.Log(string.Format("重複したアミュレット{0}", rw.reward.eAMULETID));
                        continue;
                    }
                    else
                    {
                        //重複していなかった
                        //取得制限があるアミュレットの場合は、取得条件を満たしているか
                        var amulet = GameManager.Ins.amuletMaster.Amulets.Find(ami => ami.ID == rw.reward.eAMULETID);
                        if (amulet.CON_CLEAR_CUTID != ECUTID.NONE && !IsCLEARCUT(amulet.CON_CLEAR_CUTID))
                        {
                            Debug.Log("リワード未解放");
                            // A locked amulet's range is cut out and later ranges slide down.
                            // Example: with [0,2), [2,5), [5,10) and the middle one locked,
                            // valueSubtract is 3, nowindex is 1, the old third entry becomes [2,7)
                            // and the total drops to 7.
                            float valueSubtract = rw.room_prob_max - rw.room_prob_min;
                            int nowindex = fixedRewardList.IndexOf(rw);
                            fixedRewardList.Remove(rw);
                            roomprobMaxNum = roomprobMaxNum-valueSubtract;
                            // Must come after Remove: nowindex then points at the entry that
                            // followed the removed one.
                            AdjustProbabilities(fixedRewardList, valueSubtract,nowindex);
                            continue;
                        }
                    }
                }
                else if(rw.reward.eREWARDTYPE == QUEST.EREWARDTYPE.SKILL)
                {//ソロプレイだった場合特殊技能持ってないか
                    // Applies only when the save holds one character, and charaData must then be
                    // non-null. The skill becomes a LIFE lacrima if that character's current
                    // lacrima already has the ability or holds Event_SKILL_MAX or more abilities
                    // flagged EVENT_SKILL.
                    if(saveData.charaDatas.Count == 1 && (charaData.PlayerData.currentLacryma.AbilityIds.Where(id => id == rw.reward.eABILITID).Count() > 0
                        || SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemPrm.Event_SKILL_MAX <= charaData.PlayerData.currentLacryma.AbilityIds.Where(id => SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == id)?.EVENT_SKILL == true).Count()))
                    {
                        //オリジナルをコピーしてラクリマに
                        QUEST.RewardData rdlacrima = rw.reward.Clone();
                        rdlacrima.eREWARDTYPE = QUEST.EREWARDTYPE.LACRIMA;
                        rdlacrima.eLACRIMAID = LA.ELACRIMAID.LIFE;
                        rdlacrima.NUMMAX = 15;
                        rdlacrima.NUMMIN = 5;
                        // The replacement is written into the candidate entry itself, so the
                        // NO_DUPLICATION check and the final list both see the lacrima.
                        rw.reward = rdlacrima;
                        HandleRewardType(rdlacrima);
                    }
                }
                else if (rw.reward.eREWARDTYPE == QUEST.EREWARDTYPE.STATUS)
                {
                    //根性刻印は抽選から排除
                    switch (SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.GetQUESTTYPE())
                    {
                        // In MULTI quests every drawn STATUS reward becomes a LIFE lacrima of 5 to
                        // 15; other quest types keep it.
                        case EQUESTTYPE.MULTI:
                            //オリジナルをコピーしてラクリマに
                            QUEST.RewardData rdlacrima = rw.reward.Clone();
                            rdlacrima.eREWARDTYPE = QUEST.EREWARDTYPE.LACRIMA;
                            rdlacrima.eLACRIMAID = LA.ELACRIMAID.LIFE;
                            rdlacrima.NUMMAX = 15;
                            rdlacrima.NUMMIN = 5;
                            rw.reward = rdlacrima;
                            HandleRewardType(rdlacrima);
                            break;
                    }

                }

                //重複禁止であれば重複チェック用リストに追加
                if (rw.reward.NO_DUPLICATION)
                    duplicateFound.Add(rw);

                // Exactly one reward is added per chosen type; the break ends this type's draw
                // loop.
                OpenRewardFixAll.Add(rw.reward);
                break;
            }
        }

        switch (SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.GetQUESTTYPE())
        {
            case EQUESTTYPE.MULTI:
                // ForceAMULETID overwrites the ID of the last reward only when that reward is an
                // amulet, currentAmulet holds no entry with that ID, and no drawn reward already
                // carries it. SOLO applies the same rule.
                if(ForceAMULETID != EAMULETID.AM_NONE && SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentAmulet.Where(a=>a.eAMULETID== ForceAMULETID).Count() == 0 && OpenRewardFixAll.Where(g => g.eAMULETID == ForceAMULETID).Count() == 0 &&  OpenRewardFixAll.Count > 0 && OpenRewardFixAll[OpenRewardFixAll.Count-1].eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                {
                    OpenRewardFixAll[OpenRewardFixAll.Count - 1].eAMULETID = ForceAMULETID;
                }
                break;
            case EQUESTTYPE.SOLO:
                if (ForceAMULETID != EAMULETID.AM_NONE && SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentAmulet.Where(a => a.eAMULETID == ForceAMULETID).Count() == 0 && OpenRewardFixAll.Where(g => g.eAMULETID == ForceAMULETID).Count() == 0 && OpenRewardFixAll.Count > 0 && OpenRewardFixAll[OpenRewardFixAll.Count - 1].eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                {
                    OpenRewardFixAll[OpenRewardFixAll.Count - 1].eAMULETID = ForceAMULETID;
                }
                break;
            case EQUESTTYPE.MUGEN:
                // MugenIncrease with a single drawn reward expands it to one reward per character
                // in the save.
                if(clone.MugenIncrease && OpenRewardFixAll.Count == 1)
                {
                    if(OpenRewardFixAll[0].eREWARDTYPE == QUEST.EREWARDTYPE.SKILL)
                    {
                        // Characters whose lacrima already has this ability, or who have reached
                        // Event_SKILL_MAX event skills, get a LIFE lacrima instead, but at most
                        // one lacrima is kept. Example: three characters with the second and third
                        // blocked give skill then lacrima; all three free give the same cloned
                        // skill instance three times.
                        ABILITY.EABILITID abibk = OpenRewardFixAll[0].eABILITID;
                        QUEST.RewardData rdlacrima = OpenRewardFixAll[0].Clone();
                        OpenRewardFixAll.Clear();
                        for (int i = 0; i < saveData.charaDatas.Count; i++)
                        {
                            if(GameManager.Ins.systemVariableMaster.SystemPrm.Event_SKILL_MAX <= saveData.charaDatas[i].PlayerData.currentLacryma.AbilityIds.Where(id => SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == id)?.EVENT_SKILL == true).Count() 
                                || saveData.charaDatas[i].PlayerData.currentLacryma.AbilityIds.Where(a => a == abibk).Count() > 0)
                            {
                                QUEST.RewardData rdNew = rdlacrima.Clone();
                                rdNew.eREWARDTYPE = QUEST.EREWARDTYPE.LACRIMA;
                                rdNew.eLACRIMAID = LA.ELACRIMAID.LIFE;
                                rdNew.NUMMAX = 15;
                                rdNew.NUMMIN = 5;
                                // NUM is rolled even for blocked characters whose lacrima is then
                                // dropped by the single-lacrima check.
                                HandleRewardType(rdNew);
                                if(OpenRewardFixAll.Count(g=>g.eREWARDTYPE == QUEST.EREWARDTYPE.LACRIMA) == 0)
                                {
                                    OpenRewardFixAll.Add(rdNew);
                                }
                            }
                            else
                            {
                                OpenRewardFixAll.Add(rdlacrima);
                            }
                        }
                    }
                    else
                    {
                        // Starts at 1 because the original entry already covers the first
                        // character, giving one entry per character.
                        for (int i = 1; i < saveData.charaDatas.Count; i++)
                        {
                            OpenRewardFixAll.Add(OpenRewardFixAll[0].Clone());
                        }
                    }
                }

                break;
        }
        #endregion

        // The drawn list, EndEvent, the cut-scene options and the clone's ReplaceCard and
        // MugenIncrease flags are all handed to GameManager.OpenReward.
        RewardManager_In rew = new RewardManager_In();
        rew.rewardDatas = OpenRewardFixAll;
        rew.eRewardType = eRewardType;
        rew.EndEvent = EndEvent;
        rew.CutSceneFlg = cutSceneFlg;
        rew.TUTORIAL_CUTID = TUTORIAL_CUTID;
        rew.ReplaceFlg = clone.ReplaceCard;
        rew.MugenIncrease = clone.MugenIncrease;
        SingletonMonoBehaviour<GameManager>.Ins.OpenReward(rew);
    }

    /// <summary>
    /// True only for an amulet in a MUGEN dungeon whose ID appears in KeyAmuletIDs; every other
    /// reward type and quest type passes.
    /// </summary>
    private bool IsInhibitCheck(QUEST.RewardData rd, DungeonData currentDungeon)
    {
        if (rd.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
        {
            if(currentDungeon.eQUESTTYPE == QUEST.EQUESTTYPE.MUGEN)
            {
                if (_systemVariableMaster.ScreenDungeon.KeyAmuletIDs.FindIndex(am => am == rd.eAMULETID) != -1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Matches by ID according to rd's type: item ID for items, amulet ID for amulets. The found
    /// entry's own type is not compared, and other reward types never count as duplicates.
    /// </summary>
    private bool IsDuplicate(QUEST.RewardData rd,List<DUNGEON.RoomRewardType> duplicateFound)
    {
        bool a =  duplicateFound.Any(df => (rd.eREWARDTYPE == QUEST.EREWARDTYPE.ITEM && df.reward.eITEMID == rd.eITEMID) ||
                                                          (rd.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET && df.reward.eAMULETID == rd.eAMULETID));
        return a;
    }

    /// <summary>
    /// Rolls NUM between NUMMIN and NUMMAX for lantern, jewel, lacrima and status rewards,
    /// overwriting any earlier roll; the other types are only logged.
    /// </summary>
    private void HandleRewardType(QUEST.RewardData rd)
    {
        switch (rd.eREWARDTYPE)
        {
            case QUEST.EREWARDTYPE.ITEM:
                Debug.Log(string.Format("アイテムID/{0}", rd.eITEMID));
                break;
            case QUEST.EREWARDTYPE.MAGIC:
                foreach (EMAGICID eMAGICID in rd.eMAGICIDs)
                {
                    Debug.Log(string.Format("マジックID/{0}", eMAGICID));
                }
                break;
            case QUEST.EREWARDTYPE.AMULET:
                Debug.Log(string.Format("アミュレット/{0}", rd.eAMULETID));

                //入手予定リワードが所有アミュレットと重複しているかチェック
                if (!SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.CheckCurrentAmuletDuplication(rd.eAMULETID))
                {
                    Debug.Log(string.Format("重複したアミュレット{0}", rd.eAMULETID));
                }
                break;
            case QUEST.EREWARDTYPE.LANTAN:
                rd.NUM = FTDRandom.Range(rd.NUMMIN, rd.NUMMAX);
                Debug.Log(string.Format("ランタン/{0}", rd.NUM));
                break;
            case QUEST.EREWARDTYPE.JEWEL:
                rd.NUM = FTDRandom.Range(rd.NUMMIN, rd.NUMMAX);
                Debug.Log(string.Format("ジュエル/{0}", rd.NUM));
                break;
            case QUEST.EREWARDTYPE.LACRIMA:
                rd.NUM = FTDRandom.Range(rd.NUMMIN, rd.NUMMAX);
                Debug.Log(string.Format("ラクリマ/{0}:{1}", rd.eLACRIMAID, rd.NUM));
                break;
            case QUEST.EREWARDTYPE.STATUS:
                rd.NUM = FTDRandom.Range(rd.NUMMIN, rd.NUMMAX);
                Debug.Log(string.Format("ステータス/{0}:{1}", rd.eLACRIMAID, rd.NUM));
                break;
            case QUEST.EREWARDTYPE.CHARA:
                break;
            case QUEST.EREWARDTYPE.OTHER:
                break;
        }
    }
    /// <summary>
    /// Shifts every range from startIndex onward down by the removed width, so the ranges stay
    /// contiguous from 0 up to the reduced total.
    /// </summary>
    private void AdjustProbabilities(List<DUNGEON.RoomRewardType> rewards, float excludedProbRange, int startIndex)
    {
        for (int i = startIndex; i < rewards.Count; i++)
        {
            rewards[i].room_prob_min -= excludedProbRange;
            rewards[i].room_prob_max -= excludedProbRange;
        }
    }
    /// <summary>
    /// Caps a lacrima gain by the quest's MaxLacrima against the running total for that lacrima ID,
    /// which must exist in the save. Example: MaxLacrima 100, total 95 and a gain of 10 return 5; a
    /// total already at 100 or more returns 1, never 0.
    /// </summary>
    public int CheckGetLaclimaNum(LacrimaData lacrimaData)
    {
        int num = lacrimaData.Number;
        SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        LacrimaData checkbase = saveData.lacrimaDatas.Find(ld => ld.eLACRIMAID == lacrimaData.eLACRIMAID);
       if (saveData.currentDungeon.QuestDetails.MaxLacrima < checkbase.TotalLacrimaNum + lacrimaData.Number)
        {
            Debug.Log("ラクリマ入手制限あり 制限数："+ saveData.currentDungeon.QuestDetails.MaxLacrima + "トータル入手数:" + checkbase.TotalLacrimaNum + "入手予定数" + lacrimaData.Number);
            if (saveData.currentDungeon.QuestDetails.MaxLacrima <= checkbase.TotalLacrimaNum)
            {
                num = 1;
            }
            else
            {
                num = saveData.currentDungeon.QuestDetails.MaxLacrima - checkbase.TotalLacrimaNum;
            }
        }
        else
        {
            Debug.Log("ラクリマ入手制限なし 制限数：" + saveData.currentDungeon.QuestDetails.MaxLacrima + "トータル入手数:" + checkbase.TotalLacrimaNum + "入手予定数" + lacrimaData.Number);
        }

        return num;
    }

    /// <summary>
    /// Weighted pick: a unit roll is scaled by the sum, then weights are subtracted until the
    /// remainder falls inside one. Example: weights [1, 3] and a scaled roll of 2.5 skip index 0
    /// (2.5 - 1 = 1.5) and return 1. The final return covers float rounding; an empty list returns
    /// -1.
    /// </summary>
    public int Choose(List<float> probs)
    {
        float total = 0;
        foreach (float elem in probs)
        {
            total += elem;
        }
        float rnd = FTDRandom.Range(0f, 1f) * total;
        Debug.Log("Choose Random.Range  rnd" + rnd);
        for (int i = 0; i < probs.Count; i++)
        {
            if (rnd < probs[i])
            {
                return i;
            }
            else
            {
                rnd -= probs[i];
            }
        }
        return probs.Count - 1;
    }

    /// <summary>
    /// ミス発生率込みで発生パターンを抽選
    /// </summary>
    /// <param name="probabilities"></param>
    /// <param name="missrate"></param>
    /// <returns></returns>
    public int ChooseWithMiss(List<float> probabilities, float missrate = 0)
    {
        // The first roll decides a miss and returns -1; a second roll over [0, total) is matched
        // against running sums. Example: weights [1, 3] and missrate 0.2: a first roll of 0.1
        // misses, otherwise a second roll of 1.5 passes 1, falls under 4 and returns 1. An empty
        // list returns 0.
        float total = 0;
        foreach (float elem in probabilities)
        {
            total += elem;
        }
        float rnd = FTDRandom.Range(0f, 1f);
        if (rnd < missrate )
        {
            return -1;
        }
        rnd = FTDRandom.Range(0f, total);
        float hantei = 0;
        for (int i = 0; i < probabilities.Count; i++)
        {
            hantei += probabilities[i];
            if (rnd < hantei)
            {
                return i;
            }
        }
        return 0;
    }
}
