/*
 * A ScriptableObject asset listing every enemy, with tools that work over that list. OnValidate
 * rebuilds each action list entry's display NAME and a TOTALMAG damage estimate from the magic and
 * gimmick masters, then averages them per enemy into AL_TOTAL and MAL_TOTAL. SetEnemy normalizes
 * action patterns, and CheckAL logs whether each entry's magic count fits its ACTION_COUNT. The
 * two DescCsv methods build CSV text that textSave writes to a file. Enemy and magic names come
 * from UtilityManager's INPUT string table, keyed by the enum name of the id.
 */
using System.Collections.Generic;
using UnityEngine;
using MAGIC;
using System.Linq;
using System.IO;
using System;

namespace ENEMY
{
    /// <summary>
    /// CreateAssetMenu adds a Masters/Enemy item to the Unity editor's asset creation menu, with
    /// Enemy as the default file name.
    /// </summary>
    [CreateAssetMenu(menuName = ("Masters/Enemy"), fileName = "Enemy")]
    public class EnemyMaster : ScriptableObject
    {
        public List<Enemy> ENEMYs = new List<Enemy>();
        /// <summary>
        /// Both masters are serialized fields set on the asset; OnValidate looks up magics and
        /// gimmicks in them by id.
        /// </summary>
        [SerializeField] MAGIC.MagicMaster _magicmaster = null;
        [SerializeField] GIMMICK.GimmickMaster _gimmickMaster = null;

        /// <summary>
        /// Only ActionList is checked, not ActionListMulti. For 6 magics and ACTION_COUNT 4, 6 % 4
        /// = 2, so the entry is logged as invalid; for 6 and 3 the log reads 6/3:0. An ACTION_COUNT
        /// of 0 makes the modulo throw DivideByZeroException.
        /// </summary>
        public void CheckAL()
        {
            ENEMYs.ForEach((e) =>
            {
                e.ActionList.ForEach((al) =>
                {
                    if (al.MAGICIDs.Count % al.ACTION_COUNT > 0)
                    {
                        Debug.Log(e.ID.ToString() + al.NAME + ":アクション数不正");
                    }
                    else
                    {
                        Debug.Log(al.MAGICIDs.Count.ToString() + "/" +
                            al.ACTION_COUNT.ToString() + ":" +
                            (al.MAGICIDs.Count % al.ACTION_COUNT).ToString());
                    }
                });
            });
        }



        public void DescCsvStatus()
        {
            var csvData = "";
            var mm = ENEMYs.OrderBy(v => v.ID).ThenBy(v => v.ID);
            // One row per enemy with name, HP, ATK and DEF, each followed by a comma. An asterisk
            // goes in the fifth column when LIBRARY_HIDDEN_FLG is set; the header also ends in a
            // comma, so that column has no name.
            csvData = csvData + "名称,体力,基礎攻撃力,基礎防御力," + Environment.NewLine;
            foreach (var enemy in mm)
            {
                csvData = csvData + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, enemy.ID.ToString()) + ",";
                csvData = csvData + enemy.HP.ToString() + ",";
                csvData = csvData + enemy.ATK.ToString() + ",";
                csvData = csvData + enemy.DEF.ToString() + ",";

                if (enemy.LIBRARY_HIDDEN_FLG) csvData += "*";

                csvData += Environment.NewLine;
            }

            textSave(csvData);
        }

