/*
 * Handles the player's side of battle navigation: paying for and doing a deck reload, cycling and
 * highlighting the targeted enemy, registering shortcut consoles, a navigation mode that walks
 * through status and amulet objects, pan-camera mode, spawning cut-scene objects, and reordering
 * the player characters who still have to act. OpenBDUINavigate and CloseNaviGate work as a pair.
 * Opening sets OpenNavigateMode, locks the battle UI and hands a list of objects to
 * BDUINavigateManager. That manager's end event calls CloseNaviGate, which unlocks the UI,
 * rebuilds the shortcuts through BattleShortCut and selects an enemy button again. The methods
 * share TempBattleData.EnemyDatas (enemy objects and their B_STATUS panels), BCHARs,
 * LiveEnemySEQs, TempBattleData.CTEnemySEQ as the current target, and _bGOBJLISTs for spawned cut
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AM;
using AUDIO;
using CAM;
using CHAR;
using COMDATA;
using DamageNumbersPro;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using CALBETEC;
using CALBETEC.UI;
using LANTAN;
using MAGIC;
using NAVI;
using Steamworks;
using SYS;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

    public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
    {
        #region PlayerCommand

        /// <summary>
        /// A cost is charged only when the AUTOReload system flag is false, and its kind comes from
        /// eRELAODCOST: HP uses UtilityManager.GetReloadHPCost, MP uses the fixed ReloadMpCost, and
        /// any other value charges nothing. The hand is then refilled from the current deck for
        /// this character's SEQ, and the command UI is rebuilt with the caller's redraw flag.
        /// </summary>
        private void DeckReload(CharaData charaData, bool redraw = false)
        {
            // AUTOはカスタム設定でリロードしない設定になってた場合MP消費しない
            if (!GameManager.Ins.systemVariableMaster.SystemPrm.AUTOReload)
            {
                switch (GameManager.Ins.systemVariableMaster.SystemPrm.eRELAODCOST)
                {
                    case ERELAODCOST.HP:
                        // The cost is subtracted directly with no clamp in this method, so
                        // currentHp 4 with a cost of 6 leaves -2.
                        charaData.currentHp -= UtilityManager.Ins.GetReloadHPCost(charaData);
                        break;
                    case ERELAODCOST.MP:
                        charaData.currentMp -= GameManager.Ins.systemVariableMaster.SystemPrm.ReloadMpCost;
                        break;
                }
            }
            // The reload runs after the cost is taken, whatever the setting, so every call refills
            // the hand.
            HandSlotReload(charaData.PlayerData.HandCard, charaData.PlayerData.CurrentDeck, charaData.SEQ);
            UpdateCommand(true,false,redraw);

            // The tutorial hook fires last, after the command UI already shows the new hand; the
            // null-conditional call makes a missing listener harmless.
            _tutorialReload?.Invoke();
        }
        #endregion
        /// <summary>
        /// Looks up the enemy by SEQ, destroys its status panel and nulls the reference. The seq
        /// must belong to an entry in EnemyDatas, because Find returns null otherwise.
        /// </summary>
        public void EnemyStatusDestroy(int seq)
        {
            EnemyDataGroup tmpEnemy =
            TempBattleData.EnemyDatas.Find((EnemyDataGroup en) => en.charaData.SEQ == seq);
            Destroy(tmpEnemy.B_STATUS);
            // Nulling matters because HideTargetBoard, SetTargetBoard, OpenBDUINavigate and
            // CloseNaviGate all skip entries whose B_STATUS is null.
            tmpEnemy.B_STATUS = null;
        }

        #region ReturnInstance
        /// <summary>
        /// Returns the first Button found on obj or below it, or null when there is none. Every
        /// enemy, status and shortcut button in this class is reached through it.
        /// </summary>
        private Button GetObjButton(GameObject obj)
        {
            return obj.GetComponentInChildren<Button>();
        }
        #endregion

        #region ViewController

        /// <summary>
        /// Marks obj through its BattleTargetManager with the same SetTarget(false) call that
        /// SelectEnemyTarget uses before it highlights the status board.
        /// </summary>
        public void SetTarget(GameObject obj)
        {
            obj.GetComponent<BattleTargetManager>().SetTarget(false);
        }

        /// <summary>
        /// Clears every shortcut and registers them again: the navigation-open console, the
        /// enemy-cycle console and, with two or more party members, the character-change console,
        /// followed by the help shortcuts. CloseNaviGate and EndPanCameraControl both call it to
        /// restore the normal battle layout.
        /// </summary>
        public void BattleShortCut()
        {
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            QUEST.Quest tmp = GameManager.Ins.questMaster.Quests.Find(qm => qm.ID == _saveData.currentDungeon.qUESTID);
            //ショートカットを大本にする
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
            // This console reuses the navigate manager's own open button and calls
            // OpenBDUINavigate with no target, so the current enemy's first panel object becomes
            // the starting slot.
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                _bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject(),
                ESHORTCUTLAYOUT.TOP_L,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_DETAIL.ToString()),
                false,
                false,
                "",
                false,
                false,
                false,
                1f,
    () =>
    {
        OpenBDUINavigate();
    }
                );
            // The enemy-select shortcut always steps forward, wrapping around LiveEnemySEQs.
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                _dummyButtonEnemySelect,
                ESHORTCUTLAYOUT.TOP_L,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SELECTENEMY.ToString()),
                false,
                false,
                "",
                false,
                false,
                false,
                1f,
    () =>
    {
        SelectEnemyTarget(true);
    }
            );
            // With a single character ActionCharaChangeWithSpecifiedIndex could never find two
            // candidates, so the console and the clickable status panels are skipped.
            if (_saveData.charaDatas.Count >= 2)
            {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                    _DummyButtonShoutCutCharaChange,
                    ESHORTCUTLAYOUT.TOP_L,
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BATTLE_CHARACTER_CHANGE.ToString()),
                    false,
                    false,
                    "",
                    false,
                    false,
                    false,
                    1f,
    () => {
        ActionCharaChange(E_S_DIRECTION.Right);
    }
                );
                SetCharacterChangePanel();
            }

            CreateHelpShortCut();

            //通常通りに戻す
            if (OpenNavigateMode) { CloseNaviGate(); }
            // The battle screen is re-enabled only after all consoles are in place.
            BattleScreenControl(true);
        }
        /// <summary>
        /// For each player character, makes the shared CHARASTATUS canvas group clickable, enables
        /// raycasts on that character's change panel, and binds its button to move that character's
        /// SEQ to the front of the acting order.
        /// </summary>
        private void SetCharacterChangePanel()
        {
            foreach (var BC in BCHARs)
            {
                GetCanvasGroup(BDUIManager.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).blocksRaycasts = true;
                GetCanvasGroup(BDUIManager.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).interactable = true;
                BattleActionManager Ba = BC.GetComponent<BattleActionManager>();
                GameObject tmpOBJ = Ba.BCUIStatus.GetComponent<BDUIStatusManager>().GetCharacterChange();



                Ba.BCUIStatus.GetComponent<BDUIStatusManager>().SetCharacterChangePanelRayCast(true);
                // Ba is declared inside the loop body, so each lambda captures its own character
                // and not the last one iterated.
                GetObjButton(tmpOBJ).RemoveAllAndAddListener(
                    () => {
                        ActionCharaChangeWithSpecifiedIndex(Ba.charaData.SEQ);
                    });
            }
        }
        /// <summary>
        /// Undoes SetCharacterChangePanel: the CHARASTATUS group stops taking input and every
        /// change button loses its listeners. OpenBDUINavigate calls it first, so status panels
        /// cannot trigger a swap while navigating.
        /// </summary>
        public void DelCharacterChangePanel()
        {
            foreach (var BC in BCHARs)
            {
                GetCanvasGroup(BDUIManager.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).blocksRaycasts = false;
                GetCanvasGroup(BDUIManager.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).interactable = false;
                BattleActionManager Ba = BC.GetComponent<BattleActionManager>();
                GameObject tmpOBJ = Ba.BCUIStatus.GetComponent<BDUIStatusManager>().GetCharacterChange();

                Ba.BCUIStatus.GetComponent<BDUIStatusManager>().SetCharacterChangePanelRayCast(false);
                GetObjButton(tmpOBJ).onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Moves the target one step through the living enemies and wraps at both ends. With 3 live
        /// enemies, index 2 forward gives (2+1)%3 = 0. Nothing happens while an action is running
        /// or when one or no enemy is alive.
        /// </summary>
        private void SelectEnemyTarget(bool isForward)
        {
            if (StartActionFlg) return;
            //生きてるリスト
            if (LiveEnemySEQs.Count <= 1)
            {
                Debug.Log($"=< SelectEnemyTargetNot Select Enemy {LiveEnemySEQs.Count}");
                return;
            }


            // index is -1 when the current target is not in the live list, for example after it
            // died. The else branch then picks the first (forward) or last (backward) live enemy.
            int index = LiveEnemySEQs.FindIndex(le => le.SEQ == TempBattleData.CTEnemySEQ);
            if (index != -1)
            {
                //インデックスを変更
                int newIndex;
                if (isForward)
                {
                    newIndex = (index + 1) % LiveEnemySEQs.Count; // 次へ進む
                }
                else
                {
                    // Count is added before the modulo because C# % keeps the sign of the left
                    // operand: (0-1)%3 would be -1, but (0-1+3)%3 gives 2, the last enemy.
                    newIndex = (index - 1 + LiveEnemySEQs.Count) % LiveEnemySEQs.Count; // 前に戻る
                }
                // 現在の `CTEnemySEQ` が含まれている場合
                EnemyDataGroup E = TempBattleData.EnemyDatas.Find((EnemyDataGroup ed) => ed.charaData.SEQ == LiveEnemySEQs[newIndex].SEQ);

                // E is null only when a live SEQ has no entry in EnemyDatas, and then the target
                // stays as it was.
                if (E != null)
                {
                    BattleTargetManager btmPre = E.BCHARENEMY.GetComponent<BattleTargetManager>();
                    btmPre.SetTarget(false);
                    SetTargetBoard(E.BCHARENEMY);
                }
            }
            else if (LiveEnemySEQs.Count > 0)
            {
                // `CTEnemySEQ` が含まれていない場合、リストの先頭または末尾を選択
                int selectedIndex = isForward ? 0 : LiveEnemySEQs.Count - 1;
                EnemyDataGroup E = TempBattleData.EnemyDatas.Find((EnemyDataGroup ed) => ed.charaData.SEQ == LiveEnemySEQs[selectedIndex].SEQ);
                if (E != null)
                {
                    BattleTargetManager btmPre = E.BCHARENEMY.GetComponent<BattleTargetManager>();
                    btmPre.SetTarget(false);
                    SetTargetBoard(E.BCHARENEMY);
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Turns off the highlight on every enemy status panel that still exists.
        /// </summary>
        private void HideTargetBoard()
        {
            TempBattleData.EnemyDatas.ForEach(e =>
            {
                if (e.B_STATUS != null)
                {
                    e.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().SetTarget(false);
                }
            });
        }
        /// <summary>
        /// Highlights exactly one panel, the one whose SEQ matches obj's BattleActionManager, and
        /// clears all others. obj must carry a BattleActionManager.
        /// </summary>
        private void SetTargetBoard(GameObject obj)
        {
            TempBattleData.EnemyDatas.ForEach(e =>
            {
                if (e.charaData.SEQ != obj.GetComponent<BattleActionManager>().charaData.SEQ)
                {
                    if (e.B_STATUS != null)
                    {
                        e.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().SetTarget(false);
                    }
                }
                else
                {
                    if (e.B_STATUS != null)
                    {
                        e.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().SetTarget(true);
                    }
                }

            }
            );
        }

        /// <summary>
        /// Switches interactable and blocksRaycasts on the battle screen and on each BDUI object in
        /// AccseceUIOBJs, and forces the option button to the same state. Each part must have a
        /// CanvasGroup.
        /// </summary>
        private void BattleScreenControl(bool Flg)
        {
            Debug.Log($" ==> Call BattleScreenControl(){Flg.ToString()}");
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(Flg);
            //
            GameObject tmp = GameManager.Ins.GetScreenBattle();
            if (tmp != null) // BattleScreenのオン、オフ制御
            {
                // A screen that is inactive keeps its previous CanvasGroup state, so it is not
                // unlocked when it is shown again later.
                if (tmp.activeSelf)
                {
                    tmp.GetComponent<CanvasGroup>().interactable = Flg;
                    tmp.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                }
            }
            tmp = GameManager.Ins.GetScreenBDUI();
            if (tmp != null)//BDUIの//// // BattleScreenのオン、オフ制御
            {
                // Entries whose UI object is missing are skipped. The same BDUI activeSelf check
                // applies to every entry.
                foreach (EUIOBJ obj in AccseceUIOBJs)
                {
                    GameObject UIObj = BDUIManager.Ins.GetUIObject(obj);
                    if (UIObj != null)
                    {
                        if (tmp.activeSelf) // BattleScreenのオン、オフ制御
                        {
                            UIObj.GetComponent<CanvasGroup>().interactable = Flg;
                            UIObj.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Returns null only for a true null reference. The ?. operator does not use Unity's
        /// overloaded ==, so a destroyed object still reaches GetComponent.
        /// </summary>
        private CanvasGroup GetCanvasGroup(GameObject obj)
        {
            return obj?.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Builds the list of objects the navigator walks through: each enemy's behavior and
        /// buff/debuff objects, grouped per enemy and ordered left to right by world x, then the
        /// player characters' buff/debuff objects, then the amulets (outside the tutorial), then
        /// the lantern ability panel. It then locks the battle UI and hands the list to
        /// BDUINavigateManager, which calls CloseNaviGate when it ends.
        /// </summary>
        public void OpenBDUINavigate(GameObject TargetObject = null)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
            DelCommandPrefab();
            DelCharacterChangePanel();
            // The command and change-panel cleanup above runs even when the mode is already open;
            // only the build below is skipped on a repeat call.
            if (OpenNavigateMode) return;
            OpenNavigateMode = true;
            BDUINavigateManager_In tmpIn = new BDUINavigateManager_In()
            {
                EndEvent = new UnityEvent(),
                NaviObjects = new List<GameObject>(),
                AccseceUIOBJs = _accseceDetailScreenUIOBJs
            };
            //Enemyの選択ボタン
            CleanOnSelectEnemyTarget();
            // Clean the navigation of the EnemyNavigateList buttons if the list is set
            if (EnemyNavigateList != null)
            {
                SelectableUtility.SetCleanNavigation(
                    EnemyNavigateList.Select(obj => GetObjButton(obj)));
            }
            // Add a listener to the end event of the BDUINavigateManager_In instance
            tmpIn.EndEvent.AddListener(() => CloseNaviGate());

            // Store the current selected game object to be used later
            tmpIn.EventSystemTarget = EventSystem.current.currentSelectedGameObject;
            //位置分け
            List<NaviPos> tmpNavis = new List<NaviPos>();
            // Enemies whose status panel was destroyed contribute nothing.
            foreach (EnemyDataGroup E in TempBattleData.EnemyDatas)
            {
                if (E.B_STATUS != null)
                {
                    E.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().EnableCustamButton(true);
                    NaviPos tPos = new NaviPos()
                    {
                        XPos = E.BCHARENEMY.GetComponent<Transform>().position.x
                    };
                    tPos.Objs.AddRange(E.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().GetBehaviorObjects());
                    tPos.Objs.AddRange(E.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().GetBuffDebuffObjects());
                    // A target passed by the caller wins. Otherwise the first object of the
                    // currently targeted enemy's panel is the start, provided that panel has any
                    // objects.
                    if (TargetObject == null && E.charaData.SEQ == TempBattleData.CTEnemySEQ && tPos.Objs.Count != 0)
                    {
                        TargetObject = tPos.Objs[0];
                    }
                    tmpNavis.Add(tPos);
                }
            }
            // Sorting by x puts enemies in screen order: panels at x = 3, -2 and 0 come out as -2,
            // 0, 3. List.Sort is not stable, so two enemies at the same x may come out either way.
            tmpNavis.Sort((a, b) => a.XPos.CompareTo(b.XPos));
            foreach (var C in tmpNavis)
            {
                tmpIn.NaviObjects.AddRange(C.Objs);
            }

            // A character counts only when GetBuffDebuffObjects returns a list; an empty list adds
            // nothing but still enables its custom button.
            foreach (var BC in BCHARs)
            {
                BattleActionManager Ba = BC.GetComponent<BattleActionManager>();
                if (Ba.BCUIStatus.GetComponent<BDUIStatusManager>().GetBuffDebuffObjects() != null)
                {
                    Ba.BCUIStatus.GetComponent<BDUIStatusManager>().EnableCustamButton(true);
                    tmpIn.NaviObjects.AddRange(Ba.BCUIStatus.GetComponent<BDUIStatusManager>().GetBuffDebuffObjects());
                }
            }
            //アミュレット
            if (!UtilityManager.Ins.IsTutorial())
            {
                var Amus = _bDUAmulet.GetComponent<BDUIAmuletManager>().GetAmuletObjects();
                tmpIn.NaviObjects.AddRange(Amus);
            }
            //灯火
            if (UtilityManager.Ins.CheckLanternAbility() && _saveData.ELANTANABILITYID != LANTAN.ELANTANABILITYID.NONE)
            {
                // The lantern panel is added only when the lantern ability check passes and an
                // ability other than NONE is saved.
                tmpIn.NaviObjects.Add(BDUILantanManager.Ins.AbilityDiscriptionPanel());
            }
            // With nothing to walk through, the enemy-button listeners and navigation are restored
            // and the previous selection is reselected. CloseNaviGate then runs at once;
            // OpenNavigateMode is already true here, so it gets reset.
            if (tmpIn.NaviObjects.Count == 0)
            {
                OnSelectEnemyTarget();
                EnemyButtonNavi();
                EventSystem.current.SetSelectedGameObject(tmpIn.EventSystemTarget);
                CloseNaviGate();
                return;
            }

            // slot stays -1 when TargetObject was not collected into the list.
            if (TargetObject != null)
            {
                int tmpInt = -1;
                for (int i = 0; i < tmpIn.NaviObjects.Count; i++)
                {
                    if (tmpIn.NaviObjects[i] == TargetObject)
                    {
                        tmpInt = i;
                        break;
                    }
                }
                // slot is set only when a target exists; with none, tmpIn.slot keeps its
                // initializer's value.
                tmpIn.slot = tmpInt;
            }

            // The lock-down order hides the pointer, disables the battle screen, and hides the
            // item and menu panels before the navigate manager opens.
            UtilityManager.Ins.AwayPointerMain();
            BattleScreenControl(false);
            _bDUiItem.SetActive(false);
            _bDUIMenu.SetActive(false);
            tmpIn.BallteFLG = true;
            SingletonMonoBehaviour<BDUIAmuletManager>.Ins.SetTouchAmulet();
            SingletonMonoBehaviour<BDUINavigateManager>.Ins.OpenNavigateMode(tmpIn);
            // The enemy left and right buttons are disabled last; CloseNaviGate enables them again
            // at its very end.
            EnableEnemySelect(false);

            _tutorialOpenNavigate?.Invoke();
        }
        /// <summary>
        /// Only interactable changes and raycasts stay as they are. Both buttons need a
        /// CanvasGroup.
        /// </summary>
        private void EnableEnemySelect(bool Flg)
        {
            GetCanvasGroup(_buttonEnemySelectLeft).interactable = Flg;
            GetCanvasGroup(_buttonEnemySelectRight).interactable = Flg;
        }
        /// <summary>
        /// Reverses OpenBDUINavigate: it turns off the custom buttons on enemy and character
        /// panels, restores the item and menu panels, shortcuts, enemy listeners and commands, and
        /// then selects an enemy button so controller focus lands on the field.
        /// </summary>
        private void CloseNaviGate()
        {
            EnableEnemySelect(false);
            TempBattleData.EnemyDatas.ForEach(e =>
            {
                if (e.B_STATUS != null)
                {
                    e.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().EnableCustamButton(false);
                }
            });
            foreach (var BC in BCHARs)
            {
                BattleActionManager Ba = BC.GetComponent<BattleActionManager>();
                if (Ba.BCUIStatus.GetComponent<BDUIStatusManager>().GetBuffDebuffObjects() != null)
                {
                    Ba.BCUIStatus.GetComponent<BDUIStatusManager>().EnableCustamButton(false);
                }
            }
            // The flag must be cleared before BattleShortCut, because BattleShortCut calls
            // CloseNaviGate whenever OpenNavigateMode is still true.
            OpenNavigateMode = false;
            BattleShortCut();
            _bDUiItem.SetActive(true);

            // The menu stays hidden when _hiddenMenuFlg is set, while the item panel is always
            // shown again.
            if (!_hiddenMenuFlg)
            {
                _bDUIMenu.SetActive(true);
            }
            OnSelectEnemyTarget();
            EnemyButtonNavi();
            UpdateCommand(false, true);
            SingletonMonoBehaviour<BDUIAmuletManager>.Ins.SetNavigate();
            UtilityManager.Ins.AwayPointer();
            UtilityManager.Ins.DelDescriptionBoard();
            // Rebinds the open button so the next press starts from the current target's first
            // panel object.
            GetObjButton(_bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject()).RemoveAllAndAddListener(
    () =>
    {
        OpenBDUINavigate();
    });
            EnemyDataGroup E = TempBattleData.EnemyDatas.Find((EnemyDataGroup ed) => ed.charaData.SEQ == TempBattleData.CTEnemySEQ);
            if (E != null && !E.charaData.DeathFlg)
            {
                // BCHARENEMYs is indexed directly by the enemy SEQ. If the current target is
                // missing or dead, the first live enemy is selected instead, on the
                // assumption that that list is not empty.
                GetObjButton(BCHARENEMYs[TempBattleData.CTEnemySEQ]).Select();
            }
            else
            {
                GetObjButton(BCHARENEMYs[LiveEnemySEQs[0].SEQ]).Select();
            }

            _tutorialCloseNavigate?.Invoke();
            // Enemy selection is enabled only after focus has moved to an enemy button.
            EnableEnemySelect(true);
        }
        /// <summary>
        /// Starts free camera panning unless PANCameraFlg is set. It locks the battle screen and
        /// option button and passes the current selection to the camera manager, which calls
        /// EndPanCameraControl when finished.
        /// </summary>
        private void StartPanCameraControl()
        {
            if (!PANCameraFlg)
            {
                BDUICameraControlManager_In tmpIn = new BDUICameraControlManager_In()
                {
                    EndEvent = new UnityEvent()
                };
                tmpIn.EndEvent.AddListener(() => EndPanCameraControl());
                // The selection is stored so the camera manager can return focus to it when
                // panning ends.
                tmpIn.EventSystemTarget = EventSystem.current.currentSelectedGameObject;

                BattleScreenControl(false);
                _bDUiItem.SetActive(false);
                OnBattleScreen();
                SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);
                SingletonMonoBehaviour<BDUICameraControlManager>.Ins.StartCameraControl(tmpIn);
            }
        }
        /// <summary>
        /// Restores the item panel, the battle screen and the shortcuts after panning.
        /// BattleShortCut itself enables the battle screen again and forces the option button on,
        /// so those states end up set twice.
        /// </summary>
        private void EndPanCameraControl()
        {
            UtilityManager.Ins.AwayPointer();
            _bDUiItem.SetActive(true);
            BattleScreenControl(true);
            OnBattleScreen();
            BattleShortCut();
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
        }

        /// <summary>
        /// Registers an on-select (focus) listener, not a click listener, on each enemy button, so
        /// moving the cursor onto an enemy calls OnTargetCharacter for it. Each loop iteration
        /// captures its own enemy.
        /// </summary>
        private void OnSelectEnemyTarget()
        {
            foreach (var enemy in TempBattleData.EnemyDatas)
            {
                GetObjButton(enemy.BCHARENEMY).GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
                    { OnTargetCharacter(enemy.BCHARENEMY); });
            }

        }
        /// <summary>
        /// Removes every onClick listener from each enemy's button before navigation opens. The
        /// on-select listeners are replaced separately by OnSelectEnemyTarget.
        /// </summary>
        private void CleanOnSelectEnemyTarget()
        {
            foreach (var enemy in TempBattleData.EnemyDatas)
            {
                GetObjButton(enemy.BCHARENEMY).onClick.RemoveAllListeners();
            }

        }

        /// <summary>
        /// Toggles the button indicator on every enemy in EnemyDatas, including dead ones.
        /// </summary>
        public void BattleNaviGateEnemy(bool Flg)
        {
            TempBattleData.EnemyDatas.ForEach(e => e.BCHARENEMY.GetComponent<BattleActionManager>().EnableButtonIndicator(Flg));
        }

        /// <summary>
        /// Destroys every object that PlayCut recorded and empties the list. Shadows are parented
        /// under their object, so they go with it.
        /// </summary>
        private void DestroyBGObj()
        {
            foreach (CUT.ObjList OL in _bGOBJLISTs)
            {
                // Destroy is deferred to the end of the frame, but clearing the list right away
                // stops anything from reaching these entries again.
                Destroy(OL.OBJ);
            }

            _bGOBJLISTs.Clear();
        }

        /// <summary>
        /// Runs one cut-scene behavior. BACKGROUND re-initialises the parallax background;
        /// INSTANTIATE_FX and INSTANTIATE_OBJECT spawn under _fieldObjects at a direct or
        /// PositionManager position; any other type does nothing here.
        /// </summary>
        public void PlayCut(CUT.Behavior b)
        {
            CUT.ObjList tmpObj = null; //変更する可能性が高いOBJ
            GameObject tmpGameObject = null;
            switch (b.TYPE)
            {
                case CUT.EBHAVIORTYPE.BACKGROUND:
                    _scrollBackPanel.GetComponent<ParallaxBackgroundManager>().CutSceneInitialized(b.BG);
                    break;
                case CUT.EBHAVIORTYPE.INSTANTIATE_FX:
                    CUTFX.CutFx tmpFx = GameManager.Ins.cutFxMaster.CFXs.Find((CUTFX.CutFx co) => co.ID == b.INSTANTIATE_ID.FXID);
                    // A missing FX prefab logs and returns, leaving nothing spawned or recorded.
                    if (tmpFx.FXOBJ == null) { Debug.Log("Fxが設定されていません"); return; }
                    var tmpObj2 = Instantiate(tmpFx.FXOBJ);
                    tmpObj2.name = "CUT_FX_" + b.INSTANTIATE_ID.FXID.ToString();
                    tmpObj2.transform.SetParent(_fieldObjects.transform);
                    if (b.DIRECTPOSFLG)
                    {
                        tmpObj2.transform.localPosition = b.DIRECTPOS;
                    }
                    else
                    {
                        tmpObj2.transform.localPosition = PositionManager.GetPOS(b.POS);
                    }
                    // BSEQ 0 means play once untracked: the particle is not added to _bGOBJLISTs,
                    // so DestroyBGObj never removes it.
                    if (b.BSEQ == 0) { tmpObj2.GetComponent<ParticleSystem>().Play(); return; }

                    tmpObj = new CUT.ObjList();


                    tmpObj.OBJIDTYPE = b.INSTANTIATE_ID.OBJIDTYPE;
                    tmpObj.ID = (int)b.INSTANTIATE_ID.FXID;
                    tmpObj.NAME = b.TALKSCRIPT;
                    tmpObj.BSEQ = b.BSEQ;

                    // LOOP decides whether the recorded particle is marked PARTICLE or
                    // PARTICLE_ONESHOT.
                    if (b.LOOP)
                    {
                        tmpObj.OBJTYPE = CUT.EOBJTYPE.PARTICLE;
                    }
                    else
                    {
                        tmpObj.OBJTYPE = CUT.EOBJTYPE.PARTICLE_ONESHOT;
                    }

                    tmpObj.OBJ = tmpObj2;
                    _bGOBJLISTs.Add(tmpObj);

                    break;
                case CUT.EBHAVIORTYPE.INSTANTIATE_OBJECT:
                    CUTOBJ.CutObj tmpCut = GameManager.Ins.cutObjMaster.CFOBJ.Find((CUTOBJ.CutObj co) => co.ID == b.INSTANTIATE_ID.OBJID);
                    if (tmpCut.OBJ == null) { Debug.Log("オブジェクトが配置されていません"); return; }
                    tmpObj = new CUT.ObjList();
                    tmpObj.BSEQ = b.BSEQ;
                    //基本はスプライトを用いたオブジェクト
                    tmpObj.OBJTYPE = CUT.EOBJTYPE.SPRITE;
                    tmpObj.OBJIDTYPE = b.INSTANTIATE_ID.OBJIDTYPE;//  キャラか敵かどうか
                    tmpObj.ID = (int)b.INSTANTIATE_ID.OBJID;// 出現オブジェクトマスタＩＤ

                    tmpObj.eBHAVIORTYPE = b.TYPE;

                    // CutSceneActionManager is disabled on the spawned copy, so the object does
                    // nothing on its own and only what PlayCut sets applies.
                    tmpObj.OBJ = Instantiate(tmpCut.OBJ); // 出現するオブジェクト
                    tmpObj.OBJ.name = "CUT_OBJECT_" + b.INSTANTIATE_ID.OBJID.ToString();
                    tmpObj.OBJ.GetComponent<CutSceneActionManager>().enabled = false;
                    tmpObj.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER;
                    // GetComponentInChildren<Transform> returns the root's own transform, and
                    // enumerating a Transform yields direct children only. Grandchildren therefore
                    // keep their original sorting order.
                    foreach (Transform T in tmpObj.OBJ.GetComponentInChildren<Transform>())
                    {
                        if (T.gameObject.GetComponent<SpriteRenderer>() != null)
                        {
                            T.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER;
                        }
                        if (T.gameObject.GetComponent<ParticleSystemRenderer>() != null)
                        {
                            T.GetComponent<ParticleSystemRenderer>().sortingOrder = b.SORTINGORDER;
                        }
                    }
                    // Parenting with worldPositionStays false keeps the prefab's local transform
                    // before the position is set below.
                    tmpObj.OBJ.GetComponent<Transform>().SetParent(_fieldObjects.transform, false);
                    // The fade runs only for a non-zero duration: the start color is applied at
                    // once and DOTween animates toward the end color.
                    if (b.INSTANTIATE_FADE_DURATION != 0)
                    {
                        tmpObj.OBJ.GetComponent<SpriteRenderer>().color = b.INSTANTIATE_FADE_START_COLOR;
                        tmpObj.OBJ.GetComponent<SpriteRenderer>().DOColor(b.INSTANTIATE_FADE_END_COLOR, b.INSTANTIATE_FADE_DURATION);
                    }

                    if (b.DIRECTPOSFLG)
                    {
                        tmpObj.OBJ.transform.localPosition = b.DIRECTPOS;
                    }
                    else
                    {
                        tmpObj.OBJ.transform.localPosition = PositionManager.GetPOS(b.POS);
                    }
                    // The shadow is either a sprite built from the behavior's own data or a
                    // ShadowPrefab driven by ShadowManager with BChara set to the object. Either
                    // way it sorts one below the object, so order 10 puts the shadow at 9 and
                    // draws it behind.
                    if (b.SHADOW_SPRITE != null)
                    {
                        //エディターで作ったスプライトを適用する
                        tmpGameObject = new GameObject();
                        tmpGameObject.AddComponent<SpriteRenderer>();
                        tmpGameObject.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
                        tmpGameObject.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
                        tmpGameObject.GetComponent<Transform>().localScale = b.SHADOW_SIZE;
                        tmpGameObject.transform.SetParent(tmpObj.OBJ.transform, false);
                        tmpGameObject.GetComponent<SpriteRenderer>().sortingOrder = tmpObj.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
                        tmpGameObject.transform.localPosition = b.SHADOW_POS;
                        tmpObj.SHADOW = tmpGameObject;
                    }
                    else
                    {
                        //外部と同一のスプライトを適用する
                        tmpGameObject = Instantiate(ShadowPrefab);
                        tmpGameObject.transform.SetParent(tmpObj.OBJ.transform, false);
                        tmpGameObject.transform.localPosition = b.SHADOW_POS;
                        tmpGameObject.GetComponent<ShadowManager>().BChara = tmpObj.OBJ;
                        tmpGameObject.GetComponent<SpriteRenderer>().sortingOrder = tmpObj.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
                        tmpGameObject.GetComponent<ShadowManager>().Init(false, true, b.SHADOW_SIZE.x, b.SHADOW_SIZE.y);
                        tmpObj.SHADOW = tmpGameObject;
                    }
                    // Flipping is done by rotation with _quaternion_X_reversal, not by changing
                    // the scale sign.
                    if (b.INSTANTIATE_FLIP)
                    {
                        tmpObj.OBJ.transform.localRotation = _quaternion_X_reversal;
                    }
                    // The object is recorded before the animator trigger, so DestroyBGObj can
                    // remove it whether or not the trigger runs.
                    _bGOBJLISTs.Add(tmpObj);
                    //animatorを使用しているタイプのもの（アニメーションにトリガーはセットする）
                    if (b.TRIGGER != "")
                    {
                        // The trigger is set only for a non-empty name, and the object must then
                        // have an Animator.
                        tmpObj.OBJ.GetComponent<Animator>().SetTrigger(b.TRIGGER);
                    }
                    break;
                default:
                    //何もないか、セリフか、画像
                    break;
            }
        }

        #endregion


        #region Action

        #region CharaAction
        /// <summary>
        /// Collects the run of player entries in LiveOrderSEQs from TurnEndCharCount up to the
        /// first non-player entry, keeping only those not dead and not skipping, along with their
        /// slots. It rotates them so the character whose Seq equals specifiedIndex comes first,
        /// writes them back and restarts SelectAction. specifiedIndex is compared with Seq, not
        /// used as a list position, and -1 or an unknown Seq leaves the order unrotated.
        /// </summary>
        private void ActionCharaChangeWithSpecifiedIndex(int specifiedIndex)
        {
            int tmpChangeChara = TempBattleData.TurnEndCharCount;
            if (OpenNavigateMode) return;
            List<OrderList> tmpOrderSEQs = new List<OrderList>();
            List<int> tmpOrderSlots = new List<int>();
            // Example: entries A, B, dead D, C and then an enemy at slots 2 to 6 give candidates
            // [A, B, C] with slots [2, 3, 5]; the scan stops at slot 6.
            for (; tmpChangeChara < _saveData.tmpBattleData.LiveOrderSEQs.Count; tmpChangeChara++)
            {
                //次ターンのキャラを取り出す（敵が来た時は切り上げる）
                if (_saveData.tmpBattleData.LiveOrderSEQs[tmpChangeChara].eCHARATYPE != ECHARATYPE.PLAYER) break;
                // BCHARs is indexed by the order entry's Seq.
                BattleActionManager tmpBa = BCHARs[_saveData.tmpBattleData.LiveOrderSEQs[tmpChangeChara].Seq].GetComponent<BattleActionManager>();
                if (!tmpBa.charaData.DeathFlg && !tmpBa.charaData.TurnSkipFlg)
                {
                    tmpOrderSEQs.Add(_saveData.tmpBattleData.LiveOrderSEQs[tmpChangeChara]);
                    tmpOrderSlots.Add(tmpChangeChara);
                }
            }
            // Fewer than two candidates means there is no one to swap with, and the return comes
            // before any sound or UI change.
            if (tmpOrderSEQs.Count <= 1) { Debug.Log("ActionCharaChange: 入れ替え先なし"); return; }
            //入れ替えに際してSE
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_back);
            //パネルを戻しておく
            BDUIManager.Ins.GetBDUIStatusPrefabs().ForEach(bc => bc.GetComponent<BDUIStatusManager>().SwitchSelected(_systemVariableMaster.SystemColor.SystemColorCharaStatus_Default));
            // The pending commands and the first actor's planned MP are cleared before the order
            // changes, so nothing selected for the old actor carries over.
            DelCommandPrefab();
            //行動前に確定したMPを削る
            GetBattleActionManager(BCHARs[_saveData.tmpBattleData.LiveOrderSEQs[TempBattleData.TurnEndCharCount].Seq]).BCUIStatus.GetComponent<BDUIStatusManager>().ClearPlannedMp();
            // indexで指定したキャラクターを先頭に持ってくる
            if (specifiedIndex != -1)
            {
                //specifiedIndexの要素のインデックス番号を特定する
                int tmpNum = tmpOrderSEQs.FindIndex(order => order.Seq == specifiedIndex);
                if (tmpNum != -1)
                {
                    //順番を整えておく
                    int tmpIndex = tmpNum;
                    // Rotation example: [A, B, C] with C requested gives Skip(2) = [C] followed by
                    // Take(2) = [A, B], so the result is [C, A, B].
                    tmpOrderSEQs = tmpOrderSEQs.Skip(tmpIndex).Concat(tmpOrderSEQs.Take(tmpIndex)).ToList();
                }
            }
            // The rotated candidates are written back into the same slots they came from, starting
            // at TurnEndCharCount. Dead or skipped characters that were filtered out keep their
            // own slots, because the write covers only the recorded candidate slots.
            tmpChangeChara = TempBattleData.TurnEndCharCount;
            //交換キャラクターを順番に保存した配列を_saveData
            for (int i = 0; i < tmpOrderSEQs.Count; i++)
            {
                //なぜ今まで忘れてたのか、TargetListも実はこの配列と同期されている
                _saveData.tmpBattleData.LiveOrderSEQs[tmpOrderSlots[i]] = tmpOrderSEQs[i];
            }
            // SelectAction runs again so command selection starts for the character now in front.
            StartCoroutine(SelectAction());
        }

        #endregion


        #endregion
    }
