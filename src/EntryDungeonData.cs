/*
 * Serializable records of the last dungeon entry for each quest and character: difficulty,
 * amulets, and the book chosen for each character.
 */
using System.Collections.Generic;
using AMULET;
using CHAR;
using DIFF;
using QUEST;

/// <summary>
/// 前回ダンジョンに入った時の編成（クエスト・キャラごと）
/// </summary>
[System.Serializable]
public class EntryDungeonData
{
    public EQUESTID qUESTID;
    public ECHARAID eCHARAID;
    public EDEFFID eDEFFID;
    /// <summary>
    /// Both lists start empty rather than null, so a new record can be filled at once.
    /// </summary>
    public List<EAMULETID> eAMULETIDs = new List<EAMULETID>();
    public List<BookSelectData> bookSelectDatas = new List<BookSelectData>();
}

/// <summary>
/// 編成で選んだキャラと本（MemoryLacryma の UID）
/// </summary>
[System.Serializable]
public class BookSelectData
{
    public ECHARAID eCHARAID;
    public int BookUID;
}