        /// <summary>
        /// Writes one row per action entry: name, category, a mark when UniqActionFlg is set, the
        /// trigger condition in words, ACTION_COUNT, and the magic names joined by slashes.
        /// ActionList rows are labeled 共通 or ソロ according to GIMMICK_SHORT_FLG. ActionListMulti
        /// rows, labeled チーム, are written only for enemies with that flag set.
        /// </summary>
        public void DescCsvActionList()
        {
            var csvData = "";
            var mm = ENEMYs.OrderBy(v => v.ID).ThenBy(v => v.ID);
            csvData = csvData + "名称,区分,1回のみ,条件,行動回数,アクション," + Environment.NewLine;
            foreach (var enemy in mm)
            {
                foreach (var act in enemy.ActionList)
                {
                    csvData = csvData + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, enemy.ID.ToString()) + ",";
                    if (!enemy.GIMMICK_SHORT_FLG)
                    {
                        csvData = csvData + "共通,";
                    }
                    else
                    {
                        csvData = csvData + "ソロ,";
                    }

                    if (act.UniqActionFlg)
                    {
                        csvData = csvData + "◯,";
                    }
                    else
                    {
                        csvData = csvData + ",";
                    }

                    // CONDITIONS is a fraction printed as a percentage, so 0.5 becomes HP50; any
                    // pattern not listed here is described as always random.
                    switch (act.ePATTERN)
                    {
                        case EPATTERN.HP:
                            csvData = csvData + "HP" + (act.CONDITIONS * 100).ToString() + "%以下でランダム発動,";
                            break;
                        case EPATTERN.HP_SURE_TO_ACT:
                            csvData = csvData + "HP" + (act.CONDITIONS * 100).ToString() + "%以下で必ず発動,";
                            break;
                        case EPATTERN.START:
                            csvData = csvData + "バトル開始時必ず発動,";
                            break;
                        case EPATTERN.ONLYONE:
                            csvData = csvData + "味方の魔物が倒れて自分自身だけになると発動,";
                            break;
                        default:
                            csvData = csvData + "常時ランダムで発動,";
                            break;
                    }

                    csvData = csvData + act.ACTION_COUNT.ToString() + ",";

                    var MAGICS = "";
                    foreach (var m in act.MAGICIDs)
                    {
                        // MAGICS starts empty, so slashes go only between names: names A, B and C
                        // become A/B/C.
                        if (MAGICS != "")
                        {
                            MAGICS = MAGICS + "/";
                        }
                        MAGICS = MAGICS + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, m.ToString());

                    }
                    csvData = csvData + MAGICS + ",";


                    csvData += Environment.NewLine;
                }

                if (enemy.GIMMICK_SHORT_FLG)
                {
                    foreach (var act in enemy.ActionListMulti)
                    {
                        csvData = csvData + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, enemy.ID.ToString()) + ",";
                        csvData = csvData + "チーム,";

                        if (act.UniqActionFlg)
                        {
                            csvData = csvData + "◯,";
                        }
                        else
                        {
                            csvData = csvData + ",";
                        }

                        switch (act.ePATTERN)
                        {
                            case EPATTERN.HP:
                                csvData = csvData + "HP" + (act.CONDITIONS * 100).ToString() + "%以下でランダム発動,";
                                break;
                            case EPATTERN.HP_SURE_TO_ACT:
                                csvData = csvData + "HP" + (act.CONDITIONS * 100).ToString() + "%以下で必ず発動,";
                                break;
                            case EPATTERN.START:
                                csvData = csvData + "バトル開始時必ず発動,";
                                break;
                            case EPATTERN.ONLYONE:
                                csvData = csvData + "味方の魔物が倒れて自分自身だけになると発動,";
                                break;
                            default:
                                csvData = csvData + "常時ランダムで発動,";
                                break;
                        }

                        csvData = csvData + act.ACTION_COUNT.ToString() + ",";

                        var MAGICS = "";
                        foreach (var m in act.MAGICIDs)
                        {
                            if (MAGICS != "")
                            {
                                MAGICS = MAGICS + "/";
                            }
                            MAGICS = MAGICS + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, m.ToString());

                        }
                        csvData = csvData + MAGICS + ",";


