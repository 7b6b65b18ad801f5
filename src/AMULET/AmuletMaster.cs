/*
 * Builds the amulet data from an imported spreadsheet asset and spreads each amulet into other
 * game tables: dungeon rank rewards, the four multi-floor shop tables, the deep labyrinth quest's
 * item-select and elite rooms, and the reward behaviours of several cut scenes. ImportAmulet first
 * empties the amulet-related entries in those tables. It then walks every sheet row, creating
 * either a rank reward or an Amulet, and calls the private Set helpers that append RewardData or
 * AMULETROB entries. The Set helpers only append, so the clearing phase has to run before the row
 * loop or a second import would duplicate entries. DescCsv and textSave export a description table
 * of the stored amulets to a timestamped CSV file.
 */
using System;
using System.Collections.Generic;
using AMULET;
using UnityEngine;
using System.Linq;
using COMDATA;
using DUNRANK;
using EV;
using ITEM;
using MAGIC;
using QUEST;
using SHOP;
using CUT;
using System.IO;
using ABILITY;
using CHAR;

namespace AMULET
{
    /// <summary>
    /// Editor asset that holds the imported amulets and references to the master assets the import
    /// writes into. These references must be assigned in the Inspector, because the import
    /// dereferences them without null checks.
    /// </summary>
    [CreateAssetMenu(menuName = "Masters/Amulet", fileName = "Amulet")]
    public class AmuletMaster : ScriptableObject
    {
        /// <summary>
        /// Amulets that DescCsv exports. ImportAmulet clears and fills AmuletObject.Amulets
        /// instead, so this list only receives the import when AmuletObject refers to this same
        /// asset.
        /// </summary>
        public List<Amulet> Amulets = new List<Amulet>();

        public AmuletMaster AmuletObject;
        public ItemMaster ItemObject;
        /// <summary>
        /// Spreadsheet import whose sheets and rows drive ImportAmulet. Enum-valued columns must
        /// hold exact enum member names wherever they are parsed, because Enum.Parse throws on
        /// anything else.
        /// </summary>
        public Entity_AMULET_NAME Source = null;
        /// <summary>
        /// Dungeon rank reward table. ImportAmulet clears it, then adds one entry per SLOT, CARD or
        /// GUILD row and one per amulet row with RANK above zero.
        /// </summary>
        public DungeonRankTableMaster DRTableObject;
        /// <summary>
        /// Shop tables MULTI_01 to MULTI_04 must exist here, because their amulet lists are found
        /// by ID and used directly.
        /// </summary>
        public ShopTableMaster shopTable;
        public QuestMaster questMaster;
        public CutSceneMaster cutMaster;

        /// <summary>
        /// Second cut scene master, used only for the LABI_01 scene's GETITEM behaviour.
        /// </summary>
        public CutSceneMaster cutMaster_labi;
        /// <summary>
        /// Item IDs copied into every ITEM_ADD_RANDOM amulet, each with quantity 1; the row's VALUE
        /// is stored beside them.
        /// </summary>
        [SerializeField]
        private List<EITEMID> _randomItems;

