/*
 * Holds the helper half of the cut-scene manager: the handlers for question and timing buttons,
 * the code that splices randomly chosen sub-cuts into the running behavior list, lookups that turn
 * cut-scene IDs into scene objects, and the code that locks and unlocks the UI while a sub-screen
 * is open. A button handler checks and pays any cost, removes the generated buttons, clears
 * BehaviorWait, inserts a sub-cut through AddSubCut and then calls NextBehavior, so the inserted
 * behaviors come next. BoostCharaStatus and Interpolate scale a character's HP, cards and
 * abilities by dungeon floor. Camera and name-board helpers resolve their targets through the
 * GetObj overloads over OBJLISTs.
 */
using ABILITY;
using AMULET;
using AUDIO;
using CAM;
using CHAR;
using CUT;
using COMDATA;
using DUNGEON;
using DG.Tweening;
using ENEMY;
using CALBETEC.UI;
using GUILD;
using MAGIC;
using QUEST;
using SYS;
using TMPro;
using UNIQUE;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;

/// <summary>
/// カットシーン用マネージャ
/// </summary>
public partial class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// ユグンの成長コマンド実装計画
    /// </summary>
    private void BoostCharaStatus(ref CharaData charaData)
    {
        // HP growth is floor(Hp × floor × HpBoost); for example Hp 100 on floor 5 with HpBoost
        // 0.02 gives 10, which is added to both current and maximum HP so the character stays at
        // the same fill level.
        int Floor = _saveData.currentDungeon.CurrentFloor;
        float HpBoost = _systemVariableMaster.mUGENPrm.pTAddStatusBoost.HpBoost;
        int HpGrowth = (int)Mathf.Floor(charaData.Hp * Floor * HpBoost);

        charaData.currentHp += HpGrowth;
        charaData.Hp += HpGrowth;
        // 構えカード獲得
        // 獲得可能枚数を計算
        int CardGet =
            Interpolate(
                _saveData.currentDungeon.CurrentFloor,
                _systemVariableMaster.mUGENPrm.pTAddStatusBoost.BoostCardMin,
                _systemVariableMaster.mUGENPrm.pTAddStatusBoost.BoostCardMax);
        List<Ability> abilities = new List<Ability>();
        // Candidate finishers are COMBO_PLUS abilities with a non-empty combo list that are not
        // already in this lacryma's matrix and whose first combo magic belongs to this character.
        foreach (Ability abi in SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES)
        {
            if (abi.eVALUTYPE == EABILITYTYPE.COMBO_PLUS && abi.CONBOs != null && abi.CONBOs.Count != 0 &&
                charaData.PlayerData.currentLacryma.AbilityMatrices.FindIndex(am => am.ID == abi.ID) == -1 &&
                SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs
                    .Find(mg => mg.ID == abi.CONBOs[0]).eCHARAID == charaData.PlayerData.eCHARAID)
            {
                abilities.Add(abi);
            }
        }

        int rndAbility = 0;
        // The upper bound passed is the candidate count, and the result indexes the candidate list
        // directly.
        rndAbility = FTDRandom.Range(0, abilities.Count);
        Ability FinishAblity = abilities[rndAbility];
        // Matrix slot 13 holds a single finisher: any earlier entry in that slot is removed before
        // the new one is added. The list is then re-sorted by MATRIX_ID, and entries with the -1
        // placeholder are dropped.
        charaData.PlayerData.currentLacryma.AbilityMatrices.RemoveAll(ab => ab.MATRIX_ID == 13);
        AbilityMatrix abilityMatrix = new AbilityMatrix();
        abilityMatrix.MATRIX_ID = 13;
        abilityMatrix.ID = FinishAblity.ID;
        charaData.PlayerData.currentLacryma.AbilityMatrices.Add(abilityMatrix);
        charaData.PlayerData.currentLacryma.AbilityMatrices.Sort((x, y) => x.MATRIX_ID.CompareTo(y.MATRIX_ID));
        charaData.PlayerData.currentLacryma.AbilityMatrices.RemoveAll(ab => ab.MATRIX_ID == -1);
        SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().SetAbility(charaData.PlayerData.currentLacryma,
            FinishAblity.ID);
        // Each magic in the finisher's combo becomes its own card with a fresh UID. Deck bonus
        // stats are recomputed after every added card.
        foreach (EMAGICID mag in FinishAblity.CONBOs)
        {
            MagicSlotData magicSlotData = new MagicSlotData();
            magicSlotData.EMAGICID = mag;
            magicSlotData.UID = charaData.PlayerData.GetMagicUid();
            _saveData.SetMagic(charaData.PlayerData.currentLacryma, magicSlotData);
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDeckBonusStatus(charaData);
        }

        for (int i = 0; i < CardGet; i++)
        {
            MagicSlotData magicSlotData = null;
            RewardMagicDiff rewardMagicDiff = null;
            List<EMAGICID> RitualEMAGICIDs = new List<EMAGICID>();

            // Each extra card comes from CheckMagicList for the current quest and difficulty. It
            // receives no reward diff and an empty ritual list.
            magicSlotData = SingletonMonoBehaviour<UtilityManager>.Ins.CheckMagicList(charaData,
                _saveData.currentDungeon.qUESTID, rewardMagicDiff, RitualEMAGICIDs,
                _saveData.tmpQuestData.Difficulty);
            magicSlotData.UID = charaData.PlayerData.GetMagicUid();
            _saveData.SetMagic(charaData.PlayerData.currentLacryma, magicSlotData);
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDeckBonusStatus(charaData);
        }
        // かぶらないように１人ずつアビリティ獲得
        // 獲得可能枚数を計算
        CardGet = 
            Interpolate(
                _saveData.currentDungeon.CurrentFloor,
                _systemVariableMaster.mUGENPrm.pTAddStatusBoost.BoostAbilityMin,
                _systemVariableMaster.mUGENPrm.pTAddStatusBoost.BoostAbilityMax);
        // These matrix slots form the pool. Each iteration draws one slot and removes it from the
        // pool, so no slot is applied twice in one call.
        int[] matrixIds = { 8, 12, 14, 18 };

        for (int j = 0; j < CardGet; j++)
        {
            int rnd = FTDRandom.Range(0, matrixIds.Length);
            EABILITID abilityID = charaData.PlayerData.currentLacryma.AbilityMatrices
                .Find(ab => ab.MATRIX_ID == matrixIds[rnd]).ID;
            List<int> remainingIds = matrixIds.ToList();
            remainingIds.Remove(matrixIds[rnd]);
            matrixIds = remainingIds.ToArray();
            _saveData.SetAbility(charaData.PlayerData.currentLacryma, abilityID);
            Ability ability =
                SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == abilityID);
            // If the ID has no master entry, no stats are applied, but SetAbility above has
            // already been called.
            if (ability == null)
            {
                continue;
            }
            int value = ability.VALUE;
            // Only the listed types change stats. HP raises current and maximum HP; MP raises
            // maximum, current and gain; HEAL raises Luc. DODGE and all other types change nothing
            // here.
            switch (ability.eVALUTYPE)
            {
                case EABILITYTYPE.DODGE:
                    break;
                case EABILITYTYPE.HP:
                    charaData.currentHp += value;
                    charaData.Hp += value;
                    break;
                case EABILITYTYPE.MP:
                    charaData.Mp += value;
                    charaData.currentMp += value;
                    charaData.MpGain += value;
                    break;
                case EABILITYTYPE.ATTACK:
                    charaData.Atk += value;
                    break;
                case EABILITYTYPE.DEFENSE:
                    charaData.Def += value;
                    break;
                case EABILITYTYPE.HEAL:
                    charaData.Luc += value;
                    break;
                default:
                    break;
            }
        }
    }
    
    /// <summary>
    /// Maps a value in the configured BoostFloorMin..BoostFloorMax range linearly onto Min..Max,
    /// rounded to the nearest integer. Values outside the range clamp to Min or Max. For example,
    /// with a floor range of 1..11, input 6 gives t = 0.5, and Min 2, Max 4 yields 3.
    /// </summary>
    public int Interpolate(int inputValue,int Min,int Max)
    {
        Debug.Log($"==> Call Interpolate Input value: {inputValue}");

        // 補間したい範囲をここで定義
        int rangeMax = _systemVariableMaster.mUGENPrm.pTAddStatusBoost.BoostFloorMax;  // 入力値の最大値
        int rangeMin = _systemVariableMaster.mUGENPrm.pTAddStatusBoost.BoostFloorMin;  // 入力値の最小値

        // inputValueが範囲外の場合、すぐにminまたはmaxを返す
        if (inputValue < rangeMin)
        {
            Debug.Log($"Interpolate  Returning Min: {Min}");
            return Min;
        }
        else if (inputValue > rangeMax)
        {
            Debug.Log($"Interpolate Returning Max: {Max}");
            return Max;
        }

        // 入力値を0から1の範囲に正規化する
        float t = (float)(inputValue - rangeMin) / (rangeMax - rangeMin);
        Debug.Log($"Interpolate Normalized t: {t}");

        // minからmaxに線形補間する
        int value = Mathf.RoundToInt(Mathf.Lerp(Min, Max, t));
        Debug.Log($"Interpolate value: {value}");

        return value;
    }
    

    /// <summary>
    /// ネームボードを呼び出す。
    /// </summary>
    private void PlayNameBoard(Behavior b, CHAR.ECHARAID eCHARAID)
    {
        // ネームボードプレイ
        switch (b.NAMEBOARD_ID_DATA.OBJIDTYPE)
        {
            // A player name board uses the character passed in rather than the one in the behavior
            // data, and applies the behavior's Y adjustment, added text and guild settings.
            case CUT.EOBJIDTYPE.PLAYER:
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.SetNameBoard(eCHARAID,
                    b.NAMEBOARD_POS, ENEMY.EENEMYID.EN_ID000, ENAMEBOARDTYPE.CUTCHARA, 0, b.NAMEBOARD_ADJUSTY, b.NAMEBOARD_ADD,
                    b.NAMEBOARD_GUILD);
                break;
            }
            case CUT.EOBJIDTYPE.ENEMY:
            {
                EENEMYID eENEMYID = b.NAMEBOARD_ID_DATA.ENEMYID;
                // EN_CUT_01 is a placeholder that is resolved to the enemy supplied for this cut
                // scene in the manager's input data.
                if (eENEMYID == ENEMY.EENEMYID.EN_CUT_01)
                {
                    eENEMYID = _cutSceneManager_In.CUT_ENEMYID;
                }

                SingletonMonoBehaviour<UtilityManager>.Ins.SetNameBoard(b.NAMEBOARD_ID_DATA.CHARAID,
                    b.NAMEBOARD_POS, eENEMYID, ENAMEBOARDTYPE.ENEMY);
                break;
            }
        }
    }

    /// <summary>
    /// ネームボードを呼び出す。
    /// </summary>
    private void PlayNameBoard(Behavior b)
    {
        // ネームボードプレイ
        switch (b.NAMEBOARD_ID_DATA.OBJIDTYPE)
        {
            // Same as the overload above, except the player character comes from the behavior's
            // own ID data. Object types other than PLAYER and ENEMY show no name board.
            case CUT.EOBJIDTYPE.PLAYER:
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.SetNameBoard(b.NAMEBOARD_ID_DATA.CHARAID,
                    b.NAMEBOARD_POS, ENEMY.EENEMYID.EN_ID000, ENAMEBOARDTYPE.CUTCHARA, 0, b.NAMEBOARD_ADJUSTY, b.NAMEBOARD_ADD,
                    b.NAMEBOARD_GUILD);
                break;
            }
            case CUT.EOBJIDTYPE.ENEMY:
            {
                EENEMYID eENEMYID = b.NAMEBOARD_ID_DATA.ENEMYID;
                if (eENEMYID == ENEMY.EENEMYID.EN_CUT_01)
                {
                    eENEMYID = _cutSceneManager_In.CUT_ENEMYID;
                }

                SingletonMonoBehaviour<UtilityManager>.Ins.SetNameBoard(b.NAMEBOARD_ID_DATA.CHARAID,
                    b.NAMEBOARD_POS, eENEMYID, ENAMEBOARDTYPE.ENEMY);
                break;
            }
        }
    }

    private void PlayCutinText(CutInText cutInText)
    {
        // The cut-in text is parented under the GameManager's sub canvas and centred at its local
        // origin before SetStart receives the text data.
        var Obj = Instantiate(_cutInTextPrefab);
        Obj.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas().transform);
        Obj.transform.localPosition = Vector3.zero;
        Obj.GetComponent<CutInTextManager>().SetStart(cutInText);
    }

    private void FinishDungeon()
    {
        // The dungeon pointer is sent away first, then the Terminate coroutine runs the shutdown.
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
        StartCoroutine(Terminate());
    }

    private Button GetButton(GameObject obj)
    {
        // The ?. operator checks only for a null C# reference, not Unity's overloaded null, so a
        // destroyed object still reaches GetComponent. These three helpers return null only for a
        // null argument or a missing component.
        return obj?.GetComponent<Button>();
    }

    private CanvasGroup GetCanvasGroup(GameObject obj)
    {
        return obj?.GetComponent<CanvasGroup>();
    }

    private CustomButton GetCustomButton(GameObject obj)
    {
        return obj?.GetComponent<CustomButton>();
    }

    private IEnumerator CoRepeatSE(Behavior behavior)
    {
        // Plays the sound SE_LOOP_COUNT times with SE_LOOP_DURATION seconds after each play,
        // including after the last one. A count of zero or less plays nothing.
        for (var i = 0; i < behavior.SE_LOOP_COUNT; i++)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(behavior.ESE);
            yield return new WaitForSeconds(behavior.SE_LOOP_DURATION);
        }
    }

    private IEnumerator CoSetTargetCamera(Behavior behavior)
    {
        GameObject targetObject = null;
        switch (behavior.CAMERA_TARGET)
        {
            // Only NONE resolves a target, from SETCAMERA_ID and BSEQ. TOP and any other value
            // leave the camera as it is but still wait out the duration.
            case ECAMERAPOS.NONE:
            {
                GameObject obj = GetObj(behavior.SETCAMERA_ID, behavior.BSEQ);
                if (obj != null)
                {
                    targetObject = obj;
                }

                break;
            }
            case ECAMERAPOS.TOP:
                break;
        }

        if (targetObject != null)
        {
            // The camera is reset before the single zoom target is added, so earlier targets do
            // not stay in the framing.
            _battleCamera.ReSetCamera();
            _battleCamera.AddZoomCameraTargetOne(targetObject, behavior.SETCAMERA_PROCAMERA);
        }

        // The behavior sequence stays held until the camera duration has passed, then it is
        // released and advanced.
        yield return new WaitForSeconds(behavior.SETCAMERADURATION);
        BehaviorWait = false;
        NextBehavior();
    }

    private void OpenDoor(EGUILDID eGUILDID, EQUESTTYPE eQUESTTYPE)
    {
        // The guild and quest type are passed to the character-select screen. The OK sound plays
        // before that screen opens.
        CharaSelectManager_in param = new CharaSelectManager_in();
        param.eGUILDID = eGUILDID;
        param.eQUESTTYPE = eQUESTTYPE;
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.OK, true);

        SingletonMonoBehaviour<GameManager>.Ins.OpenCharaSelectScreen(param);
    }

    private void OpenDungeonScreen(EQUESTID eQUESTID, ECHARAID eCHARAID, bool tutorialFlg = false)
    {
        //ダンジョンへのドア
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        DungeonManager_In param = new DungeonManager_In();
        param.eQUESTID = eQUESTID;
        // The default difficulty and start floor both come from the quest master entry for
        // eQUESTID, which is looked up twice.
        param.eDEFFID = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests
            .Find(quest => quest.ID == eQUESTID).DEFAULT_DIFFICULTY;
        param.startfloor = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests
            .Find(quest => quest.ID == eQUESTID).StartFloor;
        param.tutorialFlg = tutorialFlg;
        // The party is reset to the single chosen playable character, and the amulet list is
        // rebuilt from that character's equipped amulet IDs after CharaInit has run on the new
        // party.
        _saveData.currentAmulet.Clear();
        _saveData.charaDatas = new List<CharaData>();
        _saveData.charaDatas.Add(_saveData.PlayableCharacters
            .Find(charaData => charaData.PlayerData.eCHARAID == eCHARAID));
        SingletonMonoBehaviour<UtilityManager>.Ins.CharaInit(_saveData.charaDatas);
        foreach (EAMULETID eAMULETID in _saveData.charaDatas
                     .Find(charaData => charaData.PlayerData.eCHARAID == eCHARAID).PlayerData.EAMULETIDs)
        {
            AmuletData amuletdata = new AmuletData();
            amuletdata.eAMULETID = eAMULETID;
            _saveData.currentAmulet.Add(amuletdata);
        }

        // The BD UI screen is opened before the dungeon screen that receives the parameters.
        SingletonMonoBehaviour<GameManager>.Ins.OpenBDUIScreen();
        SingletonMonoBehaviour<GameManager>.Ins.OpenDungeonScreen(param);
    }

    /// <summary>
    /// QAイベントで生成したボタンの消去する
    /// </summary>
    private void QaButtonClean()
    {
        // Destroys every generated question button and empties the list, so a later clean-up finds
        // nothing stale.
        _qaButtnList.ForEach((qa) => { Destroy(qa); });
        _qaButtnList.Clear();
    }

    /// <summary>
    /// 攻撃タイミングボタンを消去する
    /// </summary>
    private IEnumerator TimingButtonClean(float wait = 1)
    {
        //攻撃結果表示時間は何秒だろうね
        yield return new WaitForSeconds(wait);
        // The buttons stay on screen for the wait period, 1 second by default and 0.5 after a
        // timing press, before they are destroyed.
        _timingButtnList.ForEach((tb) => { Destroy(tb); });
        _timingButtnList.Clear();
    }

    ///<summary>
    ///ユニークアイテムゲットモーション
    ///</summary>
    private void OpenUniqueItem()
    {
        // The unique item is identified by quest, floor and position in the current dungeon. Its
        // amulet is granted, and its ID is recorded in the save data.
        UniqueItemData uniqueItemData = new UniqueItemData();
        uniqueItemData.QuestID = _saveData.currentDungeon.qUESTID;
        uniqueItemData.Floor = _saveData.currentDungeon.CurrentFloor;
        uniqueItemData.Adrees = _saveData.currentDungeon.CurrentPos;
        UniqueItem uniqueItem = SingletonMonoBehaviour<GameManager>.Ins.uniqueItemMaster.UniquItems.Find(
            (u) => u.UniqueItemData.QuestID == uniqueItemData.QuestID &&
                   u.UniqueItemData.Floor == uniqueItemData.Floor && u.UniqueItemData.Adrees == uniqueItemData.Adrees);
        SingletonMonoBehaviour<AmuletEffectManager>.Ins.GetAmulet(uniqueItem.eAMULETID);
        _saveData.uniqueItems.Add(uniqueItem.ID);
    }

    /// <summary>
    /// 画面に出てくるボタンとかそういう奴
    /// </summary>
    private void TouchQAButton(CutButtonData cutButtonData)
    {
        // A cost of ITEM falls back to LACRIMA when the player holds no items, and that fallback
        // cost is then checked and paid.
        _eventActionSE_MuteFLG = false;
        var eCOST = cutButtonData.ECOST;
        //アイテムがゼロの場合はラクリマ取り出し状態にする
        if (eCOST == ECOST.ITEM &&
            SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().itemDatas.Count() == 0)
        {
            eCOST = ECOST.LACRIMA;
        }

        switch (eCOST)
        {
            case ECOST.JEWEL:
                // If any cost check fails, the cancel sound plays and the method returns before
                // anything changes, so the buttons remain and the sequence keeps waiting. ITEM has
                // no check here.
                if (_saveData.JEWEL < cutButtonData.COST_VALUE)
                {
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.CANCEL, true);
                    Debug.Log("JEWEL　lack of cost");
                    return;
                }

                break;
            case ECOST.LANTAN:
                if (_saveData.currentDungeon.CurrentLantan < cutButtonData.COST_VALUE)
                {
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.CANCEL, true);
                    Debug.Log("LANTAN　lack of cost");
                    return;
                }

                break;
            case ECOST.LACRIMA:
                int LifeNum = 0;
                // Available life lacryma is the Number of the first LIFE entry, or 0 when there is
                // none.
                if (_saveData.lacrimaDatas.Count(l => l.eLACRIMAID == LA.ELACRIMAID.LIFE) > 0)
                {
                    LifeNum = _saveData.lacrimaDatas.Find(l => l.eLACRIMAID == LA.ELACRIMAID.LIFE).Number;
                }

                if (LifeNum < cutButtonData.COST_VALUE)
                {
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.CANCEL, true);
                    Debug.Log("LACRIMA　lack of cost");
                    return;
                }

                break;
        }

        // Past this point the choice is committed: the buttons are removed, the wait flag is
        // cleared and the cost is paid.
        QaButtonClean();
        BehaviorWait = false;
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.OK, true);
        switch (eCOST)
        {
            case ECOST.JEWEL:
                _saveData.JEWEL -= cutButtonData.COST_VALUE;
                break;
            case ECOST.LANTAN:
                _saveData.currentDungeon.CurrentLantan -= cutButtonData.COST_VALUE;
                break;
            case ECOST.LACRIMA:
                // The life cost is sent to the lacryma UI as a negative count with the DECREMENT
                // effect rather than being subtracted from the save data here.
                LacrimaData lacrimaCostData = new LacrimaData();
                lacrimaCostData.eLACRIMAID = LA.ELACRIMAID.LIFE;
                lacrimaCostData.Number = -cutButtonData.COST_VALUE;
                _bDUILacrimaManager = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.LACRIMA)
                    .GetComponent<BDUILacrimaManager>();
                _bDUILacrimaManager.GetLacrima(lacrimaCostData, EFFECTTYPE.DECREMENT);
                break;
            case ECOST.ITEM:
                // The ITEM cost drops the item at index 0.
                _bDUiItem.GetComponent<BDUIItemManager>().DropItem(0);
                break;
        }

        // A zero PIUPBDUI_OFF_DURATION hides the pick-up UI at once. Any other value delays it by
        // the shared BDUIPickUpWait, not by the duration value itself.
        if (cutButtonData.PIUPBDUI_OFF_DURATION == 0)
        {
            BDUIPickUpOFF();
        }
        else
        {
            StartCoroutine(BDUIPickUpOFF(_screenCutVariable.BDUIPickUpWait));
        }

        // The sub-cut is inserted before NextBehavior runs, so the next behavior taken is the
        // first one of the chosen sub-cut.
        AddSubCut(cutButtonData.SUBCUTPROBs);

        NextBehavior();
    }

    /// <summary>
    /// Passing true locks this cut-scene UI and the screen-specific controls for eSCREENCUT, then
    /// backs up the event system. Passing false undoes this in reverse order, restores the event
    /// system and re-registers the cut-scene shortcuts. Callers should pass the same eSCREENCUT for
    /// both calls.
    /// </summary>
    public void SubScreenInitialize(bool flg, COMDATA.ESCREENCUT eSCREENCUT = COMDATA.ESCREENCUT.NONE)
    {
        if (flg)
        {
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            _cutUiObjectGroup.GetComponent<CanvasGroup>().interactable = false;
            _cutUiObjectGroup.GetComponent<CanvasGroup>().blocksRaycasts = false;
            gameObject.GetComponent<CanvasGroup>().interactable = false;
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            switch (eSCREENCUT)
            {
                // At a bonfire, the menu and item panels are made non-interactive and then hidden.
                // The restore branch shows them again before re-enabling them.
                case COMDATA.ESCREENCUT.BONFIRE:
                    GetCanvasGroup(_bDUIMenu).interactable = false;
                    GetCanvasGroup(_bDUIMenu).blocksRaycasts = false;
                    GetCanvasGroup(_bDUiItem).interactable = false;
                    GetCanvasGroup(_bDUiItem).blocksRaycasts = false;
                    _bDUiItem.SetActive(false);
                    _bDUIMenu.SetActive(false);
                    break;
                case COMDATA.ESCREENCUT.SHOP:
                    _buttonShopBuy.GetComponent<Button>().interactable = false;
                    _buttonShopClose.GetComponent<Button>().interactable = false;
                    break;
            }

            SingletonMonoBehaviour<UtilityManager>.Ins.BackUpEventSystem();
        }
        else
        {
            switch (eSCREENCUT)
            {
                case COMDATA.ESCREENCUT.BONFIRE:
                    _bDUiItem.SetActive(true);
                    _bDUIMenu.SetActive(true);
                    GetCanvasGroup(_bDUIMenu).interactable = true;
                    GetCanvasGroup(_bDUIMenu).blocksRaycasts = true;
                    GetCanvasGroup(_bDUiItem).interactable = true;
                    GetCanvasGroup(_bDUiItem).blocksRaycasts = true;
                    break;
                case COMDATA.ESCREENCUT.SHOP:
                    _buttonShopBuy.GetComponent<Button>().interactable = true;
                    _buttonShopClose.GetComponent<Button>().interactable = true;
                    break;
            }

            // After the depth switch and input are restored, shortcuts are cleared before
            // CutSceneShortCut registers the cut-scene ones, so the sub-screen's shortcuts do not
            // remain.
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
            gameObject.GetComponent<CanvasGroup>().interactable = true;
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            _cutUiObjectGroup.GetComponent<CanvasGroup>().interactable = true;
            _cutUiObjectGroup.GetComponent<CanvasGroup>().blocksRaycasts = true;
            SingletonMonoBehaviour<UtilityManager>.Ins.RestorationEventSystem();
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            CutSceneShortCut();
        }
    }

    /// <summary>
    /// A lighter restore: it leaves the screen-specific controls and this object's raycast blocking
    /// unchanged, clears shortcuts and registers no cut-scene shortcuts.
    /// </summary>
    public void SubScreenInitializeSkipShortCut()
    {
        SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
        gameObject.GetComponent<CanvasGroup>().interactable = true;
        _cutUiObjectGroup.GetComponent<CanvasGroup>().interactable = true;
        _cutUiObjectGroup.GetComponent<CanvasGroup>().blocksRaycasts = true;
        SingletonMonoBehaviour<UtilityManager>.Ins.RestorationEventSystem();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
    }

    /// <summary>
    /// Like SubScreenInitializeSkipShortCut, but it keeps the current shortcuts and re-registers
    /// the cut-scene ones through CutSceneShortCut.
    /// </summary>
    public void SubScreenInitializeSkipShortCutCancel()
    {
        SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
        gameObject.GetComponent<CanvasGroup>().interactable = true;
        _cutUiObjectGroup.GetComponent<CanvasGroup>().interactable = true;
        _cutUiObjectGroup.GetComponent<CanvasGroup>().blocksRaycasts = true;
        SingletonMonoBehaviour<UtilityManager>.Ins.RestorationEventSystem();
        CutSceneShortCut();
    }

    private void TouchTimingButton(TimingButtonData cutTimingButtonData, GameObject button)
    {
        float ButtonResult = 0;
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        // Disabling the Button component blocks a second press while the gauge result is read
        // through Stop.
        button.GetComponent<Button>().enabled = false;
        ButtonResult = button.GetComponent<CutButtonManager>().Stop();
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.ACTION, true);
        StartCoroutine(TimingButtonClean(0.5f));
        BehaviorWait = false;
        StartCoroutine(BDUIPickUpOFF(_screenCutVariable.BDUIPickUpWait));
        if (cutTimingButtonData.TTIMINGs != null && cutTimingButtonData.TTIMINGs.Count > 0)
        {
            //タイミング見て小さい順からソートかける
            //次課の取得タイミングを参照して分岐呼び出し開始
            int index = 0;
            // Counts the thresholds below the result in ascending order, then steps back one. For
            // example, gauges 0.2, 0.5 and 0.8 with a result of 0.6 count 2, giving index 1. A
            // result below every gauge gives index 0, and a result above every gauge gives the
            // last entry.
            foreach (var tt in cutTimingButtonData.TTIMINGs.OrderBy(x => x.TIMINGGAGE))
            {
                // 取得したタイミングが基準値以下なら現在のindexを取得
                if (tt.TIMINGGAGE < ButtonResult)
                {
                    index += 1;
                }
                else
                {
                    // 基準値を上回ったらbreak
                    break;
                }
            }

            if (index > 0)
            {
                index -= 1;
            }

            // The index is applied to TTIMINGs in the same ascending order, so the result above
            // selects the 0.5 entry.
            AddSubCut(cutTimingButtonData.TTIMINGs.OrderBy(x => x.TIMINGGAGE).ElementAt(index).SUBCUTPROBs);
        }


        NextBehavior();
    }

    /// <summary>
    /// Picks one sub-cut from the PROB values through UtilityManager.Choose, records its ID in
    /// ResumeCutIDs and inserts clones of its behaviors into CUTDATA.
    /// </summary>
    private void AddSubCut(List<SubCutProb> subCutProbs, int indexAdjust = 0)
    {
        List<float> propList = new List<float>();
        // プロブリストに値追加
        subCutProbs.ForEach((sp) => { propList.Add(sp.PROB); });
        int rendomindex = SingletonMonoBehaviour<UtilityManager>.Ins.Choose(propList);
        Debug.Log(rendomindex);
        List<Behavior> subBehaviors = _cutSceneMaster.CSs
            .Find(obj => obj.ID == subCutProbs[rendomindex].SUBCUTID).BEHAVIORs;
        Debug.Log($"抽選されたSUBCUTID :{subCutProbs[rendomindex].SUBCUTID}");
        Debug.Log($"SUBCUT Count :{subBehaviors.Count}");
        Debug.Log($"BehaviorIndex:{BehaviorIndex}");
        Debug.Log($"CUTDATA Count :{CUTDATA.BEHAVIORs.Count}");
        _cutScrreenSave.ResumeCutIDs.Add(subCutProbs[rendomindex].SUBCUTID);
        // Clones are inserted in order starting at BehaviorIndex. For example, with BehaviorIndex
        // 5 and three sub-behaviors, they occupy 5, 6 and 7, and the behaviors previously from 5
        // onward move up by three.
        int insertIndex = BehaviorIndex;
        foreach (Behavior subBehavior in subBehaviors)
        {
            Behavior clone = subBehavior.Clone();
            // When the list is shorter than the insert position, the clone is appended at the end
            // instead.
            if (CUTDATA.BEHAVIORs.Count < insertIndex)
            {
                CUTDATA.BEHAVIORs.Add(clone);
            }
            else
            {
                CUTDATA.BEHAVIORs.Insert(insertIndex + indexAdjust, clone);
            }

            Debug.Log($"Index:{insertIndex}");
            Debug.Log($"CUTDATA Count :{CUTDATA.BEHAVIORs.Count}");
            insertIndex++;
        }
    }

    /// <summary>
    /// 任意のオブジェクトを返す
    /// </summary>
    public GameObject GetObj(CHAR.ECHARAID id)
    {
        GameObject obj = null;
        Debug.Log($"CHARADATA :{id}");
        // Besides finding the first player entry with this ID, this makes the object's CanvasGroup
        // interactable and raycast-blocking.
        obj = OBJLISTs.Find(ol => ol.OBJIDTYPE == CUT.EOBJIDTYPE.PLAYER && ol.ID == (int)id).OBJ;

        var cg = GetCanvasGroup(obj);
        cg.interactable = true;
        cg.blocksRaycasts = true;
        return obj;
    }

    public void PTMemberDestroy(CHAR.ECHARAID eCHARAID)
    {
        // Matches on the numeric ID alone, whatever the OBJIDTYPE, and destroys the first match.
        GameObject obj = OBJLISTs
            .Find(ol => ol.ID == (int)eCHARAID).OBJ;
        Destroy(obj);
    }

    private GameObject GetObj(int BSEQ = 0)
    {
        // Returns the first entry with this BSEQ. The default 0 matches entries whose BSEQ is 0.
        GameObject obj = OBJLISTs.Find(ol => ol.BSEQ == BSEQ).OBJ;
        return obj;
    }

    /// <summary>
    /// 任意のオブジェクトを返す
    /// </summary>
    public GameObject GetObj(ID_DATA id, int BSEQ = 0)
    {
        CHAR.ECHARAID GetID(CharaData chara)
        {
            return chara.PlayerData.eCHARAID;
        }

        GameObject obj = null;

        // CH_MAIN resolves to the save data's main character and returns immediately, so BSEQ is
        // ignored in that case.
        if (id.OBJIDTYPE == CUT.EOBJIDTYPE.PLAYER && id.CHARAID == CHAR.ECHARAID.CH_MAIN)
        {
            CharaData charaData = _saveData.GetMainCharaData();
            Debug.Log($"CHARADATA :{charaData.PlayerData.eCHARAID}");
            return OBJLISTs.Find(ol =>
                    ol.OBJIDTYPE == CUT.EOBJIDTYPE.PLAYER && ol.ID == (int)charaData.PlayerData.eCHARAID)
                .OBJ;
        }

        // The BSEQ match is replaced by every branch below except CH_PTSEQ_1 and CH_PTSEQ_2 when
        // the party is too small, and object types not listed in the switch.
        if (BSEQ != 0)
        {
            obj = OBJLISTs.Find(ol => ol.BSEQ == BSEQ).OBJ;
        }

        switch (id.OBJIDTYPE)
        {
            case CUT.EOBJIDTYPE.PLAYER:
                switch (id.CHARAID)
                {
                    // CH_PTSEQ_1 and CH_PTSEQ_2 mean the second and third party members (indexes 1
                    // and 2), used only when the party is that large.
                    case CHAR.ECHARAID.CH_PTSEQ_1:
                    {
                        if (2 <= _saveData.charaDatas.Count)
                        {
                            obj = GetObj(GetID(_saveData.charaDatas[1]));
                        }

                        break;
                    }
                    case CHAR.ECHARAID.CH_PTSEQ_2:
                    {
                        if (3 <= _saveData.charaDatas.Count)
                        {
                            obj = GetObj(GetID(_saveData.charaDatas[2]));
                        }

                        break;
                    }
                    default:
                    {
                        // Other player IDs are first mapped through GetCharaID.
                        obj = GetObj(GetCharaID(id.CHARAID));
                    }
                        break;
                }

                break;
            case CUT.EOBJIDTYPE.ENEMY:
                obj = OBJLISTs.Find(ol => ol.OBJIDTYPE == CUT.EOBJIDTYPE.ENEMY && ol.ID == (int)id.ENEMYID).OBJ;
                break;
            case CUT.EOBJIDTYPE.OBJECT:
                obj = OBJLISTs.Find(ol => ol.OBJIDTYPE == CUT.EOBJIDTYPE.OBJECT && ol.ID == (int)id.OBJID).OBJ;
                break;
            case CUT.EOBJIDTYPE.FX:
                obj = OBJLISTs.Find(ol => ol.OBJIDTYPE == CUT.EOBJIDTYPE.FX && ol.ID == (int)id.FXID).OBJ;
                break;
        }

        return obj;
    }

    /// <summary>
    /// CharDataから名前取得
    /// </summary>
    private string GetCharaName(Behavior behavior)
    {
        // Stays empty when no talker object is found. A player talker yields its ECHARAID enum
        // name, and any other chara type yields the fixed "CH_Enemy".
        string name = "";
        GameObject talker = GetObj(behavior.TALK_ID, behavior.BSEQ);
        if (talker != null)
        {
            // The name is taken from the CharaData held by the talker's CutSceneActionManager.
            CutSceneActionManager actionPattern = talker.GetComponent<CAM.CutSceneActionManager>();
            CHAR.CharaData charaData = actionPattern.charaData;

            if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                name = charaData.PlayerData.eCHARAID.ToString();
            }
            else
            {
                name = "CH_Enemy";
            }
        }

        return name;
    }
}
