/*
 * Drives a debug panel. Start fills three dropdowns (cut scenes for the open location, single
 * enemies, enemy groups), each with a parallel ID list, and binds every button through
 * EventTrigger click listeners. Button handlers launch cut scenes or battles through GameManager,
 * or write stat, item, lantern and magic values straight into the cached SaveData. The two
 * screenshot flows chain themselves: each run stores a callback in ScreenShotData.Action that
 * reopens the next dungeon or battle after a 0.2 second coroutine wait. ScreenShotIndex,
 * ScreenShotNum and _ScreenShotDatas carry that progress between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CUT;
using DUNGEON;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using static ENEMY.EnemyMaster;
using CALBETEC.Option;

public class DbugOptopnScreenManager : SingletonMonoBehaviour<DbugOptopnScreenManager>
{
    [SerializeField]
    private GameObject _playButton;
    [SerializeField]
    private GameObject _playBattleButton;
    [SerializeField]
    private GameObject _playGroupBattleButton;
    [SerializeField]
    private GameObject _buttonMuteki;
    [SerializeField]
    private GameObject _buttonLantanMin;
    [SerializeField]
    private GameObject _buttonResultCall;
    [SerializeField]
    private GameObject _buttonItemGet;
    [SerializeField]
    private GameObject _buttonScreenShot;
    [SerializeField]
    private GameObject _buttonDungeonScreenShot;
    [SerializeField]
    private GameObject _buttonShortCutHideen;
    [SerializeField]
    private GameObject _buttonGetAllMagic;
    [SerializeField]
    private GameObject _buttonGetLacrima;
    private CutSceneMaster _cutSceneMaster;
    private SaveData _saveData;
    [SerializeField]
    private TMP_Dropdown _dropdow;
    [SerializeField]
    private TMP_Dropdown _dropdowBattle;
    [SerializeField]
    private TMP_Dropdown _dropdowGroupBattle;
    // cutsceneIDList
    private List<ECUTID> _eCUTIDs = new List<ECUTID>(); // idのリストを対応させて保持
    /// <summary>
    /// The position of each ID in these lists equals the position of its label in the matching
    /// dropdown. For example, _dropdowBattle value 2 selects _eENEMYIDs[2].
    /// </summary>
    private List<ENEMY.EENEMYID> _eENEMYIDs = new List<ENEMY.EENEMYID>(); // idのリストを対応させて保持
    private List<ENEMY.EENEMYGROUPID> _eENEMYGROUPIDs = new List<ENEMY.EENEMYGROUPID>(); // idのリストを対応させて保持
    /// <summary>
    /// Holds only the cut scene IDs taken from cutSceneMaster_ver_1_1. onPlayButton checks
    /// membership in this list to choose that master type.
    /// </summary>
    private List<CUT.ECUTID> eCUTIDs_ver1_1 = new List<CUT.ECUTID>(); 
    private ShopData _shopData;
    private const string GeneralCategory = "General";
    /// <summary>
    /// The panel deactivates itself here, so Start, and with it the dropdown and button setup,
    /// first runs when the panel is shown.
    /// </summary>
    void Awake()
    {
        this._cutSceneMaster = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster;
        this._saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        this.gameObject.SetActive(false);
    }

    void Start()
    {
        List<string> optionlist = new List<string>();
        List<string> optionlistEnemy = new List<string>();
        List<string> optionlistEnemyGroup = new List<string>();

        // Cut scenes from the main master are listed only when they match the open location and
        // have more than 10 behaviors. Those from the 1.1 master only need the location match.
        // Both append to _eCUTIDs in the same order as optionlist.
        _cutSceneMaster.CSs.ForEach(cs =>
        {
            if (this.LocationCheck(cs.eADDRES) && cs.BEHAVIORs.Count() > 10)
            {
                _eCUTIDs.Add(cs.ID);
                optionlist.Add(cs.NAME);
            }
        });

        eCUTIDs_ver1_1.Clear();
        SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster_ver_1_1.CSs.ForEach(cs =>
        {
            if (this.LocationCheck(cs.eADDRES))
            {
                _eCUTIDs.Add(cs.ID);
                optionlist.Add(cs.NAME);
                eCUTIDs_ver1_1.Add(cs.ID);
            }
        });

        SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.ForEach(cs =>
        {
            _eENEMYIDs.Add(cs.ID);
            // Enemy labels are looked up in the INPUT string table, keyed by the enum name of the
            // enemy ID.
            optionlistEnemy.Add(SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, cs.ID.ToString()));
        });

        SingletonMonoBehaviour<GameManager>.Ins.enemyGroupMaster.EnemyGroupSets.ForEach(cs =>
        {
            _eENEMYGROUPIDs.Add(cs.ID);
            optionlistEnemyGroup.Add(cs.NAME);
        });


        // Existing options are cleared before adding, so a dropdown index lines up with its ID
        // list from index 0.
        _dropdow.ClearOptions();
        _dropdowBattle.ClearOptions();
        _dropdowGroupBattle.ClearOptions();
        _dropdow.AddOptions(optionlist);
        _dropdowBattle.AddOptions(optionlistEnemy);
        _dropdowGroupBattle.AddOptions(optionlistEnemyGroup);

        AddEventListenerOnButton(_playButton, _ =>
        {
            this.onPlayButton();
        });

        AddEventListenerOnButton(_playBattleButton, _ =>
        {
            this.onPlayBattleButton();
        });
        AddEventListenerOnButton(_playGroupBattleButton, _ =>
        {
            this.onPlayGroupBattleButton();
        });
        AddEventListenerOnButton(_buttonMuteki, _ =>
        {
            this.MutekiMode();
        });

        AddEventListenerOnButton(_buttonLantanMin, _ =>
        {
            this.LantanMin();
        });

        AddEventListenerOnButton(_buttonResultCall, _ =>
        {
            this.DungeonResultCall();
        });

        AddEventListenerOnButton(_buttonItemGet, _ =>
        {
            this.GetItem();
        });

        AddEventListenerOnButton(_buttonScreenShot, _ =>
        {
            this.GetScreenShot();
        });
        AddEventListenerOnButton(_buttonDungeonScreenShot, _ =>
        {
            this.GetDungeonScreenShot();
        });
        AddEventListenerOnButton(_buttonShortCutHideen, _ =>
        {
            this.SetShortCutHidden();
        });
        AddEventListenerOnButton(_buttonGetAllMagic, _ =>
        {
            this.DbgGetAllMagic();
        });
        AddEventListenerOnButton(_buttonGetLacrima, _ =>
        {
            this.MaxLacrima();
        });
    }

    /// <summary>
    /// These counters live on the panel rather than in the coroutine, because every shot restarts
    /// the coroutine through a callback and the count must survive between runs.
    /// </summary>
    int ScreenShotNum = 0;
    #region スクリーンショット
    int ScreenShotIndex = 0;
    /// <summary>
    /// Uses the debug dungeon settings and the first difficulty of the matching quest. When no
    /// debug dungeon is set, it only logs and returns.
    /// </summary>
    private void GetDungeonScreenShot()
    {
        if (SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.debugDungeon == null)
        {
            Debug.Log("GameManager.Ins.systemVariableMaster.DBGPrm.debugDungeon を設定して");
            return;
        }
        QUEST.EQUESTID eQUESTID = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.debugDungeon.eQUESTID;
        QUEST.Quest currentQuest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find((QUEST.Quest qu) => qu.ID == eQUESTID);

        ScreenShotData screenShotData = new ScreenShotData();

        screenShotData.E_DUNGEON = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.debugDungeon.E_DUNGEON;
        screenShotData.floorNum = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.debugDungeon.Floor;
        screenShotData.EQUESTID = eQUESTID;
        screenShotData.ShotNum = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.debugDungeon.ShotNUm;
        screenShotData.eDEFFID = currentQuest.eDEFFIDs[0];
        ScreenShotIndex = 0;
        ScreenShotNum = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.debugDungeon.ShotNUm;
        // Starts the chain. Each coroutine run closes the dungeon, names the file after the
        // current index, waits 0.2 seconds and reopens while index < ShotNum. For ShotNum 3, runs
        // at index 0, 1 and 2 open the dungeon; the run at index 3 only closes it, which ends the
        // chain.
        StartCoroutine(DbgDungeonScreenShotNextShot(screenShotData));
    }
    /// <summary>
    /// Public wrapper, so the Action closure can start the coroutine on this MonoBehaviour.
    /// </summary>
    public void CoDbgDungeonScreenShotNextShot(ScreenShotData screenShotData) => StartCoroutine(DbgDungeonScreenShotNextShot(screenShotData));
    IEnumerator<WaitForSeconds> DbgDungeonScreenShotNextShot(ScreenShotData screenShotData)
    {
        Debug.Log("=> Call DbgDungeonScreenShotNextShot");
        SingletonMonoBehaviour<GameManager>.Ins.CloseDungeonScreen();
        // The same ScreenShotData object is reused every round, so FileName is overwritten with
        // the new index before each opening.
        screenShotData.FileName = "QuestId_" + screenShotData.EQUESTID.ToString() + "_floor_" + screenShotData.floorNum.ToString() + "_Floortype_" + screenShotData.E_DUNGEON.ToString() + "_index_" + ScreenShotIndex.ToString() + ".png";
        yield return new WaitForSeconds(0.2f);
        if (ScreenShotIndex < ScreenShotNum)
        { DbgOpenDungeonScreen(screenShotData); }
        // The increment comes after the check, so the file name and the opening both use the index
        // from before it.
        ScreenShotIndex++;
    }


    /// <summary>
    /// Opens the dungeon in screenshot mode at the stored floor and difficulty. Action is assigned
    /// before the dungeon opens, so the dungeon receives the callback that continues the chain. The
    /// pointer and option list are hidden, and the BDUI screen is opened before the dungeon screen.
    /// </summary>
    private void DbgOpenDungeonScreen(ScreenShotData screenShotData)
    {
        Debug.Log("=> Call DbgOpenDungeonScreen");
        SingletonMonoBehaviour<GameManager>.Ins.CloseDungeonScreen();

        SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

        DungeonManager_In dIn = new DungeonManager_In()
        {
            eQUESTID = screenShotData.EQUESTID
           ,startfloor = screenShotData.floorNum
           ,talkSkipFlg = false
           ,ScreenShotData = screenShotData
           ,DbgScreenShotMode = true
           ,eDEFFID = screenShotData.eDEFFID
        };
        screenShotData.Action = () =>
        {
            CoDbgDungeonScreenShotNextShot(screenShotData);
        };

        SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
        SingletonMonoBehaviour<CALBETEC.Option.OptionListController>.Ins.gameObject.SetActive(false);
        SingletonMonoBehaviour<GameManager>.Ins.OpenBDUIScreen();
        SingletonMonoBehaviour<GameManager>.Ins.OpenDungeonScreen(dIn);
    }


    /// <summary>
    /// Queues one ScreenShotData for each enemy group of the debug quest: for each floor, first
    /// every room type's groups, then each floor master, and then opens the first battle. For
    /// example, floor 0 with one room type of 2 groups and one floor master yields roomtype
    /// index_0, index_1, then FLOORMASTER index_0.
    /// </summary>
    private void GetScreenShot()
    {

        int roomNum = 0;
        int floorNum = 0;
        QUEST.EQUESTID eQUESTID = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.eQUESTID;
        QUEST.Quest currentQuest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find((QUEST.Quest qu) => qu.ID == eQUESTID);
        _ScreenShotDatas.Clear();

        foreach (QUEST.QuestDetails qd in currentQuest.QUESTDETAILs)
        {
            // roomNum resets for each floor but not for each room type, so indexes keep counting
            // across all room types on a floor. It resets again before the floor masters.
            roomNum = 0;
            foreach (QUEST.QuestRoomTypeDetails qrtd in qd.eROOMTYPEs)
            {
                if (qrtd.ENEMYGROUPDATAs != null)
                    if (qrtd.ENEMYGROUPDATAs.Count > 0)
                        foreach (EnemyGroupData enemy in qrtd.ENEMYGROUPDATAs)
                        {
                            ScreenShotData screenShotData = new ScreenShotData();
                            List<EnemyGroupData> egds = new List<EnemyGroupData>();
                            egds.Add(enemy);
                            screenShotData.index = roomNum;
                            screenShotData.eROOMTYPE = qrtd.eROOMTYPE;
                            screenShotData.floorNum = floorNum;
                            screenShotData.EQUESTID = eQUESTID;
                            screenShotData.FileName = "QuestId_" + eQUESTID.ToString() + "_floor_" + floorNum.ToString() + "_roomtype_" + qrtd.eROOMTYPE.ToString() + "_index_" + roomNum.ToString() + ".png";
                            // Each entry wraps a single group, because OpenBattleScreen fights
                            // only enemyGroupDatas[0].
                            screenShotData.enemyGroupDatas = new List<EnemyGroupData>(egds);
                            _ScreenShotDatas.Add(screenShotData);
                            roomNum++;
                        }
            }
            roomNum = 0;
            foreach (EnemyGroupData enemy in qd.FLOORMASTARs)
            {
                List<EnemyGroupData> egds = new List<EnemyGroupData>();
                egds.Add(enemy);
                ScreenShotData screenShotData = new ScreenShotData();
                screenShotData.index = roomNum;
                screenShotData.floorNum = floorNum;
                screenShotData.EQUESTID = eQUESTID;
                screenShotData.FileName = "QuestId_" + eQUESTID.ToString() + "_floor_" + floorNum.ToString() + "_FLOORMASTER__index_" + roomNum.ToString() + ".png";
                screenShotData.enemyGroupDatas = egds;
                _ScreenShotDatas.Add(screenShotData);
                roomNum++;
            }

            floorNum++;
        }


        // Only the head is opened here. NextStep advances the queue after each battle calls back.
        if (_ScreenShotDatas.Count > 0)
            this.OpenBattleScreen(_ScreenShotDatas[0]);
    }

    /// <summary>
    /// Runs from the Action callback: waits 0.2 seconds, drops the finished head and opens the next
    /// entry. The chain stops once the list is empty.
    /// </summary>
    IEnumerator<WaitForSeconds> NextStep()
    {
        yield return new WaitForSeconds(0.2f);
        _ScreenShotDatas.RemoveAt(0);
        if (_ScreenShotDatas.Count > 0)
            this.OpenBattleScreen(_ScreenShotDatas[0]);

    }

    /// <summary>
    /// The head entry is always the battle currently being captured.
    /// </summary>
    private List<ScreenShotData> _ScreenShotDatas = new List<ScreenShotData>();
    /// <summary>
    /// Starts a screenshot-mode battle with no backup BGM and the option list as the object to wake
    /// afterwards. It then hides the dungeon manager and the option list. The Action callback
    /// advances the queue through NextStep.
    /// </summary>
    private void OpenBattleScreen(ScreenShotData screenShot)
    {
        UnityEvent unityEvent = new UnityEvent();

        SingletonMonoBehaviour<UtilityManager>.Ins.StartBattleSE();

        // 戦闘画面起動
        BattleManager_In bIn = new BattleManager_In()
        {
            WakeUpObject = SingletonMonoBehaviour<CALBETEC.Option.OptionListController>.Ins.gameObject,
            enemyGroup = screenShot.enemyGroupDatas[0],
            BackUpBGM = AUDIO.EBGM.NONE,
            DebugScreenShotMode = true
        };
        screenShot.Action = () =>
        {
            StartCoroutine(NextStep());
        };

        bIn.screenShot = screenShot;

        SingletonMonoBehaviour<GameManager>.Ins.OpenBattleScreen(bIn);

        SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
        SingletonMonoBehaviour<DungeonManager>.Ins.gameObject.SetActive(false);

        SingletonMonoBehaviour<CALBETEC.Option.OptionListController>.Ins.gameObject.SetActive(false);
    }
    #endregion


    /// <summary>
    /// Replaces any EventTrigger already on the object, so the button keeps only the click listener
    /// passed here.
    /// </summary>
    private void AddEventListenerOnButton(GameObject game, Action<PointerEventData> action)
    {
        if (game.GetComponent<EventTrigger>() != null)
        {
            Destroy(game.GetComponent<EventTrigger>());
        }
        var trigger = game.AddComponent<EventTrigger>();
        trigger.AddPointerClickListener(action);

        return;
    }



    /// <summary>
    /// Does nothing when no cut scene was listed. Otherwise it plays the cut scene at the
    /// dropdown's index. Inside a dungeon, the end event restores dungeon control and uses
    /// EVENT_END; elsewhere it restores the option button.
    /// </summary>
    public void onPlayButton()
    {
        Debug.Log("==> Call onPlayButton");

        CutSceneManager_in cutinn = new CutSceneManager_in();


        if (this._eCUTIDs.Count > 0)
        {
            ECUTID eCUTID = this._eCUTIDs[this._dropdow.value];
            SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen();
            // Shop data comes from the dungeon's dummy items, and is null when no dungeon screen
            // is returned.
            this._shopData = this.SetShopData();
            cutinn.ShopData = this._shopData;
            UnityEvent unityEvent = new UnityEvent();

            if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == COMDATA.ESCREEN.DUGEON) != -1)
            {
                // ダンジョン画面専用の処理
                unityEvent.AddListener(() =>
                {
                    SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(true);
                });
                cutinn.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.EVENT_END;
                cutinn.EndEvent = unityEvent;
            }
            else
            {
                // ギルド専用の処理
                unityEvent.AddListener(() =>
                {
                    SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
                });
                cutinn.EndEvent = unityEvent;
            }

            cutinn.eCUTID1 = eCUTID;

            // IDs from the 1.1 master are marked with that master type. PT_ADD_CUT also gets
            // CH_Lucy as its cut-in character.
            if (eCUTIDs_ver1_1.FindIndex(c => c == cutinn.eCUTID1) != -1)
            {
                cutinn.cUT_MASTER_TYPE = CUT_MASTER_TYPE.CUTID_Var1_1;

                if (cutinn.eCUTID1 == ECUTID.PT_ADD_CUT)
                {
                    cutinn.cutInData.eCHARAID = CHAR.ECHARAID.CH_Lucy;
                }
            }

            // After the cut scene opens, the option screen closes, the pointer is hidden, BDUI
            // becomes interactable if present, the option button is hidden and the guild screen
            // closes.
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutinn);
            SingletonMonoBehaviour<GameManager>.Ins.CloseOptionScreen();
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
            if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI() != null)
            {
                SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI().GetComponent<CanvasGroup>().interactable = true;
            }
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);
            SingletonMonoBehaviour<GameManager>.Ins.CloseGuildScreen();
        }
    }

    /// <summary>
    /// Builds a group containing one enemy: the one at the dropdown's index. Both true last boss
    /// IDs are placed at LAV and every other enemy at S_CENTER. This panel is the object woken when
    /// the battle ends.
    /// </summary>
    public void onPlayBattleButton()
    {
        Debug.Log("==> Call onPlayButton");

        EnemyGroupData enemyGroupData = new EnemyGroupData();
        enemyGroupData.eNEMYGROUPs = new List<EnemyGroup>();
        EnemyGroup enemyGroup = new EnemyGroup();
        enemyGroup.eNEMYDATAs = new List<EnemyDatas>();
        EnemyDatas enemyDatas = new EnemyDatas();
        enemyDatas.eNEMYID = _eENEMYIDs[_dropdowBattle.value];
        if (enemyDatas.eNEMYID == ENEMY.EENEMYID.EN_TRUELASTBOSS || enemyDatas.eNEMYID == ENEMY.EENEMYID.EN_TRUELASTBOSS_S)
        {
            enemyDatas.ePOS = COMDATA.EPOS.LAV;
        }
        else
        {
            enemyDatas.ePOS = COMDATA.EPOS.S_CENTER;
        }

        enemyGroup.eNEMYDATAs.Add(enemyDatas);
        enemyGroupData.eNEMYGROUPs.Add(enemyGroup);

        BattleManager_In bIn = new BattleManager_In()
        {
            WakeUpObject = this.gameObject,
            enemyGroup = enemyGroupData
        };
        SingletonMonoBehaviour<GameManager>.Ins.OpenBattleScreen(bIn);
        SingletonMonoBehaviour<GameManager>.Ins.CloseOptionScreen();
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
        SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon().SetActive(false);
        SingletonMonoBehaviour<BDUIManager>.Ins.gameObject.GetComponent<CanvasGroup>().interactable = true;
    }

    public void onPlayGroupBattleButton()
    {
        Debug.Log("==> Call onPlayButton");

        // Finds the set whose ID sits at the dropdown's index and uses its stored group data as it
        // is.
        EnemyGroupData enemyGroupData = SingletonMonoBehaviour<GameManager>.Ins.enemyGroupMaster.EnemyGroupSets.Find((ENEMY.EnemyGroupSet eg) => eg.ID == _eENEMYGROUPIDs[_dropdowGroupBattle.value]).ENEMYGROUPDATA;

        BattleManager_In bIn = new BattleManager_In()
        {
            WakeUpObject = this.gameObject,
            enemyGroup = enemyGroupData
        };
        SingletonMonoBehaviour<GameManager>.Ins.OpenBattleScreen(bIn);
        SingletonMonoBehaviour<GameManager>.Ins.CloseOptionScreen();
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
        SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon().SetActive(false);
        SingletonMonoBehaviour<BDUIManager>.Ins.gameObject.GetComponent<CanvasGroup>().interactable = true;
    }
    /// <summary>
    /// True only when the address belongs to a screen that is open: Dungeon with the dungeon screen
    /// listed, or Guild with the guild screen listed. When both screens are listed, both addresses
    /// pass.
    /// </summary>
    private bool LocationCheck(EADDRES eADDRES)
    {
        if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == COMDATA.ESCREEN.DUGEON) != -1 && eADDRES == EADDRES.Dungeon)
        {
            return true;
        }
        else if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == COMDATA.ESCREEN.GUILD) != -1 && eADDRES == EADDRES.Guild)
        {
            return true;
        }
        return false;
    }
    private ShopData SetShopData()
    {
        // 商品データの作成
        GameObject dungeon = SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon();
        if (dungeon != null)
        {
            return dungeon.GetComponent<DungeonManager>().DummyShopItemCreate();
        }
        return null;
    }

    /// <summary>
    /// Returns without change when there are no characters. Otherwise it sets every character's
    /// Atk, Def, Spd, Luc, Hp and currentHp to 999 and its Mp, currentMp and MpGain to 20.
    /// </summary>
    public void MutekiMode()
    {
        if (_saveData.charaDatas.Count == 0)
        {
            return;
        }
        else
        {

            CHAR.CharaData charaData = new CHAR.CharaData();
            charaData.Atk = 10;
            foreach (CHAR.CharaData c in _saveData.charaDatas)
            {
                c.Atk = 999;
                c.Def = 999;
                c.Spd = 999;
                c.Luc = 999;
                c.currentHp = 999;
                c.currentMp = 20;
                c.MpGain = 20;
                c.Mp = 20;
                c.Hp = 999;
            }
        }
    }

    /// <summary>
    /// Replaces the jewel count with 99999 rather than adding to it.
    /// </summary>
    public void MaxJwel()
    {
        _saveData.JEWEL = 99999;
        return;
    }

    /// <summary>
    /// Grants 50000 LIFE through the BDUI lacrima manager using INCREMENT. Nothing is granted when
    /// GetScreenBDUI returns null.
    /// </summary>
    public void MaxLacrima()
    {
        LacrimaData t_lacrimaData = new LacrimaData();
        t_lacrimaData.eLACRIMAID = LA.ELACRIMAID.LIFE;
        t_lacrimaData.Number = 50000;
        int index = _saveData.lacrimaDatas.FindIndex(ld => ld.eLACRIMAID == LA.ELACRIMAID.LIFE);
        if (index != -1)
        {
            int currentNum = _saveData.lacrimaDatas[index].Number;
        }
        GameObject screen = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
        if (screen != null)
        {
            screen.GetComponent<BDUIManager>().GetUIObject(EUIOBJ.LACRIMA).GetComponent<BDUILacrimaManager>().GetLacrima(t_lacrimaData, EFFECTTYPE.INCREMENT);
            return;
        }
    }

    /// <summary>
    /// Sets the ShortCutHidden flag on GameManager to true.
    /// </summary>
    public void SetShortCutHidden()
    {
        SingletonMonoBehaviour<GameManager>.Ins.ShortCutHidden = true;
    }

    /// <summary>
    /// Adds each debug item from the system variable master through SaveData.SetItem.
    /// </summary>
    public void GetItem()
    {
        foreach (ItemData itemData in SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.itemDatas)
            _saveData.SetItem(itemData);
    }

    public void LantanSet(int count)
    {
        this._saveData.currentDungeon.CurrentLantan = count;
    }

    /// <summary>
    /// Leaves the current dungeon with a CurrentLantan of exactly 1.
    /// </summary>
    public void LantanMin()
    {
        this._saveData.currentDungeon.CurrentLantan = 1;
    }

    /// <summary>
    /// Looks up the dungeon by the object name "ScreenDungeon" and only logs when it is missing.
    /// Otherwise it saves a floor clear, then opens a won result whose end event returns that
    /// dungeon manager to its result screen.
    /// </summary>
    public void DungeonResultCall()
    {
        GameObject dangeon = GameObject.Find("ScreenDungeon");
        DungeonManager dangeonManager = dangeon != null ? dangeon.GetComponent<DungeonManager>() : null;
        if (dangeonManager == null)
        {
            Debug.Log("ダンジョン画面が開いてる時に実行してください");
            return;
        }
        SingletonMonoBehaviour<DungeonManager>.Ins.UpdateSaveData(DungeonManager.ESAVETYPE.FLOORCLER);
        ResultManager_in resultManager_in = new ResultManager_in();
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(() => dangeonManager.ReturnResultScreen());
        resultManager_in.GameResult = true;
        resultManager_in.EndEvent = unityEvent;
        SingletonMonoBehaviour<GameManager>.Ins.OpenResultScreen(resultManager_in);
        SingletonMonoBehaviour<GameManager>.Ins.CloseOptionScreen();
    }

    /// <summary>
    /// Clears the current lacryma's magic list of the first character, then adds every magic owned
    /// by that character or by CH_None. The first magic added gets UID 0 and the rest take
    /// GetMagicUid. For a Lucy list [A(Lucy), B(other), C(None)], A gets 0, B is skipped and C gets
    /// a generated UID.
    /// </summary>
    private void DbgGetAllMagic()
    {
        CHAR.CharaData currentChara = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().charaDatas[0];
        currentChara.PlayerData.currentLacryma.MagicList.Clear();
        int index = 0;
        foreach (MAGIC.Magic m in SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs)
        {
            if (m.eCHARAID != currentChara.PlayerData.eCHARAID && m.eCHARAID != CHAR.ECHARAID.CH_None)
            {
                Debug.Log("*-----キャラのでもないし、ノンでもないで除外されました" + m.ID);
                continue;
            }
            MAGIC.MagicSlotData magicSlotData = new MAGIC.MagicSlotData();
            if (index == 0)
            {
                magicSlotData.UID = 0;
                index++;
            }
            else
            {
                magicSlotData.UID = currentChara.PlayerData.GetMagicUid();
            }

            magicSlotData.ExMagic = new();
            magicSlotData.EMAGICID = m.ID;
            magicSlotData.NewFlg = true;
            _saveData.SetMagic(currentChara.PlayerData.currentLacryma, magicSlotData);
        }
        return;
    }
}

/// <summary>
/// Carries one shot's settings between this panel and the dungeon or battle screen. index and
/// floorNum start at -1 until a flow fills them. Action is the continuation that the flows in this
/// panel assign before opening a screen.
/// </summary>
public class ScreenShotData
{
    public QUEST.EQUESTID EQUESTID;
    public EV.EROOMTYPE eROOMTYPE;
    public int index = -1;
    public int floorNum = -1;
    public List<EnemyGroupData> enemyGroupDatas;
    public string FileName;
    public System.Action Action;
    public DS.E_DUNGEON_FLOOR_TYPE E_DUNGEON;
    public int ShotNum;
    public DIFF.EDEFFID eDEFFID;
}
// ダミーキャラ情報の作成
public class DummySaveData
{
    private CHAR.CharaMaster _charaMaster;
    private SYS.SystemVariableMaster _systemVariableMaster;
    private GameManager _gameManager;

    /// <summary>
    /// Must run before the fields are used, because it caches the GameManager together with its
    /// chara master and system variable master.
    /// </summary>
    public void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
        _charaMaster = _gameManager.charaMaster;
        _systemVariableMaster = _gameManager.systemVariableMaster;
    }
}
