/*
 * Holds the rank cost table, the per-rank rewards and the point tables, and works on them in two
 * ways. DescCsv sorts the rewards by RANK and builds one CSV row per reward with a localized
 * category and description, plus the changed magic's name for amulets. It passes the text to
 * textSave, which writes it to a timestamped file in the parent directory. RankCostCheck adds up
 * the costs from rank 1 to a given rank, carrying the last defined cost across ranks that have no
 * entry.
 */
using COMDATA;
using GUILD;
using MAGIC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace DUNRANK
{   
    /// <summary>
    /// ダンジョンランクのテーブル
    /// スカム後に貯まるDポイントのテーブル※スカムする度にRankを１上げる仕様。
    /// ⇨名前は、DungeonRankに
    /// </summary>
    [CreateAssetMenu(fileName = "DungeonRankTable", menuName = "Masters/DungeonRankTable")]
    public class DungeonRankTableMaster : ScriptableObject
    {
        /// <summary>
        /// List   RankTables
        /// </summary>
        public List<DungeonRankTable> RankTables = new List<DungeonRankTable>();
        /// <summary>
        /// List<RewadTable>
        /// </summary>
        public List<RewadTable> RewadTable = new List<RewadTable>();

        /// <summary>
        /// dPointTables
        /// </summary>
        public List<DPointTable> dPointTables = new List<DPointTable>();

        /// <summary>
        /// 出力用ファイルを作成します。
        /// </summary>
        public void textSave(string csv,string filename="A")
        {
            // ファイルの書き込み
            StreamWriter sw1 = new StreamWriter("../DR_"+filename+"_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv", true);
            // The writer opened above appends, and the file name carries the time only to the
            // second, so two saves within the same second go into one file.
            sw1.WriteLine(csv);
            sw1.Flush();
            sw1.Close();
        }
        public void DescCsv() {

            // RewadTable並び替え用
            IOrderedEnumerable<RewadTable> order_RewadTable = this.RewadTable.OrderBy(v => v.RANK);

            // ヘッダー
            string header = "";
            // Each reward row adds its rank and three fields, each followed by a comma, so data
            // rows end with one more empty column than this four-column header.
            header += "RANK" + "," + "Category" + "," + "DESC"+","+"EFFECT" + System.Environment.NewLine;

            // カテゴリー
            string Category = "";
            // DESCRIPTIONS
            string DESCRIPTIONS = "";
            // EFFECT
            string EFFECT = "";

            foreach (RewadTable itemRts in order_RewadTable) {
                header += itemRts.RANK.ToString() + ",";
                StringConv stringConv = new StringConv();

                     // These are reset for every reward because the SLOT branch never sets EFFECT
                     // and the default branch sets nothing.
                     Category = "";
                     DESCRIPTIONS = "";
                     EFFECT = "";

                switch (itemRts.rANK_REWARD_TYPEl) {
                    case RANK_REWARD_TYPE.AMULET:
                        // The reward's ID must exist in the matching master. Otherwise Find
                        // returns null and the ID access below throws, and the same holds for the
                        // magic and guild lookups.
                        var Amulet = GameManager.Ins.amuletMaster.Amulets.Find(am => am.ID == itemRts.eAMULETID);
                        Category = "";
                        // The title text goes to both Category and format. format is then replaced
                        // by the description template, which StringFormattingConv fills with the
                        // localized item name held in VALUE.
                        Category = stringConv.format = UtilityManager.Ins.GetString(ESTRINGTABLE.SYS, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_TITLE_ + itemRts.rANK_REWARD_TYPEl.ToString());
                        stringConv.format= UtilityManager.Ins.GetString(ESTRINGTABLE.SYS, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_+ itemRts.rANK_REWARD_TYPEl.ToString());
                        stringConv.VALUE = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, Amulet.ID.ToString());
                        DESCRIPTIONS = UtilityManager.Ins.StringFormattingConv(stringConv);
                        // When the first amulet value has no magic change, the effect column
                        // stays empty for this reward's row.
                        if (Amulet.AMULETVALUES[0].MagicChange.ChangeMagic != EMAGICID.NONE)
                            EFFECT += "(" + UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, Amulet.AMULETVALUES[0].MagicChange.ChangeMagic.ToString()) + ")";
                        break;
                    case RANK_REWARD_TYPE.MAGIC:
                        var Magic = GameManager.Ins.magicMaster.MAGICs.Find(am => am.ID == itemRts.eMAGICID);
                        Category = "";
                        Category = stringConv.format = UtilityManager.Ins.GetString(ESTRINGTABLE.SYS, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_TITLE_ + itemRts.rANK_REWARD_TYPEl.ToString());
                        stringConv.format = UtilityManager.Ins.GetString(ESTRINGTABLE.SYS, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_ + itemRts.rANK_REWARD_TYPEl.ToString());
                        stringConv.VALUE = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, Magic.ID.ToString());
                        DESCRIPTIONS = UtilityManager.Ins.StringFormattingConv(stringConv);

                        break;
                    case RANK_REWARD_TYPE.GUILD:
                        var Guid = GameManager.Ins.guildMaster.Guilds.Find(am => am.ID == itemRts.eGUILDID);

                        Category = "";
                        Category = stringConv.format = UtilityManager.Ins.GetString(ESTRINGTABLE.SYS, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_TITLE_ + itemRts.rANK_REWARD_TYPEl.ToString());
                        stringConv.format = UtilityManager.Ins.GetString(ESTRINGTABLE.SYS, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_ + itemRts.rANK_REWARD_TYPEl.ToString());
                        stringConv.VALUE = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, Guid.ID.ToString());
                        DESCRIPTIONS = UtilityManager.Ins.StringFormattingConv(stringConv);
                        break;
                    case RANK_REWARD_TYPE.SLOT:
                        // Slot rewards use fixed localized texts and need no item lookup.
                        Category = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_SLOT_ADD);
                        DESCRIPTIONS = "";
                        DESCRIPTIONS = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_SLOT_ADD_DESC);
                        break;
                    // Any other type leaves a row with only the rank and empty columns.
                    default:
                        break;
                }
                header += Category + ",";
                header += DESCRIPTIONS + ",";
                header += EFFECT + ",";
                header += System.Environment.NewLine;

            }

            textSave(header);
        }
        /// <summary>
        /// ランク毎にUPにかかるDポイントの算出
        /// </summary>
        public int RankCostCheck(int rank) {
            DungeonRankTable DDPT = null;
            int needPoint = 0;
            int lastP = -1;


            // A rank with no entry reuses the last cost seen, and each rank before the first entry
            // adds -1. Example: with rank 1 = 100 and rank 3 = 150, rank 4 gives 100 + 100 + 150 +
            // 150 = 500.
            for (int i = 1; i <= rank; i++)
            {
                DDPT = RankTables.Find(rt => rt.RANK == i);
                if(DDPT!= null) lastP = DDPT.DCost;
                needPoint += lastP;
            }

            // lastP is still -1 only when no rank from 1 up to rank has an entry, which includes
            // rank below 1, where the loop never runs. The result is then 9999.
            if(lastP == -1) {
                Debug.Log("DungeonRankTableMasterのdungeonRankTableのRank１コストを設定して下さい ");
                needPoint = 9999;
            }
            return needPoint;
        }
    }
}
