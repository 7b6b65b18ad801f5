/*
 * Asset holding the tutorial definitions, each tying a TUTORIALID to an optional image, prefab,
 * position and cut ID. DescCsv builds a CSV of all tutorials sorted by ID, with the localized name
 * and description from UtilityManager. textSave then appends it to a new timestamped file one
 * directory above the working directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CHAR;
using CUT;
using COMDATA;
using AUDIO;


namespace TUT
{
    [CreateAssetMenu(fileName = "Tutorial", menuName = "Masters/Tutorial")]
    public class TutorialMaster : ScriptableObject
    {
        public List<Tutorial> Tutorials = new List<Tutorial>();
        /// <summary>
        /// filename defaults to "A". The name carries a timestamp to the second, and the true flag
        /// appends if a file with that name already exists.
        /// </summary>
        public void textSave(string csv, string filename = "A")
        {
            //csvファイル書き込み
            System.IO.StreamWriter sw = new System.IO.StreamWriter("../" + "HELP_" + filename + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv", true);

            sw.WriteLine(csv);
            sw.Flush();
            sw.Close();
        }
        public void DescCsv()
        {
            string rec = "";
            var datas = Tutorials.OrderBy(v => v.ID);
            rec = rec + "ID," + "Key," + "Japanese(ja)," + "DESC," + Environment.NewLine;
            foreach (var t in datas)
            {
                rec = rec + t.ID.ToString() + ",";
                rec = rec + t.ID.ToString() + "_NAME,";
                rec = rec + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, t.ID.ToString()) + ",";

                // Newlines are turned into a literal \n so each description stays on one CSV row.
                rec = rec + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, t.ID.ToString()).Replace("\n", @"\n") + ",";

                rec += Environment.NewLine;
            }
            textSave(rec);
        }

    }

    [Serializable]
    public class Tutorial
    {
        public TUTORIALID ID;
        public string NAME;
        public Sprite TUTIMAGE;
        public Vector3 TUTIMAGESIZE;
        public GameObject TUTPrefab;
        public Vector3 TUTPOS;
        public ECUTID CLEARCUTID;
        /// <summary>
        /// When set, TutorialManager initializes TUTPrefab as a dungeon panel and adds the
        /// room-change shortcut.
        /// </summary>
        public bool DungeonPanel;
    }
}
