/*
 * Serves as a disposable fixture whose protected fields are for derived test classes. The
 * constructor builds the objects and registers GameManager and UtilityManager as their singletons'
 * instances. Dispose clears both instances, so a later fixture starts without the old ones. The
 * static helpers reach private members by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The boot-scene part the rules read: the "GameManager" object (inactive, so no screen opens) with
// GameManager, UtilityManager and SaveData, empty masters, and UtilityManager's caches set as its Start sets them.
public class GameSetup : IDisposable
{
    /// <summary>
    /// Static is included so that SetIns can reach the singleton's static instance field.
    /// </summary>
    public const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    protected readonly GameManager gm;
    protected readonly UtilityManager util;
    protected readonly SaveData save;

    public GameSetup()
    {
        var go = new GameObject("GameManager");
        go.SetActive(false);
        save = go.AddComponent<SaveData>();
        util = go.AddComponent<UtilityManager>();
        gm = go.AddComponent<GameManager>();
        gm.charaMaster = ScriptableObject.CreateInstance<CHAR.CharaMaster>();
        gm.deckBonusMaster = ScriptableObject.CreateInstance<DECK.DeckBonusMaster>();
        gm.buffDebuffMaster = ScriptableObject.CreateInstance<BU.BuffDebuffMaster>();
        gm.abilityMaster = ScriptableObject.CreateInstance<ABILITY.AbilityMaster>();
        gm.magicMaster = ScriptableObject.CreateInstance<MAGIC.MagicMaster>();
        gm.questMaster = ScriptableObject.CreateInstance<QUEST.QuestMaster>();
        gm.dungeonRankTableMaster = ScriptableObject.CreateInstance<DUNRANK.DungeonRankTableMaster>();
        gm.systemVariableMaster = ScriptableObject.CreateInstance<SYS.SystemVariableMaster>();
        // The screen variables get empty lists rather than null, so code that loops over them
        // finds nothing to do.
        gm.systemVariableMaster.ScreenDungeon = new SYS.ScreenDungeonVariable { KeyAmuletIDs = new List<AMULET.EAMULETID>() };
        gm.systemVariableMaster.ScreenReward = new SYS.ScreenRewardVariable { rarityLots = new List<QUEST.RarityLot>(), systemLotProbs = new List<SYS.SystemLotProb>() };
        // These private references are set by hand here, since the inactive object never runs its
        // own startup.
        Set(gm, "_saveData", save);
        Set(util, "_systemVariableMaster", gm.systemVariableMaster);
        Set(util, "_magicMaster", gm.magicMaster);
        Set(util, "_buffDebuffMaster", gm.buffDebuffMaster);
        // After this, GameManager.Ins and UtilityManager.Ins return the fixture's objects.
        SetIns(gm);
        SetIns(util);
    }

    public virtual void Dispose()
    {
        SetIns<GameManager>(null);
        SetIns<UtilityManager>(null);
    }

    /// <summary>
    /// This writes the static "instance" field of SingletonMonoBehaviour&lt;T&gt;; passing null
    /// clears it.
    /// </summary>
    public static void SetIns<T>(T value) where T : MonoBehaviour =>
        typeof(SingletonMonoBehaviour<T>).GetField("instance", Any).SetValue(null, value);

    public static void Set(object o, string field, object value) => o.GetType().GetField(field, Any).SetValue(o, value);

    /// <summary>
    /// GetMethod looks the method up by name alone, so an overloaded name throws
    /// AmbiguousMatchException.
    /// </summary>
    public static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, Any).Invoke(o, args);

    // A party member of the given character, with the given number of cards.
    public static CHAR.CharaData Member(CHAR.ECHARAID id, int cards = 0)
    {
        // The member is marked as a player and given an empty buff list.
        var cd = new CHAR.CharaData { eCHARATYPE = COMDATA.ECHARATYPE.PLAYER, BuffDEBuffs = new List<COMDATA.BUFFDEBUFF>() };
        cd.PlayerData.eCHARAID = id;
        // Each card is an empty MagicSlotData added to the current deck.
        for (int i = 0; i < cards; i++) cd.PlayerData.currentLacryma.MagicList.Add(new MAGIC.MagicSlotData());
        return cd;
    }
}
