/*
 * Carries out the loss, heal and rest steps of a cut scene's behavior sequence. Each Lost method
 * works out an amount from the save data, opens a localized OK dialog through UtilityManager, and
 * leaves the change to the dialog's OK listeners. There the matching End method writes the save
 * data, plays the status UI animation, clears BehaviorWait and calls NextBehavior so the sequence
 * can continue. Bonfire and labyrinth choices spend currentDungeon.SelectCost through a Yes/No
 * dialog. The labyrinth path also hides this manager, opens a child cut scene through GameManager,
 * and when that scene ends restores the camera, cinematic flag and UI it saved before opening. The
 * remaining helpers fire animator triggers, close the screen, open the rest screen for one
 * character, look up magic level variants by ID prefix, and end battles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using CHAR;
using static RestManager;
using COMDATA;
using CALBETEC.UI;
using System.Linq;
using DG.Tweening;
using AUDIO;
using UnityEngine.EventSystems;
using TMPro;
using CUT;
using CAM;
using CINEMA;

public partial class CutSceneManager : MonoBehaviour
{
    #region LOGIC
    /// <summary>
    /// Every party member is revived by clearing DeathFlg, then gains the heal amount that
    /// UtilityManager computes from healrate, currentHp and Hp. Unlike the Lost steps, the change
    /// applies at once with no dialog, and the sequence advances at the end of this method.
    /// </summary>
    private void HealHPEnd(float healrate)
    {
        DisplayBDUi(EUIOBJ.CHARASTATUS);

        _saveData.charaDatas.ForEach(C =>
        {
            C.DeathFlg = false;

            int healValue = SingletonMonoBehaviour<UtilityManager>.Ins.GetHealValue(false, healrate, C.currentHp, C.Hp);

            C.currentHp += healValue;
        });

        //音は一回でいい
        AudioManager.Ins.PlaySE(ESE.REST_HEAL);

        StartCoroutine(CoVolume(_screenCutVariable.HEAL_VOLUMEPARMS, _screenCutVariable.HEAL_VOLUM_DURATION));

        _bDUIManager.GetBDUIStatusPrefabs().ForEach(s =>
        {
            s.GetComponent<BDUIStatusManager>().GlowHp();
        });

        BehaviorWait = false;
        NextBehavior();
    }

    private void LostMAXHP(Behavior b)
    {
        // The loss is max HP times LOST_MAXHP_VALUE, rounded down; for example, Hp 57 with 0.1
        // gives 5. It is worked out once here, so the dialog text and LostMAXHPEnd use the same
        // number.
        int lostmaxhp = (int)Mathf.Floor(_saveData.GetMainCharaData().Hp * b.LOST_MAXHP_VALUE);

        UnityEvent CutEndEvent = new UnityEvent();

        UnityEvent OkEvent = new UnityEvent();

        // EventList Set
        OkEvent.AddListener(
            () => {
                SubScreenInitialize(false);
            });
        OkEvent.AddListener(
            () => {
                LostMAXHPEnd(lostmaxhp);
            });

        StringConv sc = new StringConv();

        //Dialogの文面考える
        sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LOST_MAXHP);
        sc.CHARA_NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _saveData.GetMainCharaData().PlayerData.eCHARAID.ToString());
        sc.VALUE = lostmaxhp.ToString();
        string str = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sc);

        // The sub screen opens just before the dialog, and the first OK listener closes it.
        SubScreenInitialize(true, ESCREENCUT.NONE);

        // CutEndEvent has no listeners, so all follow-up work for this dialog runs through
        // OkEvent.
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(str, CutEndEvent, false, OkEvent, null);
    }

    private void LostMAXHP_GETMP(Behavior b)
    {
        // Same flow as LostMAXHP, but the OK handler also grants b.GET_MAXMP_VALUE of max MP. The
        // dialog VALUE shows only the HP loss.
        int lostmaxhp = (int)Mathf.Floor(_saveData.GetMainCharaData().Hp * b.LOST_MAXHP_VALUE);

        UnityEvent CutEndEvent = new UnityEvent();

        UnityEvent OkEvent = new UnityEvent();

        // EventList Set
        OkEvent.AddListener(
            () => {
                SubScreenInitialize(false);
            });
        OkEvent.AddListener(
            () => {
                LostMAXHP_GETMPEnd(lostmaxhp, b.GET_MAXMP_VALUE);
            });

        StringConv sc = new StringConv();

        //Dialogの文面考える
        sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LOST_MAXHP_GETMAXMP);
        sc.CHARA_NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _saveData.GetMainCharaData().PlayerData.eCHARAID.ToString());
        sc.VALUE = lostmaxhp.ToString();
        string str = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sc);

        SubScreenInitialize(true, ESCREENCUT.NONE);

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(str, CutEndEvent, false, OkEvent, null);
    }

    /// <summary>
    /// Solo variant of LostHP. It takes val of the main character's current HP, rounded half away
    /// from zero: 37 at 0.2 is 7.4, which gives 7.
    /// </summary>
    private void LostHP_SOLO(float val = 0.2f)
    {
        Debug.Log("=> Call LostHP_SOLO");

        //ソロ時は死んでいたら何もしない
        if(_saveData.GetMainCharaData().DeathFlg)
        {
            // A dead main character gets no dialog and no damage. Only the status UI is shown and
            // BehaviorWait is cleared; NextBehavior is not called here.
            Debug.Log("LostHP_SOLO Main Chara Death");
            DisplayBDUi(EUIOBJ.CHARASTATUS);
            BehaviorWait = false;
            return;
        }

        int damage = (int)Float_Ex.Round(_saveData.GetMainCharaData().currentHp * val, 0, MidpointRounding.AwayFromZero);

        //HPが0になったらヤバい
        if (_saveData.GetMainCharaData().currentHp - damage <= 0)
        {
            // This keeps the character at exactly 1 HP. For example, currentHp 3 with val 1.0
            // gives damage 3, which would reach 0, so damage becomes 2.
            damage = _saveData.GetMainCharaData().currentHp - 1;
        }

        UnityEvent CutEndEvent = new UnityEvent();

        UnityEvent OkEvent = new UnityEvent();

        // EventList Set
        OkEvent.AddListener(
            () => {
                SubScreenInitialize(false);
            });

        StringConv sc = new StringConv();

        //Dialogの文面考える
        sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HP_LOST);
        sc.CHARA_NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _saveData.GetMainCharaData().PlayerData.eCHARAID.ToString());
        sc.VALUE = damage.ToString();
   
        // The closure reads damage after the clamp, so LostHPEnd subtracts the same value the
        // dialog shows.
        OkEvent.AddListener(
            () => {
                LostHPEnd(damage);
            });

        string str = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sc);

        SubScreenInitialize(true, ESCREENCUT.NONE);

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(str, CutEndEvent, false, OkEvent, null);
    }

    private void LostHP(float val = 0.2f)
    {
        // Damage uses the same rounding and 1-HP floor as LostHP_SOLO, but this precomputed value
        // is used only in the single-character branch below.
        int damage = (int)Float_Ex.Round(_saveData.GetMainCharaData().currentHp * val, 0, MidpointRounding.AwayFromZero);

        //HPが0になったらヤバい
        if (_saveData.GetMainCharaData().currentHp - damage <= 0)
        {
            damage = _saveData.GetMainCharaData().currentHp - 1;
        }

        UnityEvent CutEndEvent = new UnityEvent();

        UnityEvent OkEvent = new UnityEvent();

        // EventList Set
        OkEvent.AddListener(
            () => {
                SubScreenInitialize(false);
            });

        StringConv sc = new StringConv();

        //Dialogの文面考える
        if (_saveData.charaDatas.Count > 1)
        {
            sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HP_LOST_ALL);
            sc.CHARA_NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _saveData.GetMainCharaData().PlayerData.eCHARAID.ToString());
            OkEvent.AddListener(
                () =>
                {
                    LostHPperEnd(val);
                });
        }
        else
        {
            sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HP_LOST);
            sc.CHARA_NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _saveData.GetMainCharaData().PlayerData.eCHARAID.ToString());
            sc.VALUE = damage.ToString();

            OkEvent.AddListener(
                () =>
                {
                    LostHPEnd(damage);
                });
        }

        string str = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sc);

        SubScreenInitialize(true, ESCREENCUT.NONE);

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(str, CutEndEvent, false, OkEvent, null);
    }

    private void LostItem()
    {
        // ITEM Lost Random
        int ran = FTDRandom.Range(0, _saveData.itemDatas.Count());
        // A random slot index picks the item. Its master entry is read before DropItem so that the
        // name shown is the name of the dropped slot.
        ITEM.Item item = SingletonMonoBehaviour<GameManager>.Ins.itemMaster.Items.Find(im => im.ID == _saveData.itemDatas[ran].eITEMID);

        // The item is removed in the item UI before the dialog opens. The OK listeners only close
        // the screen and advance.
        _bDUiItem.GetComponent<BDUIItemManager>().DropItem(ran);

        string itemname = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, item.ID.ToString());

        UnityEvent CutEndEvent = new UnityEvent();

        UnityEvent OkEvent = new UnityEvent();

        // EventList Set
        OkEvent.AddListener(
            () => {
                SubScreenInitialize(false);
            });

        OkEvent.AddListener(
            () => {
                Next();
            });

        StringConv sc = new StringConv();

        //Dialogの文面考える
        sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ITEM_LOST);
        sc.ITEM_NAME = itemname;
        string str = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sc);

        SubScreenInitialize(true, ESCREENCUT.NONE);

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(str, CutEndEvent, false, OkEvent, null);
    }

    private void LostLacrima(float val = 0.25f)
    {
        // Only the first lacrima entry is used. For example, Number 10 at 0.25 is 2.5, which
        // rounds away from zero to 3.
        int count = (int)Float_Ex.Round(_saveData.lacrimaDatas[0].Number * val, 0, MidpointRounding.AwayFromZero);

        UnityEvent CutEndEvent = new UnityEvent();

        UnityEvent OkEvent = new UnityEvent();

        // EventList Set
        OkEvent.AddListener(
            () => {
                SubScreenInitialize(false);
            });
        OkEvent.AddListener(
            () => {
                LostLacrimaEnd(count);
            });

        StringConv sc = new StringConv();

        //Dialogの文面考える
        if (CUTDATA.ID == ECUTID.EVENT_STONE)
        {
            sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LACRIMA_GIVE);
        }
        else
        {
            sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LACRIMA_LOST);
        }

        sc.VALUE = count.ToString();
        string str = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sc);
        SubScreenInitialize(true, ESCREENCUT.NONE);

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(str, CutEndEvent, false, OkEvent, null);
    }

    /// <summary>
    /// Max HP drops first, then current HP is clamped down to it only for a living character, so a
    /// dead main character keeps its currentHp. Only the first status prefab plays DownHp.
    /// </summary>
    private void LostMAXHPEnd(int lost)
    {
        DisplayBDUi(EUIOBJ.CHARASTATUS);

        _saveData.GetMainCharaData().Hp -= lost;

        //コストオーバーしていたら
        if (_saveData.GetMainCharaData().currentHp > _saveData.GetMainCharaData().Hp && _saveData.GetMainCharaData().DeathFlg == false)
        {
            _saveData.GetMainCharaData().currentHp = _saveData.GetMainCharaData().Hp;
        }

        //立ち絵アニメーション見やすくする
        _bDUIManager.GetBDUIStatusPrefabs()[0].GetComponent<BDUIStatusManager>().DownHp();

        BehaviorWait = false;
        NextBehavior();
    }
    /// <summary>
    /// Unlike LostMAXHPEnd, this clamps currentHp whatever DeathFlg is. getmaxmp is added to Mp,
    /// currentMp and MpGain alike, so 20 raises each of them by 20.
    /// </summary>
    private void LostMAXHP_GETMPEnd(int lostmaxhp,int getmaxmp)
    {
        DisplayBDUi(EUIOBJ.CHARASTATUS);

        _saveData.GetMainCharaData().Hp -= lostmaxhp;

        //コストオーバーしていたら
        if (_saveData.GetMainCharaData().currentHp > _saveData.GetMainCharaData().Hp)
        {
            _saveData.GetMainCharaData().currentHp = _saveData.GetMainCharaData().Hp;
        }

        _saveData.GetMainCharaData().Mp += getmaxmp;
        _saveData.GetMainCharaData().currentMp += getmaxmp;
        _saveData.GetMainCharaData().MpGain += getmaxmp;

        //立ち絵アニメーション見やすくする
        List<GameObject> list = _bDUIManager.GetBDUIStatusPrefabs();

        list[0].GetComponent<BDUIStatusManager>().DownHp();
        list[0].GetComponent<BDUIStatusManager>().GlowMp();

        BehaviorWait = false;
        NextBehavior();
    }

    private void LostHPEnd(int lost)
    {
        // The log line prints HP before the subtraction, which helps check the clamp done in
        // LostHP.
        Debug.Log(string.Format("=> Call LostHPEnd Hp {0} lost {1}", _saveData.GetMainCharaData().currentHp, lost));

        DisplayBDUi(EUIOBJ.CHARASTATUS);
        _saveData.GetMainCharaData().currentHp -= lost;

        //立ち絵アニメーション見やすくする
        _bDUIManager.GetBDUIStatusPrefabs().ForEach(s =>
        {
            // Only the status prefab whose CharaSEQ matches the main character's SEQ shows the HP
            // drop.
            if( s.GetComponent<BDUIStatusManager>().CharaSEQ == _saveData.GetMainCharaData().SEQ)
            {
                s.GetComponent<BDUIStatusManager>().DownHp();
            }
        });

        BehaviorWait = false;
        NextBehavior();
    }

    /// <summary>
    /// The loss is worked out again for each living character from its own currentHp, with the same
    /// rounding and 1-HP floor as LostHP. At late 0.2, 50 HP loses 10 and 12 HP loses 2; dead
    /// characters are skipped.
    /// </summary>
    private void LostHPperEnd(float late)
    {
        DisplayBDUi(EUIOBJ.CHARASTATUS);
        //死んでいないキャラのみダメージを与える
        foreach (var C in _saveData.charaDatas)
        {
            if (!C.DeathFlg)
            {
                int damage = (int)Float_Ex.Round(C.currentHp * late, 0, MidpointRounding.AwayFromZero);

                //HPが0になったらヤバい
                if (C.currentHp - damage <= 0)
                {
                    damage = C.currentHp - 1;
                }

                C.currentHp -= damage;
            }
        }

        //立ち絵アニメーション見やすくする
        _bDUIManager.GetBDUIStatusPrefabs().ForEach(s =>
        {
            // Every status prefab plays DownHp, including those of characters skipped above.
            s.GetComponent<BDUIStatusManager>().DownHp();
        });

        BehaviorWait = false;
        NextBehavior();
    }

    /// <summary>
    /// The loss is passed as a LIFE LacrimaData with a negative Number and handed to the lacrima UI
    /// as a DECREMENT. This method itself writes nothing to lacrimaDatas.
    /// </summary>
    private void LostLacrimaEnd(int lost)
    {
        DisplayBDUi(EUIOBJ.LACRIMA);

        //　Set　Lacrima EventTYPE
        LacrimaData ld = new LacrimaData();
        ld.eLACRIMAID = LA.ELACRIMAID.LIFE;
        ld.Number = -lost;

        //　new UI prefab object
        _bDUILacrimaManager = BDUIManager.Ins.GetUIObject(EUIOBJ.LACRIMA).GetComponent<BDUILacrimaManager>();

        _bDUILacrimaManager.GetLacrima(ld, EFFECTTYPE.DECREMENT);

        BehaviorWait = false;
        NextBehavior();
    }

    /// <summary>
    /// This is the advance step for dialogs whose OK applies no change, such as LostItem.
    /// </summary>
    private void Next()
    {
        BehaviorWait = false;
        NextBehavior();
    }
    #endregion

    #region BONFIER
    /// <summary>
    /// 焚き火選択Rest system
    /// </summary>
    /// <param name="eSCREENCUT"></param>
    private void TouchRest(COMDATA.ESCREENCUT eSCREENCUT)
    {
        // The OK sound plays before the cost and full-HP checks, so a refused touch still makes a
        // sound.
        AudioManager.Ins.PlaySE(ESE.OK);

        //焚き火回数のコストがなくなったら遷移不可
        if (_saveData.currentDungeon.SelectCost <= 0) return;

        //プレイヤーのHPが満タンだった場合において回復できない
        if (SingletonMonoBehaviour<UtilityManager>.Ins.PlayerHpMaxCheck(_saveData.charaDatas))
        {
            ///アイテム機能で変更するかもしれないメッセージを流す
            SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_USEITEM_HPMAX),
            ETEXTTYPE.WARNING,
            2f, _systemVariableMaster.ScreenRest.restVariable.MSG_ADJUST);
            // After the warning, no dialog opens and no cost is spent.
            return;
        }

        SubScreenInitialize(true, eSCREENCUT);

        //Dialog→Yes or No部分のEvent処理

        // before Dialog execution process 
        UnityEvent YesEvent = new UnityEvent();

        // Yes runs in this order: spend one bonfire cost, heal by the quest difficulty's Rest
        // rate, then start TouchClose with 1.5.
        YesEvent.AddListener(
            () => {
                BonFireCost();
            });

        YesEvent.AddListener(
            () => {
                PlayerHeal(_saveData.tmpQuestData.Difficulty.Rest, true);
            });

        YesEvent.AddListener(
            () => {
                StartCoroutine(TouchClose(1.5f));
            });

        // after Dialog execution process 
        UnityEvent NoEvent = new UnityEvent();

        // No only closes the sub screen, so the cost is kept.
        NoEvent.AddListener(
            () => {
                SubScreenInitialize(false, eSCREENCUT);
            });

        StringConv sc = new StringConv();

        //Yes Noダイアログの文面考える
        sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BONFIRE_SELECT_HEAL);

        // Rest is stored as a fraction and shown as a percent; for example, 0.5 displays as 50.
        sc.VALUE = (_saveData.tmpQuestData.Difficulty.Rest * 100f).ToString();

        string str = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sc);

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(str, YesEvent, false, null, NoEvent, false);
    }

    /// <summary>
    /// 焚き火回回数減らす
    /// </summary>
    private void BonFireCost()
    {
        // There is no lower bound here. TouchRest and OpenSubCutScreenCostCheck both return early
        // when SelectCost is 0 or less, before their Yes events can reach this.
        _saveData.currentDungeon.SelectCost--;
    }

    /// <summary>
    /// 焚き火回数テキスト更新
    /// </summary>
    private void BonfierCostTextUpdate()
    {
        // Requires a TextMeshProUGUI on _textBonfireSelectCount, and shows the remaining count as
        // is.
        _textBonfireSelectCount.GetComponent<TextMeshProUGUI>().text = _saveData.currentDungeon.SelectCost.ToString();
    }
    #endregion

    #region LabiLinth
    /// <summary>
    /// 次の階層へ進む
    /// </summary>
    private void OpenSubCutScreenCostCheck()
    {
        AudioManager.Ins.PlaySE(ESE.OK);

        // A cost of zero or less blocks the labyrinth talk, just as it blocks the bonfire.
        if (_saveData.currentDungeon.SelectCost <= 0) return;

        // The cut ID is chosen before the dialog opens, so the Yes handler opens that scene. With
        // no talk to draw (NONE) nothing opens and no action is spent.
        ECUTID eCUTID = GetLabiCutID();
        if (eCUTID == ECUTID.NONE) return;

        //選択RayCastをfalseに
        _bDUiItem.GetComponent<CanvasGroup>().interactable = false;
        _bDUiItem.GetComponent<CanvasGroup>().blocksRaycasts = false;

        SubScreenInitialize(true);

        // screen close  process 
        UnityEvent CutEndEvent = new UnityEvent();

        // CutEndEvent goes to OpenSubCutScreen, which adds its own close and restore listeners
        // after this one. When the child scene ends, TouchClose therefore runs first.
        CutEndEvent.AddListener(
            () => {
                TouchClose();
            });

        // before Dialog execution process 
        UnityEvent YesEvent = new UnityEvent();

        YesEvent.AddListener(
            () => {
                BonFireCost();
            });

        // The cost is spent before the child scene opens. Clearing shortcuts, hiding the name
        // board and the skip-shortcut setup follow in that order.
        YesEvent.AddListener(
            () => {
                // next screen open
                OpenSubCutScreen(eCUTID, CUT_MASTER_TYPE.LABI, CutEndEvent, _cutSceneManager_In.QUESTTYP);
            });

        YesEvent.AddListener(
            () => {
                CALBETEC.UI.ShortCutUIManager.Ins.ClearShortCut();
            });

        YesEvent.AddListener(
            () => {
                UtilityManager.Ins.AwayNameBoard();
            });

        YesEvent.AddListener(
            () => {
                SubScreenInitializeSkipShortCut();
            });

        // after Dialog execution process 
        UnityEvent NoEvent = new UnityEvent();

        NoEvent.AddListener(
            () => {
                // The cancel path leaves SelectCost unchanged because BonFireCost is only in
                // YesEvent.
                SubScreenInitializeSkipShortCutCancel();
            });

        //ダイアログの文面考える
        string str = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BONFIRE_SELECT_LABITALK);

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(str, YesEvent, false, null, NoEvent, false);
    }

    /// <summary>
    /// Camera position and size, and later the cinematic flag, are saved before the child scene
    /// opens, because EndSubCutScreen restores them from these saved values. The listeners are
    /// appended to the caller's EndEvent, so any listeners the caller added run before them.
    /// </summary>
    private void OpenSubCutScreen(ECUTID eCUTID, CUT_MASTER_TYPE cUT_MASTER_TYPE, UnityEvent EndEvent, QUEST.EQUESTTYPE eQUESTTYPE = QUEST.EQUESTTYPE.NONE)
    {
        //キャラステータスの非表示から始まるムービーもあるので
        _tmpCameraPosition = _battleCamera.GetCameraLocalPosition();
        _tmpOrthographicSize = _battleCamera.GetCameraSize();

        CutSceneManager_in cutscene_in = new CutSceneManager_in();

        EndEvent.AddListener(
            () => {
                SubScreenInitialize(false);
            });

        //現在Cinema状態かどうか保存する
        bool flg = SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematicFlg;

        // flg is read now, before the child scene can change it, and the closure keeps it so the
        // end event restores the cinematic state from before the scene.
        EndEvent.AddListener(
            () =>
            {
                EndSubCutScreen(flg);
            });

        // Only MULTI quests add a listener that hides the lantern UI on return. SOLO, MUGEN and
        // all other types add nothing.
        switch(eQUESTTYPE)
        {
            case QUEST.EQUESTTYPE.MULTI:

                EndEvent.AddListener(
                    () =>
                    {
                        BDUIManager.Ins.GetUIObject(EUIOBJ.LANTERN).SetActive(false);
                    });
                break;

            case QUEST.EQUESTTYPE.SOLO:
            case QUEST.EQUESTTYPE.MUGEN:
                break;
        }

        // The entry data carries the ID, the end event with all its listeners, and the master type
        // that GameManager uses to open the scene.
        cutscene_in.eCUTID1 = eCUTID;
        cutscene_in.EndEvent = EndEvent;
        cutscene_in.cUT_MASTER_TYPE = cUT_MASTER_TYPE;

        SubScreenInitialize(true);
        CALBETEC.UI.ShortCutUIManager.Ins.ClearShortCut();

        //深度被りするので外部からアクセス
        SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutscene_in);

        // UI switching 
        _cutUiObjectGroup.SetActive(false);
        // This manager and its UI group are turned off only after OpenCutScene has been called.
        // EndSubCutScreen turns both back on.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes OpenSubCutScreen: it reactivates the UI, then restores the cinematic flag and camera,
    /// and re-enables lights and shortcuts.
    /// </summary>
    private void EndSubCutScreen(bool flg)
    {
        // UI Active 
        _cutUiObjectGroup.SetActive(true);
        gameObject.SetActive(true);

        SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(flg);

        //カメラ操作を戻す
        _battleCamera.SetCameraLocalPosition(_tmpCameraPosition);
        _battleCamera.SetCameraSize(_tmpOrthographicSize);

        LightEnable(true);

        // ショートカットUI Active 
        CutSceneShortCut();

        // アドベンチャー側のUIを表示する
        Behavior behavior = CUTDATA.BEHAVIORs.Find(BH => BH.TYPE == EBHAVIORTYPE.DISPLAY_BDUI);

        // Only the first DISPLAY_BDUI behavior in the cut data is used. If there is none, no BDUI
        // is shown again here.
        if (behavior != null)
        {
            //Behaviorのリストに定義されていればBDUIを子シーンから表示する
            behavior.EUIOBJs.ForEach(eo =>
            {
                DisplayBDUi(eo);
            });
        }
    }
    #endregion

    #region ANIMATION
    /// <summary>
    /// An empty trigger means no animation. Otherwise ResetTriggers runs before SetTrigger, so only
    /// this trigger is set afterwards.
    /// </summary>
    private void AnimatorTrigger(GameObject obj, string Trigger)
    {
        //トリガーがセットされていたらセットする
        if (Trigger != "")
        {
            ResetTriggers(obj.GetComponent<Animator>());
            obj.GetComponent<Animator>().SetTrigger(Trigger);
        }
    }

    /// <summary>
    /// 主にキャラのアニメーションを返す。NEXTBEHAVIOR()内で呼び出す
    /// </summary>
    /// <param name="obj">アニメーションをさせるオブジェクト</param>
    /// <param name="Trigger">アニメーション内容</param>
    private void PostAnimatorTrigger(GameObject obj, string Trigger)
    {
        //アニメーションは非同期描画している気がするので　いつトリガーが入ってくるかわからない　→　次のBehaviorまで待てない
        if (Trigger != "")
        {
            // Same as AnimatorTrigger, but it then clears ActionFlg on the object's
            // CutSceneActionManager, so the object must carry that component as well as an
            // Animator.
            ResetTriggers(obj.GetComponent<Animator>());
            obj.GetComponent<Animator>().SetTrigger(Trigger);

            //アクション終了までフラグ待ち     // animator 側で isAction FLG を制御　
            obj.GetComponent<CutSceneActionManager>().ActionFlg = false;
        }
    }
    #endregion

    #region COMMON
    /// <summary>
    /// カットシーン用のUIのPrefabを削除する
    /// </summary>
    public void PreScreenClose()
    {
        // The null check skips Destroy when no UI group is assigned.
        if (_cutUiObjectGroup != null) Destroy(_cutUiObjectGroup);
    }

    /// <summary>
    /// カットUIの親オブジェクトを返す
    /// </summary>
    /// <returns></returns>
    public GameObject GetCutUIObject()
    {
        return _cutUiObjectGroup;
    }

    /// <summary>
    /// If dungeonflg is true, the camera is left as it is; otherwise it is reinitialized and
    /// force-reset.
    /// </summary>
    private void ScreenClose(bool dungeonflg = false)
    {
        LightEnable(true);

        HIDEN_BDUIP();

        if (!dungeonflg)
        {
            _battleCamera.CameraInit();

            //ターゲットも初期化
            _battleCamera.CameraResetforce();
        }

        if (_cutUiObjectGroup != null) Destroy(_cutUiObjectGroup);

        // - - -　弱参照を避けるため画面が切り替わる前に殺しておく　- - - #
        foreach (IDisposable d in _disposables)
        {
            // Subscriptions are disposed before GameManager switches screens, and the entry data's
            // EndEvent and backup BGM are passed on for the close.
            d.Dispose();
        }

        // GameManager 管轄の画面切り替え
        SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen(_cutSceneManager_In.EndEvent, false, _cutSceneManager_In.BackUpBGM);
    }

    /// <summary>
    /// The cut UI is hidden and the rest screen opens in edit mode for one character. The shared
    /// _unityEvent is emptied before reuse so that ButtonActive listeners from earlier calls do not
    /// pile up.
    /// </summary>
    private void TouchGlow(CHAR.CharaData C)
    {
        _cutUiObjectGroup.SetActive(false);

        //UnityEventをリサイクルするため
        _unityEvent.RemoveAllListeners();

        _unityEvent.AddListener(
            () => {
                // When the rest screen ends, this listener shows the cut UI again.
                ButtonActive();
            });

        _bDUIManager.GetUIObject(EUIOBJ.LACRIMA).SetActive(true);

        //表示データ
        RestViewData restViewData = new RestViewData();
        restViewData.CharaDatas.Add(C);
        restViewData.EndEvent = _unityEvent;
        restViewData.ViewMode = RestManager.EVIEW_MODE.EDITMODE;
        restViewData.PARENTSCREEN = ESCREEN.CUT;
        _gameManager.OpenRestScreen(restViewData);
    }

    private void ButtonActive()
    {
        _cutUiObjectGroup.SetActive(true);
    }
    #endregion

    #region MAGIC
    /// <summary>
    /// 所持魔法のレベルMaxの魔法がリワード対象となっているかを調べる
    /// </summary>
    /// <param name="mAGICIDs"></param>
    private bool CheckMagic(List<MAGIC.EMAGICID> mAGICIDs)
    {
        //所持魔法のレベルMaxの魔法がリワード対象となっている
        bool SystemErrorFLG = false;

        //レベルアップチェック 所持していたらレベルアップの対象
        MAGIC.EMAGICID LevelUp = CheckLevelUp(_playerDatas[0], mAGICIDs[0]);

        // Only _playerDatas[0] and the first listed ID are checked. The method returns true only
        // when CheckLevelUp gives an ID whose master entry has eNEXTLVID 0.
        if (LevelUp != MAGIC.EMAGICID.NONE)
        {
            Debug.Log("レベルアップ魔法");

            MAGIC.Magic nextmagic = _magicMaster.MAGICs.Find(MG => MG.ID == LevelUp);

            MAGIC.Magic currentmagic = _magicMaster.MAGICs.Find(MG => MG.ID == mAGICIDs[0]);

            if (nextmagic.eNEXTLVID == 0)
            {
                Debug.Log("■■■■System Error■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■");
                Debug.Log("■■■■所持魔法のレベルMaxの魔法がリワード対象となっている■■■■■■■■■■■■■■■■■■■■■■■■■■");
                SystemErrorFLG = true;
            }
        }
        return SystemErrorFLG;
    }

    /// <summary>
    /// パーティー全体でレベルアップ魔法を所持しているかを検索する
    /// </summary>
    /// <param name="charaData"></param>
    /// <param name="eMAGICID"></param>
    /// <returns></returns>
    private MAGIC.EMAGICID CheckLevelUp(CHAR.CharaData charaData, MAGIC.EMAGICID eMAGICID)
    {
        //対象選択magic
        MAGIC.EMAGICID eMAGICS = MAGIC.EMAGICID.NONE;

        MAGIC.Magic magic = _magicMaster.MAGICs.Find(MG => MG.ID == eMAGICID);

        List<MAGIC.EMAGICID> Levels = GetAllLevelMagic(eMAGICID);

        //所持していない
        if (eMAGICS == MAGIC.EMAGICID.NONE)
        {
            Debug.Log("同一魔法が見つからなかったので対象外");
            return MAGIC.EMAGICID.NONE;
        }
        else
        {
            return eMAGICS;
        }
    }

    /// <summary>
    /// 想定されるレベル違い魔法を全て探す
    /// </summary>
    /// <param name="eMAGICID"></param>
    /// <returns></returns>
    private List<MAGIC.EMAGICID> GetAllLevelMagic(MAGIC.EMAGICID eMAGICID)
    {
        //リストの作成
        List<MAGIC.EMAGICID> eMAGICIDs = new List<MAGIC.EMAGICID>();

        //魔法データの走査
        MAGIC.Magic magic = _magicMaster.MAGICs.Find(MG => MG.ID == eMAGICID);

        //対象ID
        string tmpid = eMAGICID.ToString();

        //"_"までの文字列を切り出す
        int seqcount = tmpid.IndexOf("_");
        // baseid keeps the text up to and including the first underscore; for example, an ID like
        // AB_2 gives AB_.
        string baseid = tmpid.Substring(0, seqcount + 1) as string;

        Debug.Log("抽出Magic ID" + baseid);

        //IDをパースし切り替え研鑽
        //=> Get Magic　XX_1
        //=> Get Magic　XX_2
        //=> Get Magic　XX_3

        MAGIC.Magic tmp = null;

        // Only levels 1 to 3 are probed, in order, so the list is ascending and holds just the
        // levels the master contains.
        tmp = GetMagic(baseid, "1");
        if (tmp != null) eMAGICIDs.Add(tmp.ID);

        tmp = GetMagic(baseid, "2");
        if (tmp != null) eMAGICIDs.Add(tmp.ID);

        tmp = GetMagic(baseid, "3");
        if (tmp != null) eMAGICIDs.Add(tmp.ID);

        Debug.Log("対象魔法検索結果" + eMAGICIDs.Count);

        return eMAGICIDs;
    }

    /// <summary>
    /// リストから指定された魔法を探す
    /// </summary>
    /// <param name="strmagic"></param>
    /// <returns></returns>
    private MAGIC.Magic GetMagic(string strmagic, string lv)
    {
        // The match compares each master ID's enum name with the prefix plus the level text. Find
        // returns null when nothing matches.
        return _magicMaster.MAGICs.Find(MG => MG.ID.ToString() == strmagic + lv);
    }
    #endregion

    /// <summary>
    /// BDPromptsにシーンがなくて足りない画面要素を読み込む
    /// </summary>
    public void HiddenBDUI()
    {
        // Only acts when _screenBDUI is set; otherwise nothing is registered with BDUIManager.
        if (_screenBDUI != null)
        {
            //仮想シーンからBDUIのオブジェクトを生成していることで今まで使われていたGetScreenBDUIでは見つからないので特別にセットする
            BDUIManager.Ins.SetBDUICutScreen();
        }
    }

    public void restEnd()
    {
        _battleCamera.CameraInit();
    }

    public void RewardEnd()
    {
        //ボスには報酬がないのでなければ隠しましょう
        HiddenBDUI();
        // Clearing BehaviorWait before NextBehavior resumes the sequence after the reward screen.
        BehaviorWait = false;
        NextBehavior();
    }

    #region BattleLogic
    public void BattleWinEnd()
    {
        // The result flag is set before BattleEnd is called. Only a win also resets the focus
        // camera with the reset and pan targets.
        gameObject.SetActive(true);
        BattleResuleFLG = true;
        BattleEnd();
        SingletonMonoBehaviour<BattleCameraManager>.Ins.InitFocasCameraObject(_resetCameraObject, _panCameraTargetR, _panCameraTargetL);
    }
    public void BattleLoseEnd()
    {
        gameObject.SetActive(true);
        BattleResuleFLG = false;
        BattleEnd();
    }
    #endregion
}
