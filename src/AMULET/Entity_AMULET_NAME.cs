/*
 * Holds the amulet spreadsheet as serializable data. Each sheet holds a list of Param rows, and
 * each row gives one amulet's IDs, price, effect value, extra magic settings and floor settings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Amulet sheet imported from the spreadsheet: one list of rows per sheet. AmuletMaster builds its
/// amulets from the rows.
/// </summary>
public class Entity_AMULET_NAME : ScriptableObject
{
    /// <summary>
    /// One entry per imported sheet; the rows sit in each sheet's list.
    /// </summary>
    public List<Sheet> sheets = new List<Sheet>();

    /// <summary>
    /// Serializable so that Unity stores the nested lists inside the asset.
    /// </summary>
    [System.Serializable]
    public class Sheet
    {
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param
    {
        public string AMULETID;
        public string AMULETTYPE;
        public string CHARAID;
        public string NAME;
        public int RANK;
        public int BUY;
        public string DEFAULT_ABILITY;
        public string EEFFECT_TIMING;
        /// <summary>
        /// VALUE is a float, unlike the int EX_MAGVALUE_VALUE.
        /// </summary>
        public float VALUE;
        public string ADD_SKILL;
        public string ITEM_ID;
        public string BasicMagic_ID;
        public string ChangeMagic_ID;
        public string EX_MAGIC_HOLDER_1_ID;
        public string EX_MAGIC_HOLDER_2_ID;
        public string EX_MAGVALUE_ID;
        public int EX_MAGVALUE_VALUE;
        public string EX_MAG_ELEMENT;
        public int INSTANT;
        public int L_HIDE;
        public int FLOOR_1;
        public int FLOOR_2;
        public int FLOOR_3;
        public int FLOOR_4;
    }
}
