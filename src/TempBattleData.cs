/*
 * Keeps the live battle's counters, turn order, pending command, cool times and the things enemies
 * stole or carried away, so a battle can be written out and resumed. The two recovery methods undo
 * enemy effects at the end of a battle. RecoverItem returns stolen items to the current save's
 * inventory, and RecoverTakeAway revives the carried-off allies. Both then drop the records they
 * have handled, so calling either one a second time finds nothing left to restore.
 */
using System.Collections.Generic;
using UnityEngine;
using AM;
using CHAR;
using COMDATA;
using MAGIC;

/// <summary>
/// State of the battle being fought, kept in SaveData.tmpBattleData so a battle can be resumed.
/// </summary>
[System.Serializable]
public class TempBattleData
{
    public BattleManager_In battleManager_In;

    public List<EnemyDataGroup> EnemyDatas = new List<EnemyDataGroup>();

    public int TurnEndCharCount;
    public int CTEnemySEQ;
    public int CTPartySEQ;
    public int WaveCount;
    public int WaveAll;
    public int AllCharCount;
    public int CosCount;
    public int EnemyCount;
    public int TurnCount;
    public int TotalEnemyCount;
    public int CurrentTargetSEQ;
    public int PartyCount;
    public int ReloadCount;

    public bool RestartFLG;
    public ECHARATYPE CurrentTarget;

    public MagicChainCounter magicChainCounter = new MagicChainCounter();

    public List<CoSEQ> TOTALSEQs = new List<CoSEQ>();
    public List<OrderList> LiveOrderSEQs = new List<OrderList>();

    // 中断時に選んでいたコマンド
    public ResumeCommand resumeCommand = new ResumeCommand();

    public List<BurstSkillData> BurstSkillDatas = new List<BurstSkillData>();
    // このターンにリロードしたキャラ
    public List<ECHARAID> eRELOADs = new List<ECHARAID>();
    public List<StealClass> StealDatas = new List<StealClass>();
    public List<TakeAwayData> takeAwayDatas = new List<TakeAwayData>();

    /// <summary>
    /// 勝利時、盗まれたアイテムを所持品に戻す
    /// </summary>
    public void RecoverItem()
    {
        // This works on whichever save GameManager.Ins.GetSaveData returns, so that must be the
        // slot this battle belongs to.
        SaveData saveData = GameManager.Ins.GetSaveData();
        foreach (StealClass steal in StealDatas)
        {
            if (steal.eSTEAL_TYPE == ESTEAL_TYPE.ITEM)
            {
                // The stored ItemData object itself goes back into the inventory; no copy is made,
                // unlike SaveData.SetItem.
                saveData.itemDatas.Add(steal.itemData);
            }
        }
        // Removal happens after the loop, because changing a List during foreach throws. Steal
        // records of other types stay in StealDatas.
        StealDatas.RemoveAll(st => st.eSTEAL_TYPE == ESTEAL_TYPE.ITEM);
    }

    /// <summary>
    /// 戦闘終了時、連れ去られた味方を戻して記録を消す
    /// </summary>
    public void RecoverTakeAway()
    {
        // Entries whose TakaAway_BCHARA is null are skipped but still cleared below, so those
        // allies are not revived by this call.
        foreach (TakeAwayData takeAway in takeAwayDatas)
        {
            if (takeAway.TakaAway_BCHARA != null)
            {
                // The carried-off object must have a BattleActionManager; otherwise GetComponent
                // returns null and this line throws.
                takeAway.TakaAway_BCHARA.GetComponent<BattleActionManager>().charaData.DeathFlg = false;
            }
        }
        takeAwayDatas.Clear();
    }
}

/// <summary>
/// 戦闘再開用に、コマンド入力中のキャラと選んだ魔法
/// </summary>
[System.Serializable]
public class ResumeCommand
{
    /// <summary>
    /// Starts at -1, which is not a valid party index.
    /// </summary>
    public int SEQ = -1;
    public List<SelectMagic> selectMagics = new List<SelectMagic>();
}

/// <summary>
/// バーストスキルのクールタイム
/// </summary>
[System.Serializable]
public class BurstSkillData
{
    public ECHARAID cHARAID;
    public int CoolTime;
}

/// <summary>
/// 敵に盗まれたもの
/// </summary>
[System.Serializable]
public class StealClass
{
    public ESTEAL_TYPE eSTEAL_TYPE;
    public ItemData itemData;
    public CharaData EnemyData;
    public MagicSlotData MagicSlotData;
}

/// <summary>
/// 敵に連れ去られた味方
/// </summary>
[System.Serializable]
public class TakeAwayData
{
    public GameObject ENEMY_BCHARA;
    public GameObject TakaAway_BCHARA;
}