                        csvData += Environment.NewLine;
                    }
                }
            }

            // Both CSV methods call textSave with the default name part, so their files share the
            // MAGIC_A_ prefix and differ only by timestamp.
            textSave(csvData);
        }

        /// <summary>
        /// The path is one level above the process's current directory and is built as MAGIC_, the
        /// filename, an underscore and a yyyyMMddHHmmss timestamp. The writer opens in append mode,
        /// so two calls within the same second add to one file instead of replacing it. WriteLine
        /// adds one more line break after the CSV's own final one.
        /// </summary>
        public void textSave(string csv, string filename = "A")
        {
            StreamWriter writer;
            string path;

            path = "../" + "MAGIC_" + filename + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";

            //true:追記 false:新規作成
            writer = new StreamWriter(path, true);

            //書き込む
            writer.WriteLine(csv);

            //ファイルを閉じる
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Unity calls OnValidate in the editor when the asset is loaded or a value changes in the
        /// inspector. Every enemy's NAME and every action entry's NAME and TOTALMAG are therefore
        /// recomputed each time, and hand edits to them do not last.
        /// </summary>
        public void OnValidate()
        {
            ENEMYs.ForEach((e) =>
            {
                e.NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, e.ID.ToString());

                var msg = "";
                e.ActionList.ForEach((al) =>
                {
                    // NAME starts with a tag only for START, HP_SURE_TO_ACT and ONLYONE, with
                    // CONDITIONS shown as a percentage; HP and other patterns get no tag. ACT* and
                    // the action count follow.
                    msg = "";
                    switch (al.ePATTERN)
                    {
                        case EPATTERN.START:
                            msg = "【開始】";
                            break;
                        case EPATTERN.HP_SURE_TO_ACT:
                            msg = "【HP " + (al.CONDITIONS * 100).ToString() + "%以下】";
                            break;
                        case EPATTERN.ONLYONE:
                            msg = "【1匹】";
                            break;
                        default:
                            break;
                    }

                    msg = msg + "ACT*" + al.ACTION_COUNT.ToString();

                    var mag = 0;
                    var gflg = false;
                    al.MAGICIDs.ForEach((m) =>
                    {
                        // msg already holds the ACT* part here, so every magic name, the first
                        // included, gets a leading slash: a START entry with count 2 and magics
                        // named A and B gives 【開始】ACT*2/A/B.
                        if (msg != "")
                        {
                            msg += "/";
                        }

                        msg = msg + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, m.ToString());

                        var magic = _magicmaster.MAGICs.Find((md) => md.ID == m);
                        // Each damage-kind magic adds the enemy's ATK plus the sum of its
                        // MAGLISTs; other kinds add nothing.
                        if (magic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
                        {
                            mag += e.ATK;
                            mag += magic.MAGLISTs.Sum();
                        }

                        // A magic with a gimmick also looks up that gimmick's NG_ACTION magic. If
                        // that magic deals damage, ATK plus its MAGLISTs sum is added too and gflg
                        // is set; a missing gimmick or NG action is skipped.
                        if (magic.eGIMICKID != GIMMICK.EGIMICKID.GIMMICK_NONE)
                        {
                            var gimmkic = _gimmickMaster.GIMICKS.Find((gm) => gm.ID == magic.eGIMICKID);
                            if (gimmkic != null)
                            {
                                var ng = _magicmaster.MAGICs.Find((md) => md.ID == gimmkic.NG_ACTION);
                                if (ng != null)
                                {
                                    if (ng.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
                                    {
                                        gflg = true;
                                        mag += e.ATK;
                                        mag += ng.MAGLISTs.Sum();
                                    }
                                }
                            }
                        }
                    });

                    // The total is averaged over the magics, with integer division, only when no
                    // gimmick damage was added, ACTION_COUNT is 1 and the list is non-empty.
                    // Example: ATK 10 with damage magics summing 5 and 7 gives 15 + 17 = 32, then
                    // 32 / 2 = 16; with ACTION_COUNT 2 it stays 32.
                    if (!gflg && al.ACTION_COUNT == 1 && al.MAGICIDs.Count > 0)
                    {
                        mag = mag / (int)(al.MAGICIDs.Count);
                    }

                    al.TOTALMAG = mag;
                    al.NAME = msg;
                });

                // AL_TOTAL averages TOTALMAG over the entries whose value is nonzero, with integer
                // division: 16, 0 and 20 give 36 / 2 = 18. If every entry is zero or the list is
                // empty, AL_TOTAL keeps its previous value.
                if (e.ActionList != null && e.ActionList.Count > 0 && e.ActionList.Any((m) => m.TOTALMAG != 0))
                {
                    e.AL_TOTAL = (int)(e.ActionList.Sum((a) => a.TOTALMAG) / e.ActionList.Count((m) => m.TOTALMAG != 0));
                }
            });

            // The same computation for ActionListMulti, stored in MAL_TOTAL and run for every
            // enemy whether or not GIMMICK_SHORT_FLG is set.
            ENEMYs.ForEach((e) =>
            {
                var msg = "";
                e.ActionListMulti.ForEach((al) =>
                {
                    msg = "";
                    switch (al.ePATTERN)
                    {
                        case EPATTERN.START:
                            msg = "【開始】";
                            break;
                        case EPATTERN.HP_SURE_TO_ACT:
                            msg = "【HP " + (al.CONDITIONS * 100).ToString() + "%以下】";
                            break;
                        case EPATTERN.ONLYONE:
                            msg = "【1匹】";
                            break;
                        default:
                            break;
                    }

                    msg = msg + "ACT*" + al.ACTION_COUNT.ToString();

                    var mag = 0;
                    var gflg = false;
                    al.MAGICIDs.ForEach((m) =>
                    {
                        if (msg != "")
                        {
                            msg += "/";
                        }

                        msg = msg + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, m.ToString());

                        var magic = _magicmaster.MAGICs.Find((md) => md.ID == m);
                        if (magic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
                        {
                            mag += e.ATK;
                            mag += magic.MAGLISTs.Sum();
                        }

                        if (magic.eGIMICKID != GIMMICK.EGIMICKID.GIMMICK_NONE)
                        {
                            var gimmkic = _gimmickMaster.GIMICKS.Find((gm) => gm.ID == magic.eGIMICKID);
                            if (gimmkic != null)
                            {
                                var ng = _magicmaster.MAGICs.Find((md) => md.ID == gimmkic.NG_ACTION);
                                if (ng != null)
                                {
                                    if (ng.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
                                    {
                                        gflg = true;
                                        mag += e.ATK;
                                        mag += ng.MAGLISTs.Sum();
                                    }
                                }
                            }
                        }



                    });

                    if (!gflg && al.ACTION_COUNT == 1 && al.MAGICIDs.Count > 0)
                    {
                        mag = mag / (int)(al.MAGICIDs.Count);
                    }

                    al.TOTALMAG = mag;
                    al.NAME = msg;
                });

                if (e.ActionListMulti != null && e.ActionListMulti.Count > 0 && e.ActionListMulti.Any((m) => m.TOTALMAG != 0))
                {
                    e.MAL_TOTAL = (int)(e.ActionListMulti.Sum((a) => a.TOTALMAG) / e.ActionListMulti.Count((m) => m.TOTALMAG != 0));
                }
            });
        }

        /// <summary>
        /// Normalizes both action lists of every enemy: an HP pattern becomes HP_SURE_TO_ACT, and
        /// every unique action gets NOTINTERCEPT set. Running it again changes nothing further, and
        /// it never clears NOTINTERCEPT on other entries.
        /// </summary>
        public void SetEnemy()
        {
            foreach (var enemy in ENEMYs)
            {
                //!--------------------------------------------------
                //! HPはHP_SURE_TO_ACTへ変換
                //!--------------------------------------------------
                enemy.ActionList.ForEach((al) =>
                {
                    if (al.ePATTERN == EPATTERN.HP)
                    {
                        al.ePATTERN = EPATTERN.HP_SURE_TO_ACT;
                    }

                    if (al.UniqActionFlg)
                    {
                        al.NOTINTERCEPT = true;
                    }
                });

                enemy.ActionListMulti.ForEach((al) =>
                {
                    if (al.ePATTERN == EPATTERN.HP)
                    {
                        al.ePATTERN = EPATTERN.HP_SURE_TO_ACT;
                    }

                    if (al.UniqActionFlg)
                    {
                        al.NOTINTERCEPT = true;
                    }
                });
            }
        }

    }
}
