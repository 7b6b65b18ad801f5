using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ability sheet imported from the spreadsheet: one list of rows per sheet. AbilityMaster builds
/// its abilities from the rows.
/// </summary>
public class Entity_ABILITY_NAME : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();

    [System.Serializable]
    public class Sheet
    {
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param
    {
        public string Key;
        public string EVALUTYPE;
        public int LV;
        public int VALUE;
        public string EABILITY_ACTIVATION_CONDITION;
        public string EBUFFDEBUFFIDs;
        public string ENHANCE_MAGICID;
        public string COMBO_1_MAGICID;
        public string COMBO_2_MAGICID;
    }
}
