/*
 * Runs the tutorial part of the cut-scene flow by mapping each tutorial step ID, for dungeon or
 * battle, to a routine that hands another manager (dungeon, rest, reward, item bag, battle) a
 * callback. When that manager reports the player's action, the callback usually calls NextStep,
 * which clears BehaviorWait and calls NextBehavior to move the script on. A few steps clear
 * BehaviorWait directly instead of waiting for a callback. The methods share the BehaviorWait
 * flag, the _cutUiObjectGroup overlay, the _disposables list and tutorial spot 0 from
 * UtilityManager. A run ends through CloseTutorial (dispose, close the cut screen) or through
 * TerminateTutorial, which also leaves cinematic tutorial mode and restores the battle or dungeon
 * UI.
 */
using System;
using AUDIO;
using COMDATA;
using CUT;
using Cysharp.Threading.Tasks;
using DUNGEON;
using CALBETEC.UI;
using UnityEngine;
using UnityEngine.UI;

public partial class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// このスポットが終了したときの呼び出される
    /// </summary>
    /// <param name="obj"></param>
    void EndEvent(GameObject obj)
    {
        // Runs when a shop spot is finished: obj is expected to carry a CutShopButtonManager,
        // whose BUY is called before the sale data is read for the price.
        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
         CutShopButtonManager cutShopButtonManager= obj.GetComponent<CutShopButtonManager>();
        cutShopButtonManager.BUY();

         //涙を消費する
        LacrimaData lacrimeData = new LacrimaData();
        lacrimeData.eLACRIMAID = LA.ELACRIMAID.LIFE;
        // The cost is charged as a negative LIFE amount, so a BUYC of 30 becomes -30 and is shown
        // with the DECREMENT effect.
        lacrimeData.Number =  -cutShopButtonManager.CurrentSaleData.BUYC;

        _bDUILacrimaManager.GetLacrima(lacrimeData,EFFECTTYPE.DECREMENT);


         // The item is marked sold out (its shop entry too) before the shop text is refreshed, so
         // ShopTextUpdate already sees the new state.
         _selectSale.SetSoldOut();
         ShopTextUpdate();
    }

    /// <summary>
    /// Starts one dungeon tutorial step; a step ID with no case here does nothing and leaves
    /// BehaviorWait as it is.
    /// </summary>
    void PlayDungeonAction(Tutorial_DUGEON tutorial_DUGEON)
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction :" + tutorial_DUGEON.STEP_ID.ToString());

        // The option button is forced off before every dungeon step, so it cannot be used while
        // the player is being guided.
        SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);

        switch (tutorial_DUGEON.STEP_ID)
        {
            case ETUTORIALSTEP.STEP01:
                Step01();
                break;
            case ETUTORIALSTEP.STEP02:
                // STEP02 and STEP19 share the rest-screen flow: the first cut ID is shown inside
                // the rest screen and the second opens once the rest screen ends.
                TutorialOpenRest(ECUTID.TUTORIAL_01, ECUTID.TUTORIAL_03);
                break;
            case ETUTORIALSTEP.STEP03:
                Step03();
                break;
            case ETUTORIALSTEP.STEP04:
                Step04();
                break;
            case ETUTORIALSTEP.STEP05:
                Step05();
                break;
            case ETUTORIALSTEP.STEP06:
                //宝箱を開ける(位置取り)
                SingletonMonoBehaviour<RewardManager>.Ins.TutorialAccessControlEnable(0, () => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP07:
                SingletonMonoBehaviour<RewardManager>.Ins.TutorialAccessControlEnable(1, () => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP08:
                SingletonMonoBehaviour<RewardManager>.Ins.TutorialAccessControlEnable(2, () => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP09:
                // STEP09 and STEP18 leave tutorial mode at once and queue the given cut to open
                // when the dungeon next reports a tutorial action end.
                SetEndEventTutorialTerminate(ECUTID.TUTORIAL_06);
                break;
            case ETUTORIALSTEP.STEP10:
                //シーン遷移した後に、回復ビンのガイドに変更する。・
                SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.Tutorial_OpenItemBag(() => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP11:
                //アイテムボタン
                SingletonMonoBehaviour<BDUIItemManager>.Ins.TutorialSelectItem(() => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP12:
                //カイトさんを選ぶ回復ビン使用
                //回復アイテムだから、自分で回復アイテムをチェックして、自分を回復することをチェックする。

                SingletonMonoBehaviour<BDUIItemManager>.Ins.STutorialelectChara(() => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP13:
                SingletonMonoBehaviour<BDUIItemManager>.Ins.TutorialCloseBag(() => { NextStep(); });

                break;
            case ETUTORIALSTEP.STEP14:
                // STEP14 also queues a cut but stays in tutorial mode and only clears
                // BehaviorWait, without calling NextBehavior.
                SetEndEventTutorialNextStep(ECUTID.TUTORIAL_07);
                break;
            case ETUTORIALSTEP.STEP15:
                // STEP15 reuses Step05, which hands control back to the dungeon screen and closes
                // the cut screen.
                Step05();
                break;
            case ETUTORIALSTEP.STEP16:
                Step16();
                break;
            case ETUTORIALSTEP.STEP17:
                //受注する
                SingletonMonoBehaviour<RewardManager>.Ins.TutorialSelectItem(() => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP18:
                SetEndEventTutorialTerminate(ECUTID.TUTORIAL_11);
                break;
            case ETUTORIALSTEP.STEP19:
                TutorialOpenRest(ECUTID.TUTORIAL_12, ECUTID.TUTORIAL_09);
                break;
            case ETUTORIALSTEP.STEP20:
                // STEP20 closes the book through RestManager and finishes in Step04_End, so it
                // ends the tutorial instead of advancing it.
                Tutorial_SetBookClose();
                break;
        }
    }

    /// <summary>
    /// Starts one battle tutorial step. Shortcuts are cleared and the option button is forced off
    /// first. Most steps guide one card choice by COMMANDID; the execute steps pass PreAction first
    /// and NextStep second.
    /// </summary>
    void PlayBattleAction(Tutorial_BATTLE tutorial_BATTLE)
    {   
        Debug.Log("==> Call Tutorial PlayBattleAction :" + tutorial_BATTLE.STEP_ID.ToString());
         SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

         SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);


        switch (tutorial_BATTLE.STEP_ID)
        {
            case ETUTORIALSTEP.STEP01:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep();}, COMMANDID.TOP);
                break;
            case ETUTORIALSTEP.STEP02:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.RIGHT);
                break;
            case ETUTORIALSTEP.STEP03:
                //カイトの残りのコマンドは基本技＝敵が前提　
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.BOTTOM);
                break;
            case ETUTORIALSTEP.STEP04:
                //カード実行
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Action(() => { PreAction(); }, () => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP05:
                //ラストフォーム突入
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Navi_A(() => { NextStep(); });
                break;

            case ETUTORIALSTEP.STEP06:
                //上のカードを選ぶ
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battale_Navi_Close_Only(() => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP07:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.TOP);
                break;
            case ETUTORIALSTEP.STEP08:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.RIGHT);
                break;

            case ETUTORIALSTEP.STEP09:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.BOTTOM);
                break;
            case ETUTORIALSTEP.STEP10:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Action(() => { PreAction(); }, () => { NextStep(); });

                break;

            case ETUTORIALSTEP.STEP11:
                //残りのカード実行
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Navi_B(() => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP11_1:
                //必殺技登場！
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battale_Select(() => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP12:
                //必殺技説明の後に、上のカードを選ばせる
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battale_Navi_Close(() => { NextStep(); });
                break;
            case ETUTORIALSTEP.STEP13:
                // STEP13 explains the top card through Battle_Magic_Descripton before STEP14 makes
                // the player choose that same card.
                SingletonMonoBehaviour<BattleManager>.Ins.Battle_Magic_Descripton(() => { NextStep(); }, COMMANDID.TOP);
                break;
            case ETUTORIALSTEP.STEP14:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.TOP);
                break;
            //敵２
            //中級
            case ETUTORIALSTEP.STEP15:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.LEFT);
                break;
            case ETUTORIALSTEP.STEP16:  
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Action(() => { PreAction(); }, () => { NextStep(); });

                break;
            case ETUTORIALSTEP.STEP17:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep();}, COMMANDID.BOTTOM);
                break;
            case ETUTORIALSTEP.STEP18:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.RIGHT);
                break;
            case ETUTORIALSTEP.STEP19:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.TOP);
                break;
            case ETUTORIALSTEP.STEP20:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Action(() => { PreAction(); }, () => { NextStep(); });
                break;


            case ETUTORIALSTEP.STEP21:
                //敵　選択チュートリアル
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Enemy_Select(() => { NextStep(); });
                break;


            case ETUTORIALSTEP.STEP21_1:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.TOP);
                break;
            case ETUTORIALSTEP.STEP21_2:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.RIGHT);
                break;
            case ETUTORIALSTEP.STEP21_3:
                //翼使えたら
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep();}, COMMANDID.BOTTOM);
                break;
            case ETUTORIALSTEP.STEP21_4:
                // Deck control is applied before the action is started, so the cards played in
                // this execute step follow it.
                SingletonMonoBehaviour<BattleManager>.Ins.Battle_Tutorial_DeckContorol();
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Action(() => { PreAction(); }, () => { NextStep(); });
                break;

            case ETUTORIALSTEP.STEP22:
                //必殺技登場2
                //必殺技登場！
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Navi_B(() => { NextStep(); });
                break;

            //プレイヤー１
            case ETUTORIALSTEP.STEP23:
                //フリーバトルのための
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_FreeBattle();
                //焦点表示
                _bDUIManager.GetBDUIStatusPrefabs()[0].GetComponent<BDUIStatusManager>().SetGradient();
                // Unlike the callback steps, STEP23 clears BehaviorWait at once, so the script
                // goes on while the free battle and the focus gradient on the first status prefab
                // are in place.
                BehaviorWait = false;
                break;


            case ETUTORIALSTEP.STEP24:
                // The reload view is shown before the enemy-select guide is armed.
                SingletonMonoBehaviour<BattleManager>.Ins.ShowReload();
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battale_Select_Enemy(() => { NextStep(); });
                break;

            case ETUTORIALSTEP.STEP25:
                //残りのカード実行
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battale_Navi_Close(() => { NextStep(); });
                break;

            case ETUTORIALSTEP.STEP26:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.TOP);
                break;

            case ETUTORIALSTEP.STEP27:
                // Reload uses the same PreAction and NextStep pair as the execute steps.
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Reload(()=>{PreAction();},()=>{NextStep();});
                break;

            case ETUTORIALSTEP.STEP28:
                //NewBrezeで攻撃させる
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.TOP);
                break;

            case ETUTORIALSTEP.STEP29:
                //NewBrezeで攻撃させる
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.RIGHT);
                break;

            case ETUTORIALSTEP.STEP30:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_CardSelect(() => { NextStep(); }, COMMANDID.BOTTOM);
                break;

            case ETUTORIALSTEP.STEP31:
                SingletonMonoBehaviour<BattleManager>.Ins.Tutorial_Battle_Action(() => { PreAction(); }, () => { NextStep(); });
                break;
        }
    }

    /// <summary>
    /// Clears tutorial spot 0 and the cinematic overlay; used as the first callback of the battle
    /// action and reload steps.
    /// </summary>
    void PreAction()
    {
        HideSpot(0);
        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);
    }


    void Step01()
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction Step01");
        // The end event is registered before Tutorial_Step01 starts the dungeon action, so it is
        // already set whenever the action finishes.
        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.SetTutorialActionEndEvent(
                    () => { Step01_End(); });

        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.Tutorial_Step01();
    }

    void Step01_End()
    {
        // Undoes the dungeon step and releases the main/sub screen control before advancing the
        // script.
        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.Tutorial_Step01_End();
        Debug.Log("==> Call Tutorial PlayDungeonAction Step01 End");
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(false);

        NextStep();
    }


    CALBETEC.UI.ButtonIndicatorController GetButtonIndicatorController(GameObject @object)
    {
        // Returns null when @object is null; otherwise the component, or null if the object has
        // none.
        return @object?.GetComponent<CALBETEC.UI.ButtonIndicatorController>();
    }
    /// <summary>
    /// 休憩を開示するメッセージを表示する
    /// </summary>
    /// <param name="eCUTID"></param>
    void TutorialOpenRest(ECUTID REST_CUTID, ECUTID NEXT_CUTID)
    {
        Debug.Log("==> Call TutorialOpenRest");
        // Spot 0 is made to receive clicks, and both its indicator (bound to the book menu button
        // action) and its Button lead to TutorialOpenRestEnd with the same pair of cut IDs, so
        // either input opens the rest screen.
        SingletonMonoBehaviour<UtilityManager>.Ins.GetSpotObj(0).GetComponent<Image>().raycastTarget = true;
        this.GetButtonIndicatorController(SingletonMonoBehaviour<UtilityManager>.Ins.GetSpotObj(0)).SetAction(_systemVariableMaster.tutorialVariable.BookMenuButton);
        this.GetButtonIndicatorController(SingletonMonoBehaviour<UtilityManager>.Ins.GetSpotObj(0)).SetCallback(() =>
            {
                this.TutorialOpenRestEnd(REST_CUTID, NEXT_CUTID);
            });

            this.GetButton(SingletonMonoBehaviour<UtilityManager>.Ins.GetSpotObj(0)).RemoveAllAndAddListener(() =>
            {
                this.TutorialOpenRestEnd(REST_CUTID, NEXT_CUTID);
            });
    }

    /// <summary>
    /// Opens the rest screen in edit mode over the dungeon, with the save's characters, the
    /// rest-side cut ID and an end event that opens the next cut.
    /// </summary>
    void TutorialOpenRestEnd(ECUTID REST_CUTID, ECUTID NEXT_CUTID)
    {
        Debug.Log("==> Call TutorialOpenRestEnd");
        UnityEngine.Events.UnityEvent eventAction_L = new();
        // This listener runs when the rest screen's EndEvent fires, and only then is the next cut
        // opened.
        eventAction_L.AddListener(() =>
        {
            //レストシーンクローズ以降にシナリオを読み進める　STEP03
            SingletonMonoBehaviour<GameManager>.Ins.OpenTutorialCutScreen(NEXT_CUTID);
        });
        RestManager.RestViewData restViewData = new RestManager.RestViewData();
        SaveData _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        restViewData.CharaDatas = _saveData.charaDatas;
        restViewData.ViewMode = RestManager.EVIEW_MODE.EDITMODE;
        restViewData.PARENTSCREEN = ESCREEN.DUGEON;
        UnityEngine.Events.UnityEvent EndEvent_R = new();
        UnityEngine.Events.UnityEvent EndEvent_UI = new();
        restViewData.EndEvent = eventAction_L;
        restViewData.EndEvent_UI = EndEvent_UI;

        // The rest screen is given the cut it should play itself; the script does not advance
        // here.
        restViewData.TUTORIAL_CUTID = REST_CUTID;    //STEP02


        // The spot, the cut overlay and the cinematic mode are cleared before the rest screen
        // opens, so nothing from the tutorial covers it.
        this.HideSpot(0);
        if (_cutUiObjectGroup != null)
        {
            Destroy(_cutUiObjectGroup);
        }
        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);
        //レストを開いた時点でシナリオはいったん停止する　STEP02
        SingletonMonoBehaviour<GameManager>.Ins.OpenRestScreen(restViewData);
    }


    /// <summary>
    /// Hands RestManager a UnityEvent whose only listener is Step03_End, so the script advances
    /// only when the rest screen invokes it.
    /// </summary>
    void Step03()
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction Step03");
        UnityEngine.Events.UnityEvent EndEvent_L = new();
        EndEvent_L.AddListener(() =>
        {
            this.Step03_End();
        });
        //レストのタイトルを黒で表示する
        //レストのシーケンスを完全停止する。
        SingletonMonoBehaviour<RestManager>.Ins.Tutorial_Step03(EndEvent_L);

    }

    void Step03_End()
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction Step03 End");
        // Main/sub screen control is released before the next step starts.
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(false);
        this.NextStep();
    }

    /// <summary>
    /// Closing the book is routed to Step04_End, which shuts the tutorial down instead of calling
    /// NextStep.
    /// </summary>
    void Tutorial_SetBookClose()
    {
        Debug.Log("==> Call SetBookClose");
        SingletonMonoBehaviour<RestManager>.Ins.Tutorial_SetBookClose(() =>
        {
            this.Step04_End();
        });
    }

    /// <summary>
    /// The same Step04_End cleanup runs when RestManager reports that its step is done.
    /// </summary>
    void Step04()
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction Step04");
        //リストに出っ放しの状態で強制終了
        SingletonMonoBehaviour<RestManager>.Ins.Tutorial_Step04(() =>
        {
            this.Step04_End();
        });
    }

    /// <summary>
    /// Cleanup order: main/sub control off, cinematic off, spot 0 hidden, overlay destroyed, then
    /// CloseTutorial disposes subscriptions and closes the cut screen; NextStep is not called.
    /// </summary>
    void Step04_End()
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction Step04 End");
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(false);
        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);
        this.HideSpot(0);
        if (_cutUiObjectGroup != null)
        {
            Destroy(_cutUiObjectGroup);
        }
        this.CloseTutorial();
    }



    /// <summary>
    /// Gives control back to the dungeon: main/sub control on, cinematic off and the dungeon
    /// screen's CanvasGroup made interactable and raycast-blocking so the player can act there.
    /// </summary>
    void Step05()
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction Step05");

        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(true);
        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);

        //ダンジョン画面を表示する
        GameObject dungeon = SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon();
        GetCanvasGroup(dungeon).interactable = true;
        this.GetCanvasGroup(dungeon).blocksRaycasts = true;
        if (_cutUiObjectGroup != null)
        {
            Destroy(_cutUiObjectGroup);
        }
        // The current room's navigation is set before the cut screen is closed.
        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.SetCurrentRoomNavigate();

        this.CloseTutorial();
        // The option button is forced off again after CloseTutorial, keeping it off once the cut
        // screen has closed.
        SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);
    }



    /// <summary>
    /// Queues eCUTID on the dungeon's tutorial end event and then leaves tutorial mode, so the cut
    /// opens only when the dungeon fires that event.
    /// </summary>
    void SetEndEventTutorialTerminate(ECUTID eCUTID)
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction Step09");
        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.SetTutorialActionEndEvent(
                    () =>
                    { SingletonMonoBehaviour<GameManager>.Ins.OpenTutorialCutScreen(eCUTID); });
        TerminateTutorial();

    }


    /// <summary>
    /// The shared advance path: BehaviorWait is cleared before NextBehavior is called. STEP14 and
    /// STEP23 clear only the flag.
    /// </summary>
    void NextStep()
    {
        Debug.Log("==> Call Tutorial NextStep");
        BehaviorWait = false;
        NextBehavior();
    }


    /// <summary>
    /// Prepares tutorial mode: both black panels off, auto-save stopped, main/sub control off, the
    /// cut overlay moved under the tutorial canvas and the cinematic UI put in tutorial mode and
    /// shown. _cutUiObjectGroup is not null-checked here, so it must exist when this runs.
    /// </summary>
    void InitTutorial()
    {
        _halfBlackPanel.SetActive(false);
        _blackPanel.SetActive(false);

        SingletonMonoBehaviour<GameManager>.Ins.SwitchAutoSaveStop(true);

        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(false);
        _cutUiObjectGroup.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins.GetTutorialCanvas().transform);

        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.InitTutorialMode();
        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(true);

    }

    void CloseTutorial()
    {
        Debug.Log("==> Call TerminateTutorial");

        // Every stored subscription is disposed before the cut screen closes.
        foreach (IDisposable disposable in this._disposables)
        {
            disposable.Dispose();
        }
        SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen();
    }

    #region 次のステップで任意のシーンを開く処理

    /// <summary>
    /// Like SetEndEventTutorialTerminate but keeps tutorial mode on; clearing BehaviorWait lets the
    /// script continue without calling NextBehavior here.
    /// </summary>
    void SetEndEventTutorialNextStep(ECUTID eCUTID)
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction Step01");
        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.SetTutorialActionEndEvent(
                    () =>
                    { SingletonMonoBehaviour<GameManager>.Ins.OpenTutorialCutScreen(eCUTID); });
        BehaviorWait = false;
    }

    /// <summary>
    /// Follows the Step01 pattern: the end event is registered before the dungeon starts its
    /// step-16 action.
    /// </summary>
    void Step16()
    {
        Debug.Log("==> Call Tutorial PlayDungeonAction Step16");
        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.SetTutorialActionEndEvent(
                    () =>
                    { Step16_End(); });

        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.Tutorial_Step16();
    }

    void Step16_End()
    {
        // Undoes the step-16 dungeon state and releases main/sub control before advancing.
        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.Tutorial_Step16_End();
        Debug.Log("==> Call Tutorial PlayDungeonAction Step16 End");
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(false);

        NextStep();
    }

    #endregion

    #region /バトル

    /// <summary>
    /// Leaves tutorial mode fully: the cinematic tutorial mode ends, the overlay is destroyed,
    /// subscriptions are disposed and main/sub control is handed back before the screen UI is
    /// restored.
    /// </summary>
    void TerminateTutorial()
    {
        Debug.Log("==> Call TerminateTutorial");
        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.TerminateTutorialMode();

        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);

        if (_cutUiObjectGroup != null)
        {
            Destroy(_cutUiObjectGroup);
        }


        foreach (IDisposable disposable in this._disposables)
        {
            disposable.Dispose();
        }
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(true);


         // The screen is chosen from the second-to-last entry of CURRENT_SCREENs: for [DUGEON,
         // BATTLE, X] that entry is BATTLE, so the battle UI is restored. The list must hold at
         // least two entries.
         if(SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs[SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.Count-2] == ESCREEN.BATTLE)
        {
            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIBattleScreen();
        }else{
        // Otherwise the dungeon is restored: room navigation is set and the dungeon UI is rebuilt
        // for the saved current quest.
        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.SetCurrentRoomNavigate();

        SaveData _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

        //焦点表示
        SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_saveData.currentDungeon.qUESTID);
        }


        // The cut screen is closed only after the underlying screen has been restored.
        SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen();
    }
    #endregion

    /// <summary>
    /// Does nothing unless a battle screen exists and its BattleManager is in command input; then
    /// true switches the indicator through UtilityManager and false turns the custom indicator off.
    /// </summary>
    void SwitchCommandCustomIndicator(bool flg = false)
    {
        if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle() == null)
        {
            return;
        }
        if (!SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle().GetComponent<BattleManager>().IsCommand())
        {
            return;
        }

        if (flg)
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.SwitchIndicator();
        }
        else
        {
            SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle().GetComponent<BattleManager>().CustomIndicatorOff();
        }
    }
    public void StartTutorialTalk(Tutorial_Talk tutorial_Talk)
    {
        // Any command custom indicator is turned off before the talk covers the battle screen.
        SwitchCommandCustomIndicator(false);

        Debug.Log("==> Call StartTutorialTalk");
        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(true);
        CINEMA.CinematicUiManager.CinematicTalkViewData cinematicTalkViewData = new CINEMA.CinematicUiManager.CinematicTalkViewData();
        // The message key is built as "<eCUTTALK>_<CHARAID>" and looked up in the INPUT string
        // table.
        string msg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, tutorial_Talk.eCUTTALK.ToString() + "_" + tutorial_Talk.CHARAID.ToString());
        cinematicTalkViewData.TALKMSG = msg;
        cinematicTalkViewData.DURATION = tutorial_Talk.FUKIDASHI_DURATION;
        cinematicTalkViewData.FACETYPE = tutorial_Talk.FACETYPE;
        cinematicTalkViewData.PANEL_FLG = tutorial_Talk.PANEL_FLG;
        cinematicTalkViewData.TALK_BG = tutorial_Talk.TALK_BG;
        // A flipped speech bubble is placed on the LEFT, otherwise on the RIGHT.
        if (tutorial_Talk.FUKIDASHI_FLIP)
        {
            cinematicTalkViewData.POS = CINEMA.CINEMA_TALKPOS.LEFT;
        }
        else
        {
            cinematicTalkViewData.POS = CINEMA.CINEMA_TALKPOS.RIGHT;
        }
        // The face image comes from the first chara whose ID matches GetCharaID of the talk's
        // CHARAID, so that chara must exist in the master.
        cinematicTalkViewData.IMAGE = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find((CHAR.Chara ch) => { return ch.ID == GetCharaID(tutorial_Talk.CHARAID); }).IMGFACE;
        cinematicTalkViewData.NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, GetCharaID(tutorial_Talk.CHARAID).ToString());

        // When the save has a main chara, its name is passed as CHARA_NAME and the message is run
        // through StringFormattingConv; this reads the class-level _saveData field.
        if (_saveData.GetMainCharaData() != null)
        {
            StringConv stringConv = new StringConv();
            stringConv.format = cinematicTalkViewData.TALKMSG;
            stringConv.CHARA_NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, _saveData.GetMainCharaData().PlayerData.eCHARAID.ToString());
            cinematicTalkViewData.TALKMSG = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);
        }
        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetTalk(cinematicTalkViewData);
        // Waits for the button event, passing the talk's SHORTCUT_CLEAR flag.
        StartCoroutine(Wait_buttonEvent(true, tutorial_Talk.SHORTCUT_CLEAR));
    }

    /// <summary>
    /// With PREV_HIDE set, spot 0 is hidden before the new spot is shown; b is passed by ref so
    /// UtilityManager can change the caller's Behavior.
    /// </summary>
    void ShowSpot(Tutorial_SpotShow tutorial_SpotShow, ref Behavior b)
    {
        if (tutorial_SpotShow.PREV_HIDE)
        {
            HideSpot(0);
        }
        SingletonMonoBehaviour<UtilityManager>.Ins.ShowSpot(tutorial_SpotShow, ref b);
    }

    void HideSpot(int seq)
    {
        // Forwards to UtilityManager with 0, so every caller in this file hides the same spot.
        SingletonMonoBehaviour<UtilityManager>.Ins.HideSpot(0);
    }
}
