/*
 * Stores the item definitions as a Unity asset and can export them to CSV. DescCsv sorts the items
 * by ID and gets each name and generated description from the UtilityManager singleton. It builds
 * all rows in one string and passes it to textSave, which writes a timestamped file one directory
 * above the working directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using COMDATA;
using MAGIC;


namespace ITEM
{
    [CreateAssetMenu(fileName = "Item", menuName = "Masters/item", order = 0)]
    public class ItemMaster : ScriptableObject
    {
        /// <summary>
        /// The timestamp has one-second resolution, so two saves with the same filename in the same
        /// second append to one file.
        /// </summary>
        public void textSave(string csv,string filename = "A")
        {
            StreamWriter sw = new StreamWriter("../ITEM_"+filename + "_"+ DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv", true);
            sw.WriteLine(csv);
            sw.Flush();
            sw.Close();
        }
        
        public List<Item> Items = new List<Item>();

        public void DescCsv()
        {
            var dataText = "";

            // Sorts by the enum's underlying value, not by list order.
            var item_dist = Items.OrderBy(v => v.ID);
            
            
            dataText += "ID,Key,Japanese(ja),DESC," + Environment.NewLine;
            foreach (Item obj in item_dist)
            {
                dataText += obj.ID.ToString()+",";
                dataText += obj.ID.ToString() + "_NAME,";
                dataText += SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT,obj.ID.ToString())+",";
                
                // Line breaks become a literal backslash-n so each item stays on one CSV row.
                dataText += SingletonMonoBehaviour<UtilityManager>.Ins.MakeItemDesc(obj.ID).Replace("\n","\\n");
                
                // The battle-only note is appended directly to the description column, with no
                // separator.
                if (obj.eITEMTYPE == EITEMTYPE.BATTLE_ONLY)
                {
                    dataText += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                        ESTRINGTABLE.INPUT,
                        ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ITEM_NOTE);
                }
                
                dataText += Environment.NewLine;

                 
            }
          
            textSave(dataText,"A");
        }
    }

    [Serializable]
    public class Item
    {
        public EITEMID ID;

        public string NAME;

        [Header("ライブラリに非表示判定用（デバッグ系は立てること）")]
        public bool LIBRARY_HIDDEN_FLG;

        public string DESCRIPTION;
        
        
        public Sprite ITEMICON;
        public EITEMTYPE eITEMTYPE;
        public ETARGET eTARGET;

        public bool RANGE;
        public int BUYC;
        public int SELC;
        public int GBUYC;
        public int GSELC;
        public int GREAD;
        
        public ItemValue ITEMVALUE;
        
        public ItemMagic ITEMMAGIC;
        
        public AudioClip SE;

        /// <summary>
        /// Hidden in the Inspector, so items keep the default of one.
        /// </summary>
        [HideInInspector]
        public int POSSESSION_LIMIT = 1;

    }
}