        /// <summary>
        /// Appends the text to a CSV named ABILITY_, then the filename argument, then a per-second
        /// timestamp, for example ABILITY_A_&lt;yyyyMMddHHmmss&gt;.csv. The writer opens in append
        /// mode, so two calls within the same second add to one file rather than overwriting it.
        /// </summary>
        public void textSave(string csv, string filename = "A")
        {
            // The relative path resolves against the process working directory, one level up.
            StreamWriter sw = new StreamWriter("../ABILITY_" + filename + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv", true);
            sw.WriteLine(csv);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Exports one row per visible amulet. Each row gives the ID, a localisation key formed as
        /// the ID plus _NAME, the localised name text and the effect description.
        /// </summary>
        public void DescCsv()
        {
            string Header = "";
            string Body = "";

            // Sorting uses the numeric value behind each EAMULETID rather than the order of the
            // list.
            IOrderedEnumerable<Amulet> amt = Amulets.OrderBy(v => v.ID);
            // Header for the localisation sheet; the Body rows below must keep the same column
            // order of ID, key, text and description.
            Header = "ID,Key,Japanese(ja),DESC," + Environment.NewLine;
            foreach (Amulet d in amt)
            {
                // Amulets flagged as hidden from the library are left out of the export. The
                // import sets this flag for AM_900 to AM_905 and for rows with L_HIDE set.
                if (d.LIBRARY_HIDDEN_FLG)
                {
                    continue;
                }
                Body += d.ID.ToString() + ",";
                Body += d.ID.ToString() + "_NAME,";
                // The name text is fetched from the INPUT string table using the bare ID as key,
                // while the key column written above carries the _NAME suffix.
                Body += UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, d.ID.ToString()) + ",";
                // Effect text can span several lines. Turning each newline into a literal
                // backslash-n keeps each amulet on one CSV row: a two-line effect A and B is
                // written as A\nB with a real backslash.
                Body += UtilityManager.Ins.MakeAmuletEffect(d).Replace("\n", "\\n");
                Body += Environment.NewLine;
            }
            // The header and all rows are written in one call to a file tagged A.
            textSave(Header + Body, "A");
        }

        /// <summary>
        /// Rebuilds the amulet data and every amulet placement from Source in two phases: first a
        /// reset of the target tables, then one pass over all sheet rows. An Enum.Parse failure
        /// throws out of the method and leaves the tables partly rebuilt, since nothing is
        /// restored.
        /// </summary>
        public void ImportAmulet()
        {
            //いったん全クリ
            AmuletObject.Amulets.Clear();
            // Clears every rank reward, not only amulet ones, because SLOT, CARD and GUILD rows
            // are re-added from the sheet below.
            DRTableObject.RewadTable.Clear();
            //確定ドロップ0へ
            ClearCutFM_GETITEM();
            ClearCutLabi_GETITEM();
            ClearEleteEnemy_Reward();
            ClearCutINCOMMING_GETITEM();
            //ショップ

            shopTable.SHOPTABLES.Find(f => f.ID == ESHOPTABLEID.MULTI_01).amuletShopTable.aMULETROBs.Clear();
            shopTable.SHOPTABLES.Find(f => f.ID == ESHOPTABLEID.MULTI_02).amuletShopTable.aMULETROBs.Clear();
            shopTable.SHOPTABLES.Find(f => f.ID == ESHOPTABLEID.MULTI_03).amuletShopTable.aMULETROBs.Clear();
            shopTable.SHOPTABLES.Find(f => f.ID == ESHOPTABLEID.MULTI_04).amuletShopTable.aMULETROBs.Clear(); ;
            // Item-select rooms on every labyrinth floor lose all their reward data, amulet or
            // not; SetQuest refills them with the amulets from the sheet.
            questMaster.Quests.Find(f => f.ID == QUEST.EQUESTID.QS_DEEP_LABYRINTH).QUESTDETAILs
                .ForEach(qd =>
                {
                    qd.eROOMTYPEs.ForEach(f =>
                    {
                        if (f.eROOMTYPE == EROOMTYPE.ITEM_SELECT)
                        {
                            f.DROPREWARD.REWARD_DATA.Clear();
                        }
                    });
                });
            //以下アミュレット呪文セット
            foreach (var sheet in Source.sheets)
            {
                // Each row is one sheet entry; rows with an empty AMULETTYPE are skipped.
                foreach (var Item in sheet.list)
                {
                    if (Item.AMULETTYPE != "")
                    {


                        // SLOT, CARD and GUILD rows describe rank rewards rather than amulets. The
                        // continue inside this switch jumps to the next row of the enclosing
                        // foreach, so these rows never reach the amulet code below.
                        switch (Item.AMULETTYPE)
                        {
                            // A SLOT row adds only a rank-gated slot reward, with AM_NONE as its
                            // amulet ID.
                            case "SLOT":
                                RewadTable slotTable = new RewadTable();
                                slotTable.eAMULETID = EAMULETID.AM_NONE;
                                slotTable.RANK = Item.RANK;
                                slotTable.rANK_REWARD_TYPEl = RANK_REWARD_TYPE.SLOT;
                                DRTableObject.RewadTable.Add(slotTable);
                                continue;
                            case "CARD":
                                RewadTable magicTable = new RewadTable();
                                magicTable.eAMULETID = EAMULETID.AM_NONE;
                                magicTable.RANK = Item.RANK;
                                magicTable.rANK_REWARD_TYPEl = RANK_REWARD_TYPE.MAGIC;
                                // The magic reward reuses the EX_MAGIC_HOLDER_1_ID column, which
                                // must name an EMAGICID member for CARD rows.
                                magicTable.eMAGICID = (EMAGICID)Enum.Parse(typeof(EMAGICID), Item.EX_MAGIC_HOLDER_1_ID);
                                DRTableObject.RewadTable.Add(magicTable);
                                continue;
                            case "GUILD":
                                RewadTable gulidTable = new RewadTable();
                                gulidTable.eAMULETID = EAMULETID.AM_NONE;
                                gulidTable.RANK = Item.RANK;
                                gulidTable.rANK_REWARD_TYPEl = RANK_REWARD_TYPE.GUILD;
                                // The guild ID is read from the EEFFECT_TIMING column, so GUILD
                                // rows store an EGUILDID name there instead of a timing.
                                gulidTable.eGUILDID = (GUILD.EGUILDID)Enum.Parse(typeof(GUILD.EGUILDID), Item.EEFFECT_TIMING);
                                DRTableObject.RewadTable.Add(gulidTable);
                                continue;
                        }
                        // Shop tables and floor numbers selected by the FLOOR flags for this row;
                        // they are filled only for instant amulets.
                        List<ESHOPTABLEID> ShopTables = new List<ESHOPTABLEID>();
                        List<int> Floors = new List<int>();

                        Amulet amulet = new Amulet();
                        // Every row that reaches this point must carry an AMULETID that names an
                        // EAMULETID member.
                        amulet.ID = (EAMULETID)Enum.Parse(typeof(EAMULETID), Item.AMULETID);
                        switch (amulet.ID)
                        {
                            // These six IDs are always hidden from the library. L_HIDE below can
                            // hide other amulets but cannot unhide these.
                            case EAMULETID.AM_900:
                            case EAMULETID.AM_901:
                            case EAMULETID.AM_902:
                            case EAMULETID.AM_903:
                            case EAMULETID.AM_904:
                            case EAMULETID.AM_905:
                                amulet.LIBRARY_HIDDEN_FLG = true;
                                break;
                        }


                        // Each amulet gets exactly one AmuletValue, built here and appended after
                        // the type switch. Later code reads it as AMULETVALUES[0].
                        AmuletValue amuletValue = new AmuletValue();
                        amulet.AMULETVALUES = new List<AmuletValue>();
                        // The AMULETTYPE text doubles as the EAMULETYTYPE name, so every remaining
                        // type string must exist in that enum or the import stops here.
                        amuletValue.eAMULETYTYPE = (EAMULETYTYPE)Enum.Parse(typeof(EAMULETYTYPE), Item.AMULETTYPE);
                        // DEFAULT_ABILITY is optional and is left unset when the cell is empty.
                        if (Item.DEFAULT_ABILITY != "")
                        {
                            amulet.DEFAULT_ABILITY = (EABILITID)Enum.Parse(typeof(EABILITID), Item.DEFAULT_ABILITY);
                        }
                        // An empty CHARAID is stored explicitly as CH_None.
                        if (Item.CHARAID != "")
                        {
                            amulet.eCHARAID = (ECHARAID)Enum.Parse(typeof(ECHARAID), Item.CHARAID);
                        }
                        else
                        {
                            amulet.eCHARAID = ECHARAID.CH_None;
                        }
                        // RANK 0 or below keeps the amulet out of the rank reward table; RANK 3,
                        // for example, adds an AMULET entry with RANK 3.
                        if (Item.RANK > 0)
                        {
                            RewadTable rw = new RewadTable();
                            rw.eAMULETID = amulet.ID;
                            rw.RANK = Item.RANK;
                            rw.rANK_REWARD_TYPEl = RANK_REWARD_TYPE.AMULET;
                            DRTableObject.RewadTable.Add(rw);
                        }
                        // Only INSTANT equal to 1 sets INSTANT_FLG and the price BUY. The shop,
                        // quest and cut scene placement further down runs only for these amulets.
                        if (Item.INSTANT == 1)
                        {
                            amulet.INSTANT_FLG = true;
                            amulet.BUYC = Item.BUY;
                        }
                        // Copies the type-specific columns. Integer types take VALUE truncated to
                        // int, the F_VALUE types keep it unconverted, and the magic, element,
                        // skill and item types parse their own columns. Most cases also load the
                        // icon; types not listed here get nothing from this switch.
                        switch (amuletValue.eAMULETYTYPE)
                        {

                            // A single fixed item, parsed from ITEM_ID, with quantity 1.
                            case EAMULETYTYPE.ITEM_ADD:
                                amulet.ICON = SetImage(amulet.ID.ToString());
                                amuletValue.EITEMIDs = new List<ItemData>();
                                ItemData itemData = new ItemData();
                                itemData.eITEMID = (EITEMID)Enum.Parse(typeof(EITEMID), Item.ITEM_ID);
                                itemData.Number = 1;
                                amuletValue.EITEMIDs.Add(itemData);
                                break;
                            // The candidate list is the whole serialized _randomItems, the same
                            // for every such row; an empty _randomItems gives an empty list.
                            case EAMULETYTYPE.ITEM_ADD_RANDOM:
                                amulet.ICON = SetImage(amulet.ID.ToString());
                                amuletValue.EITEMIDs = new List<ItemData>();
                                amuletValue.VALUE = (int)Item.VALUE;
                                foreach (EITEMID randomItem in _randomItems)
                                {
                                    ItemData itemRandomData = new ItemData();
                                    itemRandomData.eITEMID = randomItem;
                                    itemRandomData.Number = 1;
                                    amuletValue.EITEMIDs.Add(itemRandomData);
                                }
                                break;
                            case EAMULETYTYPE.HPHEAL:
                            case EAMULETYTYPE.LANTAN:
                            case EAMULETYTYPE.ATK:
                            case EAMULETYTYPE.DEF:
                            case EAMULETYTYPE.HPMAX:
                            case EAMULETYTYPE.MPMAX:
                            case EAMULETYTYPE.START_LACRIMA:
                            case EAMULETYTYPE.LINK:
                            case EAMULETYTYPE.SKILL_COST:
                            case EAMULETYTYPE.MAGE:
                            case EAMULETYTYPE.ITEM_SLOT:
                                // The int cast drops any fraction toward zero, so a VALUE of 2.9
                                // is stored as 2 and -1.5 as -1.
                                amuletValue.VALUE = (int)Item.VALUE;
                                amulet.ICON = SetImage(amulet.ID.ToString());
                                break;
                            case EAMULETYTYPE.EVENT_ITEM:
                                amuletValue.VALUE = (int)Item.VALUE;
                                amulet.ICON = SetImage(amulet.ID.ToString());
                                // EVENT_ITEM amulets are also bound to the CLEAR_FLG_M00 cut scene
                                // ID.
                                amulet.CON_CLEAR_CUTID = ECUTID.CLEAR_FLG_M00;

                                break;
                            case EAMULETYTYPE.HPHEAL_PER:
                            case EAMULETYTYPE.LUCKY:
                            case EAMULETYTYPE.LACRIMA_ADD:
                            case EAMULETYTYPE.SHOP_DISCOUNT:
                            case EAMULETYTYPE.RESURRECTION:
                                // These types store VALUE without the int conversion used above,
                                // so fractional values survive.
                                amuletValue.F_VALUE = Item.VALUE;
                                amulet.ICON = SetImage(amulet.ID.ToString());
                                break;
                            // One magic-strength entry: the EX_MAGVALUE_ID magic paired with
                            // EX_MAGVALUE_VALUE.
                            case EAMULETYTYPE.MAGIC_ENHANCE:
                                amuletValue.eX_MAGVALUE = new List<EX_MAGVALUE>();
                                EX_MAGVALUE vX_MAGVALUE = new EX_MAGVALUE();
                                vX_MAGVALUE.eMAGICID = (EMAGICID)Enum.Parse(typeof(EMAGICID), Item.EX_MAGVALUE_ID);
                                vX_MAGVALUE.Value = Item.EX_MAGVALUE_VALUE;
                                amuletValue.eX_MAGVALUE.Add(vX_MAGVALUE);
                                amulet.ICON = SetImage(amulet.ID.ToString());
                                break;
                            case EAMULETYTYPE.MAGIC_HOLDER:
                                amulet.ICON = SetImage(amulet.ID.ToString());
                                amuletValue.eX_MAGIC_LIST = new List<EMAGICID>();
                                amuletValue.eX_MAGIC_LIST.Add((EMAGICID)Enum.Parse(typeof(EMAGICID), Item.EX_MAGIC_HOLDER_1_ID));
                                // Holder 1 is required. Holder 2 is added only when it is
                                // non-blank after trimming, so a cell holding only spaces counts
                                // as empty.
                                if (Item.EX_MAGIC_HOLDER_2_ID.Trim() != "")
                                {
                                    amuletValue.eX_MAGIC_LIST.Add((EMAGICID)Enum.Parse(typeof(EMAGICID), Item.EX_MAGIC_HOLDER_2_ID));
                                }
                                break;
                            // Maps BasicMagic_ID to ChangeMagic_ID and, unlike most cases, sets no
                            // icon.
                            case EAMULETYTYPE.MAGIC_CHANGE:
                                amuletValue.MagicChange = new MagicChange();
                                amuletValue.MagicChange.BaseMagic = (EMAGICID)System.Enum.Parse(typeof(EMAGICID), Item.BasicMagic_ID);
                                amuletValue.MagicChange.ChangeMagic = (EMAGICID)System.Enum.Parse(typeof(EMAGICID), Item.ChangeMagic_ID);

                                break;
                            // Element bonus with VALUE truncated to int. Its element also decides
                            // below whether the amulet goes into cut scene rewards.
                            case EAMULETYTYPE.MAGIC_ENHANCE_ELEMENT:
                                amulet.ICON = SetImage(amulet.ID.ToString());
                                amuletValue.eX_MAG_ELEMENT_VALUEs = new List<EX_MAG_ELEMENT_VALUE>();
                                EX_MAG_ELEMENT_VALUE ext_elementValue = new EX_MAG_ELEMENT_VALUE();
                                ext_elementValue.eELEMENT = (EELEMENT)Enum.Parse(typeof(EELEMENT), Item.EX_MAG_ELEMENT);
                                ext_elementValue.Value = (int)Item.VALUE;
                                amuletValue.eX_MAG_ELEMENT_VALUEs.Add(ext_elementValue);
                                break;
                            case EAMULETYTYPE.SKILL_ADD:
                                amuletValue.ADD_SKILL = (EABILITID)Enum.Parse(typeof(EABILITID), Item.ADD_SKILL);
                                amuletValue.VALUE = (int)Item.VALUE;
                                amulet.ICON = SetImage(amulet.ID.ToString());
                                break;
                            // These types read no columns and get no icon; only the shared fields
                            // set after the switch apply to them.
                            case EAMULETYTYPE.LUC:
                            case EAMULETYTYPE.MONEY:
                            case EAMULETYTYPE.MAXHP:
                            case EAMULETYTYPE.DODGE:
                            case EAMULETYTYPE.TEMP_MAGIC:
                                break;
                        }

                        // Every amulet row must name an EEFFECT_TIMING member here, whatever its
                        // type.
                        amulet.eFFECT_TIMING = (EEFFECT_TIMING)Enum.Parse(typeof(EEFFECT_TIMING), Item.EEFFECT_TIMING);
                        // L_HIDE can only add the hidden flag; a value of 0 leaves the AM_900 to
                        // AM_905 flag set above in place.
                        if (Item.L_HIDE == 1)
                        {
                            amulet.LIBRARY_HIDDEN_FLG = true;
                        }

                        // The amulet is stored before the placement below, so it stays in the list
                        // even if a later helper throws.
                        amulet.NAME = Item.NAME;
                        amulet.AMULETVALUES.Add(amuletValue);
                        AmuletObject.Amulets.Add(amulet);


                        //ショップ
                        if (amulet.INSTANT_FLG)
                        {
                            // Each FLOOR_n flag equal to 1 pairs shop table MULTI_0n with floor n.
                            // A row with FLOOR_2 and FLOOR_4 set gives ShopTables [MULTI_02,
                            // MULTI_04] and Floors [2, 4]. Any other value counts as off.
                            if (Item.FLOOR_1 == 1)
                            {
                                ShopTables.Add(ESHOPTABLEID.MULTI_01);
                                Floors.Add(1);
                            }
                            if (Item.FLOOR_2 == 1)
                            {
                                ShopTables.Add(ESHOPTABLEID.MULTI_02);
                                Floors.Add(2);
                            }
                            if (Item.FLOOR_3 == 1)
                            {
                                ShopTables.Add(ESHOPTABLEID.MULTI_03);
                                Floors.Add(3);
                            }
                            if (Item.FLOOR_4 == 1)
                            {
                                ShopTables.Add(ESHOPTABLEID.MULTI_04);
                                Floors.Add(4);
                            }

                            // One shop entry per selected table. An instant amulet with no floor
                            // flags reaches no shop, quest or cut scene.
                            ShopTables.ForEach(es =>
                            {
                                SetShopTable(es, amulet.ID);
                            });
                            // For each floor, the amulet joins that floor's item-select and elite
                            // rooms, then, unless excluded, the floor's chapter 3 FM scene and
                            // LABI_01. Floor-specific scenes follow.
                            Floors.ForEach(f =>
                            {
                                SetQuest(f, amulet.ID);
                                SetEleteEnemy_Reward(f, amulet.ID);
                                // Without an element list, LANTAN, HPHEAL_PER and RESURRECTION
                                // amulets stay out of the cut scene rewards and all other types go
                                // in. With an element list, only an ALL-element amulet goes in;
                                // any other element is logged as excluded together with its name.
                                if (amulet.AMULETVALUES[0].eX_MAG_ELEMENT_VALUEs == null)
                                {
                                    if (amulet.AMULETVALUES[0].eAMULETYTYPE == EAMULETYTYPE.LANTAN || amulet.AMULETVALUES[0].eAMULETYTYPE == EAMULETYTYPE.HPHEAL_PER || amulet.AMULETVALUES[0].eAMULETYTYPE == EAMULETYTYPE.RESURRECTION)
                                    {
                                        Debug.Log("除外:" + amulet.ID.ToString());
                                    }
                                    else
                                    {
                                        // SetCutFM_GETITEM has no floor 4 case, so floor 4 adds
                                        // nothing there. SetCutLabi_GETITEM ignores the floor and
                                        // adds to LABI_01 once per floor, for example twice for
                                        // Floors [2, 4].
                                        SetCutFM_GETITEM(f, amulet.ID);
                                        SetCutLabi_GETITEM(amulet.ID);
                                        Debug.Log("追加:" + amulet.ID.ToString());
                                    }
                                }
                                else
                                {
                                    if (amulet.AMULETVALUES[0].eX_MAG_ELEMENT_VALUEs[0].eELEMENT == EELEMENT.ALL)
                                    {
                                        SetCutFM_GETITEM(f, amulet.ID);
                                        SetCutLabi_GETITEM(amulet.ID);
                                        Debug.Log("追加:" + amulet.ID.ToString());
                                    }
                                    else
                                    {
                                        Debug.Log("除外:" + amulet.ID.ToString() + ":" + amulet.AMULETVALUES[0].eX_MAG_ELEMENT_VALUEs[0].eELEMENT.ToString());
                                    }
                                }
                                // Floor 4 amulets also go into the six incoming-event scenes,
                                // without the exclusion check above.
                                if (f == 4)
                                {
                                    SetCutINCOMMING_GETITEM(ECUTID.EVENT_INCOMING_FT_03, amulet.ID);
                                    SetCutINCOMMING_GETITEM(ECUTID.EVENT_INCOMING_BP_03, amulet.ID);
                                    SetCutINCOMMING_GETITEM(ECUTID.EVENT_INCOMING_ST_03, amulet.ID);
                                    SetCutINCOMMING_GETITEM(ECUTID.EVENT_INCOMING_RS_03, amulet.ID);
                                    SetCutINCOMMING_GETITEM(ECUTID.EVENT_INCOMING_MH_03, amulet.ID);
                                    SetCutINCOMMING_GETITEM(ECUTID.EVENT_INCOMING_CS_03, amulet.ID);
                                }
                                // Floor 3 amulets also go into the amulet-select scene, again
                                // without the exclusion check.
                                if (f == 3)
                                {
                                    SetCutINCOMMING_GETITEM(ECUTID.SELECT_OK_AMULET, amulet.ID);
                                }
                            });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends an AMULET reward with PROB 1 and NO_DUPLICATION set to every ITEM_SELECT and
        /// ENEMY_ELITE room on floor f of the deep labyrinth quest. A floor number with no matching
        /// detail gets nothing.
        /// </summary>
        void SetQuest(int f, EAMULETID eAMULETID)
        {
            questMaster.Quests.Find(q => q.ID == QUEST.EQUESTID.QS_DEEP_LABYRINTH).QUESTDETAILs
                .ForEach(qd =>
                {
                    if (qd.FloorNumber == f)
                    {
                        qd.eROOMTYPEs.ForEach(r =>
                        {
                            if (r.eROOMTYPE == EROOMTYPE.ITEM_SELECT)
                            {
                                RewardData rd = new RewardData();
                                rd.eREWARDTYPE = EREWARDTYPE.AMULET;
                                rd.eAMULETID = eAMULETID;
                                rd.NO_DUPLICATION = true;
                                rd.PROB = 1f;
                                r.DROPREWARD.REWARD_DATA.Add(rd);
                            }
                            // Elite rooms receive the same entry here. SetEleteEnemy_Reward,
                            // called right after for the same floor, adds another entry to the
                            // first elite room of that floor.
                            if(r.eROOMTYPE==EROOMTYPE.ENEMY_ELITE)
                            {
                                RewardData rd = new RewardData();
                                rd.eREWARDTYPE = EREWARDTYPE.AMULET;
                                rd.eAMULETID = eAMULETID;
                                rd.NO_DUPLICATION = true;
                                rd.PROB = 1f;
                                r.DROPREWARD.REWARD_DATA.Add(rd);
                            }
                        });
                    }
                });
        }
        /// <summary>
        /// Removes only AMULET rewards from the first elite room of floors 1 to 4 and keeps the
        /// other drops.
        /// </summary>
        void ClearEleteEnemy_Reward()
        {
            var rd1_1 = questMaster.Quests.Find(qs => qs.ID == QUEST.EQUESTID.QS_DEEP_LABYRINTH)
                .QUESTDETAILs.Find(qd => qd.FloorNumber == 1)
                .eROOMTYPEs.Find(r => r.eROOMTYPE == EROOMTYPE.ENEMY_ELITE)
                .DROPREWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
            var rd2_1 = questMaster.Quests.Find(qs => qs.ID == QUEST.EQUESTID.QS_DEEP_LABYRINTH)
                .QUESTDETAILs.Find(qd => qd.FloorNumber == 2)
                .eROOMTYPEs.Find(r => r.eROOMTYPE == EROOMTYPE.ENEMY_ELITE)
                .DROPREWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
            var rd3_1 = questMaster.Quests.Find(qs => qs.ID == QUEST.EQUESTID.QS_DEEP_LABYRINTH)
                .QUESTDETAILs.Find(qd => qd.FloorNumber == 3)
                .eROOMTYPEs.Find(r => r.eROOMTYPE == EROOMTYPE.ENEMY_ELITE)
                .DROPREWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
            var rd4_1 = questMaster.Quests.Find(qs => qs.ID == QUEST.EQUESTID.QS_DEEP_LABYRINTH)
                .QUESTDETAILs.Find(qd => qd.FloorNumber == 4)
                .eROOMTYPEs.Find(r => r.eROOMTYPE == EROOMTYPE.ENEMY_ELITE)
                .DROPREWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
        }
        /// <summary>
        /// Appends an AMULET reward to the first ENEMY_ELITE room of floor f. Unlike SetQuest, it
        /// assumes the floor and room exist, so a missing one throws.
        /// </summary>
        void SetEleteEnemy_Reward(int f, EAMULETID eAMULETID)
        {
            var rds = questMaster.Quests.Find(qs => qs.ID == QUEST.EQUESTID.QS_DEEP_LABYRINTH)
                .QUESTDETAILs.Find(qd => qd.FloorNumber == f)
                .eROOMTYPEs.Find(r => r.eROOMTYPE == EROOMTYPE.ENEMY_ELITE)
                .DROPREWARD.REWARD_DATA
                ;
            RewardData rd = new RewardData();
            rd.eREWARDTYPE = EREWARDTYPE.AMULET;
            rd.eAMULETID = eAMULETID;
            rd.PROB = 1f;
            rd.NO_DUPLICATION = true;
            rds.Add(rd);
        }
        /// <summary>
        /// Removes only AMULET rewards from the first GETITEM behaviour of LABI_01 in the labyrinth
        /// cut scene master.
        /// </summary>
        void ClearCutLabi_GETITEM()
        {
            var rd1 = cutMaster_labi.CSs.Find(c => c.ID == ECUTID.LABI_01)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;

        }
        /// <summary>
        /// Empties the whole GETITEM reward list of the three chapter 3 FM scenes, so non-amulet
        /// rewards placed there by hand are lost on each import.
        /// </summary>
        void ClearCutFM_GETITEM()
        {
            cutMaster.CSs.Find(c => c.ID == ECUTID.CHAPTER_3_1_FM)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.Clear()
                ;
            cutMaster.CSs.Find(c => c.ID == ECUTID.CHAPTER_3_2_FM)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.Clear()
                ;
            cutMaster.CSs.Find(c => c.ID == ECUTID.CHAPTER_3_3_FM)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.Clear()
                ;
        }
        /// <summary>
        /// Strips AMULET rewards from the six incoming-event scenes and the amulet-select scene,
        /// the same set that the floor 3 and floor 4 placement refills.
        /// </summary>
        void ClearCutINCOMMING_GETITEM()
        {
            var rd1_4_1 = cutMaster.CSs.Find(c => c.ID == ECUTID.EVENT_INCOMING_FT_03)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
            var rd1_4_2 = cutMaster.CSs.Find(c => c.ID == ECUTID.EVENT_INCOMING_BP_03)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
            var rd1_4_3 = cutMaster.CSs.Find(c => c.ID == ECUTID.EVENT_INCOMING_ST_03)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
            var rd1_4_4 = cutMaster.CSs.Find(c => c.ID == ECUTID.EVENT_INCOMING_RS_03)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
            var rd1_4_6 = cutMaster.CSs.Find(c => c.ID == ECUTID.EVENT_INCOMING_CS_03)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
            var rd1_4_5 = cutMaster.CSs.Find(c => c.ID == ECUTID.EVENT_INCOMING_MH_03)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
                ;
            var rd1_5 = cutMaster.CSs.Find(c => c.ID == ECUTID.SELECT_OK_AMULET)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                .REWARD.REWARD_DATA.RemoveAll(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.AMULET)
;
        }
        /// <summary>
        /// Adds an AMULET reward to the GETITEM behaviour of LABI_01. A missing behaviour is
        /// skipped, but a missing LABI_01 scene throws before the check.
        /// </summary>
        void SetCutLabi_GETITEM(EAMULETID eAMULETID)
        {
            var beh = cutMaster_labi.CSs.Find(c => c.ID == ECUTID.LABI_01)
                .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                ;
            if (beh != null)
            {
                RewardData rd = new RewardData();
                rd.eREWARDTYPE = EREWARDTYPE.AMULET;
                rd.eAMULETID = eAMULETID;
                rd.PROB = 1f;
                rd.NO_DUPLICATION = true;
                beh.REWARD.REWARD_DATA.Add(rd);
            }
        }
        /// <summary>
        /// Shared helper for the incoming-event and amulet-select scenes: finds the scene by ID and
        /// appends to its first GETITEM behaviour if one exists.
        /// </summary>
        void SetCutINCOMMING_GETITEM(ECUTID eCUTID, EAMULETID eAMULETID)
        {
            CutScene cs = null;
            cs = cutMaster.CSs.Find(c => c.ID == eCUTID);

            Behavior beh = null;
            // cs is not checked, so an ID absent from cutMaster throws here.
            beh = cs.BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM);
            if (beh != null)
            {
                RewardData rd = new RewardData();
                rd.eREWARDTYPE = EREWARDTYPE.AMULET;
                rd.eAMULETID = eAMULETID;
                rd.PROB = 1f;
                rd.NO_DUPLICATION = true;
                beh.REWARD.REWARD_DATA.Add(rd);
            }

        }
        /// <summary>
        /// Maps floors 1 to 3 to the CHAPTER_3_n_FM scenes. Any other floor leaves beh null, so
        /// nothing is added.
        /// </summary>
        void SetCutFM_GETITEM(int f, EAMULETID eAMULETID)
        {
            Behavior beh = null;
            switch (f)
            {
                case 1:
                    beh = cutMaster.CSs.Find(c => c.ID == ECUTID.CHAPTER_3_1_FM)
                       .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                        ;
                    break;
                case 2:
                    beh = cutMaster.CSs.Find(c => c.ID == ECUTID.CHAPTER_3_2_FM)
                       .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                          ;
                    break;
                case 3:
                    beh = cutMaster.CSs.Find(c => c.ID == ECUTID.CHAPTER_3_3_FM)
                       .BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM)
                         ;
                    break;
            }
            if (beh != null)
            {
                RewardData rd = new RewardData();
                rd.eREWARDTYPE = EREWARDTYPE.AMULET;
                rd.eAMULETID = eAMULETID;
                rd.PROB = 1f;
                rd.NO_DUPLICATION = true;
                beh.REWARD.REWARD_DATA.Add(rd);
            }
        }
        /// <summary>
        /// Adds the amulet to the table's candidate list with PROB 10 and Num 1. It sets the
        /// table's NUM to 1 on every call, so NUM does not grow with the number of amulets.
        /// </summary>
        void SetShopTable(ESHOPTABLEID id, EAMULETID aid)
        {
            AMULETROB aMULETROB = new AMULETROB();
            aMULETROB.ID = aid;
            aMULETROB.PROB = 10f;
            aMULETROB.Num = 1;
            shopTable.SHOPTABLES.Find(s => s.ID == id).amuletShopTable.aMULETROBs.Add(aMULETROB);
            shopTable.SHOPTABLES.Find(s => s.ID == id).amuletShopTable.NUM = 1;
        }
        /// <summary>
        /// Loads IMG_Amulet/&lt;name&gt; from a Resources folder and returns null, with a log line,
        /// when no such sprite exists. Callers pass the amulet ID text as the name, so sprites must
        /// be named after the IDs.
        /// </summary>
        private Sprite SetImage(string name)
        {
            Sprite s = null;
            
            string p = "IMG_Amulet/" + name;
            // The sprite is looked up once for the test and once more for the result.
            if (Resources.Load<Sprite>(p) != null)
            {
                s = Resources.Load<Sprite>(p);
            }
            else
            {
                Debug.Log(name + "is not found!");
            }
            return s;
        }
    }
}
