/*
 * Runs the in-game library screen, a tabbed catalogue of magic, abilities, amulets, enemies and
 * items. Initialized wires the buttons and title, then calls Openlibrary, which records the tab in
 * _tabIndex, clears what the last tab left behind and hands off to one Open*library builder per
 * table type. Each builder reads the master data and the save file's archive records, marks every
 * visible entry as read or unread, and gives it a touch callback before loading the list into the
 * Scroll.Controller on this GameObject. Those callbacks show a description board or the enemy
 * panel, then move the scrollbar to the touched entry's row. Closing invokes the caller's end
 * event and asks GameManager to close the library.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

using CALBETEC.UI;
using CALBETEC.UI.Scroll;
using Scroll = CALBETEC.UI.Scroll;
using EnhancedUI;
using MAGIC;
using COMDATA;
using AMULET;
using AMURETICON;
using ABILITY;
using ABILITYICON;
using ITEM;
using CHAR;
using DBOARD;
using AUDIO;
using System;

namespace LIB
{
    /// <summary>
    /// A singleton screen controller. Initialized must run before any other member, because
    /// _libraryManager_In and _tabIndex are only set there.
    /// </summary>
    public class LibraryManager : SingletonMonoBehaviour<LibraryManager>
    {
        /// <summary>
        /// One entry per tab, in tab order, so a list index is also a tab index. Each entry
        /// supplies the tab button, scroll view, cell view, scrollbar, ReturnCount and ItemHeight.
        /// The builders look up their entry by eTABLE_TYPE with Find, which takes the first match,
        /// but LoadData uses the entry at _tabIndex. These are the same entry only when each type
        /// appears once.
        /// </summary>
        [SerializeField] List<LibraryTable> _libraryTables;
        [SerializeField] GameObject _button_Right;
        [SerializeField] GameObject _button_Left;
        /// <summary>
        /// Used only as the anchor for the "select tab" shortcut label in SetShortCut; no listener
        /// is attached to it.
        /// </summary>
        [SerializeField] GameObject _button_Left_Right_dummy;
        [SerializeField] GameObject _button_Cancel;
        [SerializeField] GameObject _textTotal;
        [SerializeField] GameObject _textTitle;
        /// <summary>
        /// Must carry a LibEnemyPanel component, which ShowEnemyDescription initializes directly
        /// instead of using the description board.
        /// </summary>
        [SerializeField] GameObject _EnemyPanel;

        /// <summary>
        /// Destroyed and emptied on every real tab change. Openlibrary selects its first element,
        /// if there is one, after the new tab is built.
        /// </summary>
        List<GameObject> _libraryObject = new();
        LibraryManager_in _libraryManager_In;
        /// <summary>
        /// Starts at -1 so that the first Openlibrary(0) call passes the "same tab" guard and
        /// actually builds the first tab.
        /// </summary>
        int _tabIndex = -1;

        /// <summary>
        /// The screen's entry point. The order matters: listeners and the title come first, then
        /// the first tab is built, and shortcuts are registered last.
        /// </summary>
        public void Initialized(LibraryManager_in libraryManager_In)
        {
            // Switched back to false in ScreenClose, so each open is paired with a close.
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
            _libraryManager_In = libraryManager_In;

            SetStaticButton();
            SetText();
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);

            // With _tabIndex still -1, this always builds tab 0.
            Openlibrary(0);

            //ショートカットの設定
            SetShortCut();
        }

        /// <summary>
        /// Hooks up the cancel, left/right and per-tab buttons.
        /// </summary>
        private void SetStaticButton()
        {
            GetButton(_button_Cancel).RemoveAllAndAddListener(() => { TouchScreenClose(); });
            GetButton(_button_Left).RemoveAllAndAddListener(() => { TouchTabChangeButton(false); });
            GetButton(_button_Right).RemoveAllAndAddListener(() => { TouchTabChangeButton(true); });
            int i = 0;
            foreach (var libraryTable in _libraryTables)
            {
                // The copy is required because i is declared outside the loop and shared by every
                // lambda. Capturing i itself would make every tab button open index
                // _libraryTables.Count, for example 5 with five tables.
                int currentIndex = i;
                GetButton(libraryTable.TabButton).RemoveAllAndAddListener(() => { Openlibrary(currentIndex); });
                i++;
            }
        }

        /// <summary>
        /// Shows the figures as "found/total", for example "12/40", using whatever the current
        /// builder put into libraryData.
        /// </summary>
        private void SetTotal(LibraryData libraryData)
        {
            GetTextMeshProUGUI(_textTotal).text = libraryData.Count.ToString() + "/" + libraryData.Total.ToString();
        }

        private void SetText()
        {
            GetTextMeshProUGUI(_textTitle).text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LIBRARY);
        }

        //コントロール取得
        private ButtonIndicatorController GetIndicatorController(GameObject obj)
        {
            // The null-conditional means a null obj returns null instead of throwing. The same
            // holds for the sibling getters below.
            return obj?.GetComponent<ButtonIndicatorController>();
        }

        private Button GetButton(GameObject obj)
        {
            return obj?.GetComponent<Button>();
        }
        private CustomButton GetCustomButton(GameObject obj)
        {
            return obj?.GetComponent<CustomButton>();
        }
        private TextMeshProUGUI GetTextMeshProUGUI(GameObject obj)
        {
            return obj?.GetComponent<TextMeshProUGUI>();
        }
        private Image GetImage(GameObject obj)
        {
            return obj?.GetComponent<Image>();
        }

        /// <summary>
        /// Steps one tab forward (Flg true) or back, wrapping at both ends. With five tables, index
        /// 4 forward gives 0, and index 0 back gives 4.
        /// </summary>
        private void TouchTabChangeButton(bool Flg)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.OK);
            int targetTabIndex = _tabIndex;
            if (Flg)
            {
                targetTabIndex++;
                if (targetTabIndex >= _libraryTables.Count)
                {
                    targetTabIndex = 0;
                }
            }
            else
            {

                targetTabIndex--;
                if (targetTabIndex < 0)
                {
                    targetTabIndex = _libraryTables.Count - 1;
                }
            }


            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
            Openlibrary(targetTabIndex);
        }

        /// <summary>
        /// Rebuilds the screen for the tab at index. The chosen builder must fill libraryData.Count
        /// and Total before SetTotal reads them.
        /// </summary>
        private void Openlibrary(int index)
        {
            Debug.Log("LibraryManager Open Index : " + index);
            // Touching the tab that is already open does nothing, so the list and the scroll
            // position are kept.
            if (_tabIndex == index)
            {
                return;
            }
            // Set before the builders run, because LoadData and the scroll callbacks read
            // _libraryTables[_tabIndex].
            _tabIndex = index;
            DestroyLibraryObject();
            // Removes the previous tab's description board and pointer so they don't stay over the
            // new list.
            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            var eTableType = _libraryTables[index].eTABLE_TYPE;
            // A single instance per open. The builders fill it and every touch callback captures
            // it, so later scroll math uses this tab's Total.
            LibraryData libraryData = new LibraryData();
            // A table type not listed here builds nothing, and LibraryData keeps whatever values
            // its constructor gives it.
            switch (eTableType)
            {
                case ETABLE_TYPE.Magic:
                    OpenMagiclibrary(libraryData);
                    break;
                case ETABLE_TYPE.Ability:
                    OpenAbilitylibrary(libraryData);
                    break;
                case ETABLE_TYPE.Amulet:
                    OpenAmuletlibrary(libraryData);
                    break;
                case ETABLE_TYPE.Enemy:
                    OpenEnemylibrary(libraryData);
                    break;
                case ETABLE_TYPE.Item:
                    OpenItemlibrary(libraryData);
                    break;
            }
            SetTotal(libraryData);
            SetLibraryTabColor();
            // ライブラリの種類を変えたときに、スクロールビューを一番上に表示されるようにする
            if (_libraryObject.Count > 0)
            {
                // Only runs when _libraryObject holds something; the first object is then given
                // selection focus.
                SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
                GetButton(_libraryObject[0]).Select();
            }
        }

        /// <summary>
        /// Hides every tab's scroll view, then shows the first one whose type matches. If no table
        /// has that type, Find returns null and the SetActive call throws.
        /// </summary>
        private void EnableViewObject(ETABLE_TYPE eTABLE_TYPE)
        {
            foreach (var table in _libraryTables)
            {
                table.ScroollView.SetActive(false);
            }
            _libraryTables.Find(lt => lt.eTABLE_TYPE == eTABLE_TYPE).ScroollView.SetActive(true);
        }

        /// <summary>
        /// Builds the magic tab. Entries are sorted by character ID, then SEQ. Count is the raw
        /// length of the save's magic record, while Total counts only master entries that are not
        /// hidden. scrollData.Count equals the number of views added, because the loop skips the
        /// same hidden entries.
        /// </summary>
        private void OpenMagiclibrary(LibraryData libraryData)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
            LibraryTable libraryTable = _libraryTables.Find(lt => lt.eTABLE_TYPE == ETABLE_TYPE.Magic);
            // OrderBy/ThenBy is lazy; the sort runs when the foreach below enumerates it.
            var magics = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs
                .OrderBy(v => v.eCHARAID)
                .ThenBy(v => v.SEQ);
            SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

            libraryData.Count = saveData.archiverecord.EMAGICRECORD.Count;
            libraryData.Total = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Count(data => !data.LIBRARY_HIDDEN_FLG);
            EnableViewObject(ETABLE_TYPE.Magic);
            Scroll.Data scrollData = new Scroll.Data();
            scrollData.eTABLE_TYPE = ETABLE_TYPE.Magic;
            scrollData.Count = libraryData.Total;
            scrollData.magicViewDatas = new SmallList<MagicCommandManager.MagicViewData>();
            scrollData.MaskView = libraryTable.ScroollView;
            //Scrollのため魔法一覧作成　魔法が押されたら説明するようにセット
            int number = 1;
            foreach (Magic magic in magics)
            {
                if (magic.LIBRARY_HIDDEN_FLG)
                {
                    continue;
                }

                // A per-iteration copy for the same reason as in SetStaticButton: number is shared
                // across iterations, so capturing it directly would give every callback the final
                // count plus one.
                int currentNumber = number;
                MagicCommandManager.MagicViewData magicViewData = new MagicCommandManager.MagicViewData();
                MagicSlotData magicSlotData = new MagicSlotData();
                // Magic whose power comes from MP shows 0 as both cost and max MP; all other magic
                // shows MPCOST in both fields.
                if (magic.EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE)
                {
                    magicViewData.Cost = 0;
                    magicViewData.CurrentMaxMp = 0;
                }
                else
                {
                    magicViewData.Cost = magic.MPCOST;
                    magicViewData.CurrentMaxMp = magic.MPCOST;
                }

                magicViewData.Magic = magic;
                magicViewData.magicSlotData = magicSlotData;
                magicViewData.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBasePower(magic);
                magicViewData.SortingOder = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenLibraryVariable.IconSortingOder;

                // A linear search of the record for each entry. An ID missing from the record
                // makes the entry unread, and touching it only shows the "unknown" board.
                if (saveData.archiverecord.EMAGICRECORD.FindIndex(em => em == magic.ID) == -1)
                {
                    magicViewData.eLIBREAD = ELIBREAD.NO_READ;
                    magicViewData.TouchEvent_Lib = () => { ShowUnknownDescription(libraryData, currentNumber); };
                }
                else
                {
                    magicViewData.eLIBREAD = ELIBREAD.READ;
                    magicViewData.TouchEvent_Lib = () => { ShowMagicDescription(magicViewData, libraryData, currentNumber); };
                }
                scrollData.magicViewDatas.Add(magicViewData);
                number = number + 1;
            }

            // The table is read through _tabIndex rather than libraryTable, which Openlibrary has
            // already set to this tab.
            GetController().LoadData(scrollData,
                _libraryTables[_tabIndex].cellView,
                _libraryTables[_tabIndex].ReturnCount,
                _libraryTables[_tabIndex].ScroollView.gameObject,
                _libraryTables[_tabIndex].ItemHeight);
        }

        /// <summary>
        /// Writes a normalized 0..1 value to the current tab's scrollbar. It is public and is also
        /// the last step of MathScrollbarPosition_nomal.
        /// </summary>
        public void AdjustScrollbarPosition(float normalizedPosition)
        {
            _libraryTables[_tabIndex].scrollbar.value = normalizedPosition;
        }

        /// <summary>
        /// Same flow as the magic tab, but abilities keep master-data order with no sorting.
        /// </summary>
        private void OpenAbilitylibrary(LibraryData libraryData)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
            LibraryTable libraryTable = _libraryTables.Find(lt => lt.eTABLE_TYPE == ETABLE_TYPE.Ability);
            var abilities = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES;
            SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

            // A raw record count, like the magic tab, unlike the filtered count the amulet tab
            // uses.
            libraryData.Count = saveData.archiverecord.ABILITY_RECORD.Count;
            libraryData.Total = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Count(data => !data.LIBRARY_HIDDEN_FLG);
            EnableViewObject(ETABLE_TYPE.Ability);
            Scroll.Data scrollData = new Scroll.Data();
            scrollData.eTABLE_TYPE = ETABLE_TYPE.Ability;
            scrollData.Count = libraryData.Total;
            scrollData.abilityIconViewDatas = new SmallList<AbilityIconViewData>();
            scrollData.MaskView = libraryTable.ScroollView;
            //Scrollのためアビリティ一覧作成　アビリティが押されたら説明するようにセット
            int number = 1;
            foreach (Ability ability in abilities)
            {
                if (ability.LIBRARY_HIDDEN_FLG)
                {
                    continue;
                }

                int currentNumber = number;
                AbilityIconViewData abilityIconViewData = new AbilityIconViewData();
                abilityIconViewData.AbilityData = ability;
                abilityIconViewData.eVIEW_MODE = RestManager.EVIEW_MODE.VIEWMODE;

                if (saveData.archiverecord.ABILITY_RECORD.FindIndex(em => em == ability.ID) == -1)
                {
                    abilityIconViewData.eLIBREAD = ELIBREAD.NO_READ;
                    abilityIconViewData.TouchEvent_Lib = () => { ShowUnknownDescription(libraryData, currentNumber); };
                }
                else
                {
                    abilityIconViewData.eLIBREAD = ELIBREAD.READ;
                    abilityIconViewData.TouchEvent_Lib = () => { ShowAbilityDescription(ability, libraryData, currentNumber); };
                }
                number = number + 1;
                scrollData.abilityIconViewDatas.Add(abilityIconViewData);
            }

            GetController().LoadData(scrollData,
                _libraryTables[_tabIndex].cellView,
                _libraryTables[_tabIndex].ReturnCount,
                _libraryTables[_tabIndex].ScroollView.gameObject,
                _libraryTables[_tabIndex].ItemHeight);
        }


        /// <summary>
        /// Same flow as the ability tab. The found count here is adjusted, and each view also
        /// carries its position in No.
        /// </summary>
        private void OpenAmuletlibrary(LibraryData libraryData)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
            LibraryTable libraryTable = _libraryTables.Find(lt => lt.eTABLE_TYPE == ETABLE_TYPE.Amulet);
            var amulets = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets;
            SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

            // AM_NONE entries are left out of the found count. The next check removes one more if
            // AM_046 appears at least once. For a record [A, B, AM_046, AM_NONE], that gives 3 − 1
            // = 2. Only one is subtracted, however many AM_046 entries there are.
            libraryData.Count = saveData.archiverecord.EAMULETRECORD.Count(e => e != EAMULETID.AM_NONE);
            if (saveData.archiverecord.EAMULETRECORD.Count(e => e == EAMULETID.AM_046) > 0)
            {
                libraryData.Count--;
            }
            libraryData.Total = amulets.Count(data => !data.LIBRARY_HIDDEN_FLG);
            EnableViewObject(ETABLE_TYPE.Amulet);
            Scroll.Data scrollData = new Scroll.Data();
            scrollData.eTABLE_TYPE = ETABLE_TYPE.Amulet;
            scrollData.Count = libraryData.Total;
            scrollData.amuletIconViewDatas = new SmallList<AmuletIconViewData>();
            scrollData.MaskView = libraryTable.ScroollView;
            // Scrollのためアミュレット一覧作成　アミュレットが押されたら説明するようにセット
            int number = 1;
            foreach (Amulet amulet in amulets)
            {
                if (amulet.LIBRARY_HIDDEN_FLG)
                {
                    continue;
                }

                int currentNumber = number;
                AmuletIconViewData amuletIconViewData = new AmuletIconViewData();

                // The same 1-based visible position that is captured in currentNumber.
                amuletIconViewData.No = number;
                amuletIconViewData.AmuletData = amulet;
                amuletIconViewData.eVIEW_MODE = EVIEW_MODE.VIEWMODE;
                amuletIconViewData.SortingOrder = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenLibraryVariable.IconSortingOder;

                if (saveData.archiverecord.EAMULETRECORD.FindIndex(em => em == amulet.ID) == -1)
                {
                    // Logged for each amulet not found in the record, every time this tab is
                    // built.
                    Debug.Log("Unknown Amulet : " + amulet.ID);
                    amuletIconViewData.eLIBREAD = ELIBREAD.NO_READ;
                    amuletIconViewData.TouchEvent_Lib = () => { ShowUnknownDescription(libraryData, currentNumber); };
                }
                else
                {
                    amuletIconViewData.eLIBREAD = ELIBREAD.READ;
                    amuletIconViewData.TouchEvent_Lib = () => { ShowAmuletDescription(amulet, libraryData, currentNumber); };
                }
                number = number + 1;
                scrollData.amuletIconViewDatas.Add(amuletIconViewData);
            }

            GetController().LoadData(scrollData,
                _libraryTables[_tabIndex].cellView,
                _libraryTables[_tabIndex].ReturnCount,
                _libraryTables[_tabIndex].ScroollView.gameObject,
                _libraryTables[_tabIndex].ItemHeight);
        }

        /// <summary>
        /// Same read/unread flow as the other tabs, in master order. An unread item shows the
        /// "unknown" board; a read one shows its name and description text.
        /// </summary>
        private void OpenItemlibrary(LibraryData libraryData)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
            LibraryTable libraryTable = _libraryTables.Find(lt => lt.eTABLE_TYPE == ETABLE_TYPE.Item);
            var items = SingletonMonoBehaviour<GameManager>.Ins.itemMaster.Items;
            SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

            libraryData.Count = saveData.archiverecord.ITEMRECORD.Count;
            libraryData.Total = items.Count(data => !data.LIBRARY_HIDDEN_FLG);
            EnableViewObject(ETABLE_TYPE.Item);
            Scroll.Data scrollData = new Scroll.Data();
            scrollData.eTABLE_TYPE = ETABLE_TYPE.Item;
            scrollData.Count = libraryData.Total;
            scrollData.itemObjViewDatas = new SmallList<ItemObjViewData>();
            int number = 1;
            foreach (Item item in items)
            {
                if (item.LIBRARY_HIDDEN_FLG)
                {
                    continue;
                }

                int currentNumber = number;
                ItemObjViewData itemViewData = new ItemObjViewData();
                itemViewData.ItemData = item;
                itemViewData.SortingOrder = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenLibraryVariable.IconSortingOder;


                if (saveData.archiverecord.ITEMRECORD.FindIndex(em => em == item.ID) == -1)
                {
                    itemViewData.eLIBREAD = ELIBREAD.NO_READ;
                    itemViewData.TouchEvent_Lib = () => { ShowUnknownDescription(libraryData, currentNumber); };
                }
                else
                {
                    itemViewData.eLIBREAD = ELIBREAD.READ;
                    itemViewData.TouchEvent_Lib = () => { ShowItemDescription(item, libraryData, currentNumber); };
                }
                number = number + 1;
                scrollData.itemObjViewDatas.Add(itemViewData);
            }

            GetController().LoadData(scrollData,
                _libraryTables[_tabIndex].cellView,
                _libraryTables[_tabIndex].ReturnCount,
                _libraryTables[_tabIndex].ScroollView.gameObject,
                _libraryTables[_tabIndex].ItemHeight);
        }

        /// <summary>
        /// Builds the enemy tab from the enemy master and ENEMYRECORD. The only difference between
        /// found and unfound enemies is the eLIBREAD flag.
        /// </summary>
        private void OpenEnemylibrary(LibraryData libraryData)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
            LibraryTable libraryTable = _libraryTables.Find(lt => lt.eTABLE_TYPE == ETABLE_TYPE.Enemy);
            var enemys = SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs;
            SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            libraryData.Count = saveData.archiverecord.ENEMYRECORD.Count;
            libraryData.Total = enemys.Count(data => !data.LIBRARY_HIDDEN_FLG);
            EnableViewObject(ETABLE_TYPE.Enemy);
            Scroll.Data scrollData = new Scroll.Data();
            scrollData.eTABLE_TYPE = ETABLE_TYPE.Enemy;
            scrollData.Count = libraryData.Total;
            scrollData.enemyDatas = new SmallList<LibEnemyNamePanelManager_In>();

            int number = 1;
            foreach (var enemy in enemys)
            {
                if (enemy.LIBRARY_HIDDEN_FLG)
                {
                    continue;
                }
                int currentNumber = number;
                LibEnemyNamePanelManager_In libEnemy = new LibEnemyNamePanelManager_In();
                libEnemy.eENEMYID = enemy.ID;
                if (saveData.archiverecord.ENEMYRECORD.FindIndex(em => em == enemy.ID) == -1)
                {
                    libEnemy.eLIBREAD = ELIBREAD.NO_READ;
                    // Unread enemies still open the enemy panel; the panel gets NO_READ through
                    // libEnemy and decides what to show.
                    libEnemy.TouchEvent_Lib = () => { ShowEnemyDescription(libEnemy, libraryData, currentNumber); };
                }
                else
                {
                    //現状はここと同じ内容になる
                    libEnemy.eLIBREAD = ELIBREAD.READ;
                    libEnemy.TouchEvent_Lib = () => { ShowEnemyDescription(libEnemy, libraryData, currentNumber); };
                }
                // Advanced after the callback captured currentNumber, so the first enemy gets 1.
                number++;
                scrollData.enemyDatas.Add(libEnemy);
            }

            GetController().LoadData(scrollData,
            _libraryTables[_tabIndex].cellView,
            _libraryTables[_tabIndex].ReturnCount,
            _libraryTables[_tabIndex].ScroollView.gameObject,
            _libraryTables[_tabIndex].ItemHeight);
        }

        /// <summary>
        /// Looks up the Scroll.Controller on this same GameObject on every call, so that component
        /// must be attached next to this one.
        /// </summary>
        Scroll.Controller GetController()
        {
            return GetComponent<Scroll.Controller>();
        }

        /// <summary>
        /// ポインターをセットする
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator DelaySetPointer(GameObject obj)
        {
            yield return new WaitForSeconds(0.1f);
            SingletonMonoBehaviour<UtilityManager>.Ins.SetPointer(obj, 20f, 20f);
        }

        /// <summary>
        /// Used for every entry not in the save record, whatever its type. It plays the select
        /// sound, fills the board's name and effect with the localized "unknown" text, leaves
        /// description and episode empty, then scrolls to the entry.
        /// </summary>
        private void ShowUnknownDescription(LibraryData libraryData, int number)
        {
            Debug.Log("==> Call ShowUnknownDescription");
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT);
            DescriptionBoardViewData aDescriptionBoardViewData = new DescriptionBoardViewData();
            aDescriptionBoardViewData.Type = EBOARD.OTHER;
            aDescriptionBoardViewData.Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_UNKNOWN.ToString());
            aDescriptionBoardViewData.Desc = "";
            aDescriptionBoardViewData.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_UNKNOWN.ToString());
            aDescriptionBoardViewData.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
            aDescriptionBoardViewData.Episode = "";
            // The board is placed relative to this GameObject at the BOARD_LIB_POS offset; every
            // description method below uses the same placement.
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(aDescriptionBoardViewData, gameObject, SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_LIB_POS);
            MathScrollbarPosition_nomal(libraryData, number);
        }

        /// <summary>
        /// Enemies skip the shared description board. The panel gets a new LibEnemyPanel_In holding
        /// only the enemy ID and read flag, then the list scrolls as for other entries.
        /// </summary>
        private void ShowEnemyDescription(LibEnemyNamePanelManager_In en, LibraryData libraryData, int number)
        {
            Debug.Log("==> Call ShowMagicDescription");
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT);
            LibEnemyPanel_In disc = new();
            disc.eENEMYID = en.eENEMYID;
            disc.eLIBREAD = en.eLIBREAD;
            _EnemyPanel.GetComponent<LibEnemyPanel>().Initialize(disc);
            MathScrollbarPosition_nomal(libraryData, number);
        }

        /// <summary>
        /// Shows a read magic entry. The name comes from the localized string keyed by the magic
        /// ID, and the effect text from GetMagicDiscription with a blank MagicSlotData.
        /// </summary>
        private void ShowMagicDescription(MagicCommandManager.MagicViewData vd, LibraryData libraryData, int number)
        {
            Debug.Log("==> Call ShowMagicDescription");
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT);
            DescriptionBoardViewData aDescriptionBoardViewData = new DescriptionBoardViewData();
            aDescriptionBoardViewData.Type = EBOARD.MAGIC;
            aDescriptionBoardViewData.Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, vd.Magic.ID.ToString());
            //キャラクター限定の場合はメッセージを入れる
            string characterLimitedMessage = "";
            // The sub-line is only built for magic tied to a real character or having an element.
            if ((vd.Magic.eCHARAID != ECHARAID.CH_None && vd.Magic.eCHARAID != ECHARAID.CH_Other) || vd.Magic.ELEMENT != COMDATA.EELEMENT.NONE)
            {
                // An unelemental ATTACK magic with no main kind gets the "character only" message
                // with that character's name. Any other elemental magic gets the element
                // description. A non-attack, unelemental magic tied to a character falls through
                // both branches, so Desc stays empty.
                if (vd.Magic.ELEMENT == COMDATA.EELEMENT.NONE && vd.Magic.TYPE == EMAGICTYPE.ATTACK && vd.Magic.MAIN_MAGICKIND == EMAGICKIND.NONE)
                {
                    StringConv stringConv = new StringConv();
                    stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAGIC_CHARACTER_ONLY_NONE.ToString());
                    stringConv.CHARA_NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, vd.Magic.eCHARAID.ToString());
                    characterLimitedMessage = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);
                }
                else if (vd.Magic.ELEMENT != COMDATA.EELEMENT.NONE)
                {
                    characterLimitedMessage = SingletonMonoBehaviour<UtilityManager>.Ins.ElementDiscription(vd.Magic);
                }
            }
            aDescriptionBoardViewData.Desc = characterLimitedMessage;
            aDescriptionBoardViewData.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetMagicDiscription(vd.Magic.ID, vd.magicSlotData);
            aDescriptionBoardViewData.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
            aDescriptionBoardViewData.Episode = "";
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(aDescriptionBoardViewData, gameObject, SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_LIB_POS);
            MathScrollbarPosition_nomal(libraryData, number);
        }

        /// <summary>
        /// Shows a read ability: localized name, generated effect text and colour, a source
        /// volume/episode line, plus the Ability itself with LibraryFLG set so the board can tell
        /// it was opened from the library.
        /// </summary>
        private void ShowAbilityDescription(Ability ability, LibraryData libraryData, int number)
        {
            Debug.Log("==> Call ShowMagicDescription");
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT);
            Ability curAbility = ability;

            //説明文を作成
            string effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, curAbility.ID.ToString());
            string skillEffect = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAbilityEffect(curAbility);
            string episode = SingletonMonoBehaviour<UtilityManager>.Ins.MakeVolumeAndEpisode(curAbility.SOURCE_VOLUME, curAbility.SOURCE_OTHER_FLG, curAbility.SOURCE_EPISODE, curAbility.SOURCE_EPISODE_STRING);

            DescriptionBoardViewData descriptionBoardViewData = new DescriptionBoardViewData();
            descriptionBoardViewData.Type = EBOARD.ABILITY;
            descriptionBoardViewData.Name = effect;
            descriptionBoardViewData.Desc = "";
            descriptionBoardViewData.Effect = skillEffect;
            descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAbilityEffectColor(curAbility);
            descriptionBoardViewData.Episode = episode;
            descriptionBoardViewData.Ability = curAbility;
            descriptionBoardViewData.LibraryFLG = true;
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(descriptionBoardViewData, gameObject, SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_LIB_POS);
            MathScrollbarPosition_nomal(libraryData, number);
        }

        /// <summary>
        /// Shows a read amulet: name, optional sub-line, effect text and colour from
        /// UtilityManager, the source episode, and the Amulet itself.
        /// </summary>
        private void ShowAmuletDescription(Amulet amulet, LibraryData libraryData, int number)
        {
            Debug.Log("==> Call ShowMagicDescription");
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT);
            Amulet curAmulet = amulet;

            //説明文を作成
            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, curAmulet.ID.ToString());
            string subText = "";
            // The Count check stops an indexing error on amulets with no values. Only the first
            // value is inspected, and only MAGIC_CHANGE adds a sub-line, the changed magic's name
            // wrapped as "-Name-".
            if (curAmulet.AMULETVALUES.Count > 0 && curAmulet.AMULETVALUES[0].eAMULETYTYPE == EAMULETYTYPE.MAGIC_CHANGE)
            {
                subText = "-" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, curAmulet.AMULETVALUES[0].MagicChange.ChangeMagic.ToString()) + "-";
            }
            string effect = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffect(curAmulet);
            string episode = SingletonMonoBehaviour<UtilityManager>.Ins.MakeVolumeAndEpisode(curAmulet.SOURCE_VOLUME, curAmulet.SOURCE_OTHER_FLG, curAmulet.SOURCE_EPISODE, curAmulet.SOURCE_EPISODE_STRING);

            DescriptionBoardViewData descriptionBoardViewData = new DescriptionBoardViewData();
            descriptionBoardViewData.Type = EBOARD.AMULET;
            descriptionBoardViewData.Name = name;
            descriptionBoardViewData.Desc = subText;
            descriptionBoardViewData.Effect = effect;
            descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffectColor(curAmulet);
            descriptionBoardViewData.Episode = episode;
            descriptionBoardViewData.Amulet= curAmulet;
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(descriptionBoardViewData, gameObject, SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_LIB_POS);
            MathScrollbarPosition_nomal(libraryData, number);
        }

        /// <summary>
        /// Shows a read item. The name and description come from the item ID, Desc stays empty, the
        /// default text colour is used, and no Episode is set.
        /// </summary>
        private void ShowItemDescription(Item item, LibraryData libraryData, int number)
        {
            Debug.Log("==> Call ShowMagicDescription");
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT);

            //説明文を作成
            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, item.ID.ToString());
            string subText = "";
            string effect = SingletonMonoBehaviour<UtilityManager>.Ins.MakeItemDesc(item.ID);
            DescriptionBoardViewData descriptionBoardViewData = new DescriptionBoardViewData();
            descriptionBoardViewData.Type = EBOARD.ITEM;
            descriptionBoardViewData.Name = name;
            descriptionBoardViewData.Desc = subText;
            descriptionBoardViewData.Effect = effect;
            descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;

            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(descriptionBoardViewData, gameObject, SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_LIB_POS);
            MathScrollbarPosition_nomal(libraryData, number);
        }

        /// <summary>
        /// ボタンの上下に合わせてスクロールバーのポジションを変える用
        /// </summary>
        /// <param name="number">ボタンの番号</param>
        private void MathScrollbarPosition_nomal(LibraryData libraryData, int number)
        {
            int n = _libraryTables[_tabIndex].ReturnCount;
            float itemHeight = _libraryTables[_tabIndex].ItemHeight;
            float totalSize = (libraryData.Total / n) * itemHeight;
            int posMinus2 = (number - 2) / n;
            int posMinus1 = (number - 1) / n;

            float buttonPosition = 0;

            if (posMinus1 > posMinus2)
            {
                buttonPosition = posMinus1 * itemHeight;
            }
            else
            {
                buttonPosition = posMinus1 * itemHeight;
            }

            // The view height is read from the scrollbar's own RectTransform.
            float viewSize = _libraryTables[_tabIndex].scrollbar.GetComponent<RectTransform>().rect.height;
            float normalizedPosition = 0f;
            // If the content fits in the view, the position stays 0. Otherwise, with a 400 view,
            // the range is 1000 − 400 = 600. Entry 21 gives 1 − (500 − 200) / 600 = 0.5. Entry 1
            // gives 1 − (0 − 200) / 600 ≈ 1.33, clamped to 1. Early rows map toward 1 and late
            // rows toward 0.
            if (totalSize > viewSize)
            {
                float tempStart = totalSize - viewSize;
                normalizedPosition = Mathf.Clamp01(1 - (buttonPosition - viewSize / 2) / tempStart);
            }

            AdjustScrollbarPosition(normalizedPosition);
        }

        /// <summary>
        /// Gives the open tab's button the SystemAlphaDefult colour and every other tab button the
        /// disabled colour. It relies on list order matching tab indexes.
        /// </summary>
        private void SetLibraryTabColor()
        {
            int count = 0;
            foreach (var libraryTable in _libraryTables)
            {
                if (count == _tabIndex)
                {
                    GetImage(libraryTable.TabButton).color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult;
                }
                else
                {
                    GetImage(libraryTable.TabButton).color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
                }
                count++;
            }
        }

        /// <summary>
        /// _libraryObjectの格納オブジェクトの削除
        /// </summary>
        private void DestroyLibraryObject()
        {
            foreach (GameObject obj in _libraryObject)
            {
                Destroy(obj);
            }
            _libraryObject.Clear();
        }

        /// <summary>
        /// The close path used by the cancel button and the back shortcut: shortcuts are cleared
        /// first, then the screen closes.
        /// </summary>
        private void TouchScreenClose()
        {
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            ScreenClose();
        }

        /// <summary>
        /// Undoes the depth switch from Initialized, then runs the caller's EndEvent before
        /// GameManager.CloseLibrary.
        /// </summary>
        private void ScreenClose()
        {
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
            _libraryManager_In.EndEvent.Invoke();
            SingletonMonoBehaviour<GameManager>.Ins.CloseLibrary();
        }
        /// <summary>
        /// ショートカット設定
        /// </summary>
        public void SetShortCut()
        {
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_button_Cancel, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
                 false, false, "", false, false, false, 1f, () => { TouchScreenClose(); });
            //tab change
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_button_Left_Right_dummy, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R,
            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SELECT_TAB.ToString()),
             false, false, "", false, false, false, 2f);
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetScreen(COMDATA.ESCREEN.LIBRARY);
        }

        /// <summary>
        /// Returns the current tab's ItemHeight, not a measured view height. It needs Openlibrary
        /// to have run, so that _tabIndex is a valid index.
        /// </summary>
        public float GetViewSize()
        {
            return _libraryTables[_tabIndex].ItemHeight;
        }

        /// <summary>
        /// Forwards to the Scroll.Controller on this GameObject.
        /// </summary>
        public void SelectedScrollStop()
        {
            GetController().SelectedObject();
        }

        /// <summary>
        /// Forwards the column value to the Scroll.Controller unchanged.
        /// </summary>
        public void SetColum(int i)
        {
            GetController().SetColum(i);
        }
    }
}
