/*
 * Defines an editor-created asset holding a list of dungeon-select entries. Each entry ties a
 * dungeon floor type to a door object and to the localization keys for that door's label and
 * description text.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using COMDATA;

namespace DS
{
    /// <summary>
    /// メニューより作成
    /// </summary>
    [CreateAssetMenu(menuName = "Masters/DungeonSelectMaster", fileName = "DungeonSelectMaster", order = 0)]
    public class DungeonSelectMaster : ScriptableObject
    {
        public List<DungeonSelectData> DSDs = new List<DungeonSelectData>();
    }

    [System.Serializable]
    public class DungeonSelectData
    {
        public E_DUNGEON_FLOOR_TYPE ID;

        [Header("ドアのオブジェクトID")]
        public CUTOBJ.EOBJID DOOR_OBJ;

        [Header("QAボタンのテキスト名")]
        public ESYSTEM_TEXT_LOCALIZATION_KEY DOOR_TEXT;

        [Header("QAボタンの説明")]
        public ESYSTEM_TEXT_LOCALIZATION_KEY DOOR_DESC;
    }

}
