/*
 * Tests floor generation and the shop lottery by building DungeonManager and DungeonRoomManager in
 * code and reaching their private fields and methods through reflection. FTDRandom is seeded
 * before each draw, so every case repeats the same rolls. GenerateFloor lets the manager fill a
 * room list the test holds and then checks that list as a graph. Lottery fills one ShopData from a
 * single table. A last test checks that RoomData.Clone gives the copy its own link list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DUNGEON;
using EV;
using QUEST;
using SHOP;
using UnityEngine;
using Xunit;

public class DungeonShopTests
{
    /// <summary>
    /// These flags reach private instance members; Set and the GetMethod calls below depend on
    /// them.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    static void Set(object o, string field, object value) => o.GetType().GetField(field, Any).SetValue(o, value);

    static RoomEventMaster RoomEvents(params EROOMTYPE[] types)
    {
        var master = ScriptableObject.CreateInstance<RoomEventMaster>();
        // Each listed room type gets one RoomEvent with ROOMLIFEMAX 3, so the generator finds an
        // event for START and for both drawn types.
        foreach (var t in types) master.EVENTs.Add(new RoomEvent { ID = t, ROOMLIFEMAX = 3 });
        return master;
    }

    // Builds a random floor the way CreateRandamall does (the type table from LotteryRoomTyoe, then CreateDungeonfloor).
    static List<RoomData> GenerateFloor(int seed, int maxRooms)
    {
        // Seeding first makes each theory case build the same floor on every run.
        FTDRandom.SetSeed(seed);
        var dm = new GameObject("Dungeon").AddComponent<DungeonManager>();
        Set(dm, "_roomEventMaster", RoomEvents(EROOMTYPE.NONE, EROOMTYPE.START, EROOMTYPE.ENEMY, EROOMTYPE.SHOP));
        var rooms = new List<RoomData>();
        // The manager writes its rooms into this list, and the test keeps the reference, so the
        // rooms can still be read after the manager's object is destroyed.
        Set(dm, "_DungeonRoomDatas", rooms);
        // Rooms other than the start are drawn with weights 60 and 40 over ENEMY and SHOP, and
        // MaxRoomCount caps the floor's size.
        dm.CurrentQuestDetails = new QuestDetails
        {
            MaxRoomCount = maxRooms,
            eROOMTYPEs = new List<QuestRoomTypeDetails>
            {
                new QuestRoomTypeDetails { eROOMTYPE = EROOMTYPE.ENEMY, ROOMSPROB = 60 },
                new QuestRoomTypeDetails { eROOMTYPE = EROOMTYPE.SHOP, ROOMSPROB = 40 },
            },
        };
        typeof(DungeonManager).GetMethod("LotteryRoomTyoe", Any).Invoke(dm, new object[] { new List<NgRoomType>() });
        typeof(DungeonManager).GetMethod("CreateDungeonfloor", Any).Invoke(dm, new object[] { dm.CurrentQuestDetails });
        // DestroyImmediate removes the object at once rather than at a frame's end, so the next
        // case does not find this manager.
        Object.DestroyImmediate(dm.gameObject);
        return rooms;
    }

    [Theory]
    [InlineData(1, 8)]
    [InlineData(42, 15)]
    public void RandomFloorIsOneConnectedGraphWithinTheRoomCount(int seed, int maxRooms)
    {
        var rooms = GenerateFloor(seed, maxRooms);
        // The floor holds at least the start and one other room, and never more than MaxRoomCount.
        Assert.InRange(rooms.Count, 2, maxRooms);
        // Ids are room positions, so no two rooms may share one.
        Assert.Equal(rooms.Count, rooms.Select(r => r.Id).Distinct().Count());
        Assert.Equal(EROOMTYPE.START, rooms.Single(r => r.Id == Vector2.zero).eROOMTYPE);
        Assert.All(rooms.Where(r => r.Id != Vector2.zero), r => Assert.Contains(r.eROOMTYPE, new[] { EROOMTYPE.ENEMY, EROOMTYPE.SHOP }));
        // Every link is a (±60, ±30) step to a room of the floor that links back.
        foreach (var room in rooms)
            foreach (var cr in room.connectRooms)
            {
                // For example, a room at (60, 30) that links to the start gets d = (-60, -30),
                // which passes.
                var d = cr.ConnectRoomid - room.Id;
                Assert.True(Mathf.Abs(d.x) == 60 && Mathf.Abs(d.y) == 30);
                var other = rooms.Single(r => r.Id == cr.ConnectRoomid);
                Assert.Contains(other.connectRooms, back => back.ConnectRoomid == room.Id);
            }
        // All rooms are reachable from the start.
        var seen = new HashSet<Vector2> { Vector2.zero };
        // This is a breadth-first walk from the start; seen.Add returns false for an id already
        // met, so no room is queued twice.
        var todo = new Queue<Vector2>(seen);
        while (todo.Count > 0)
        {
            var id = todo.Dequeue();
            foreach (var cr in rooms.Single(r => r.Id == id).connectRooms)
                if (seen.Add(cr.ConnectRoomid)) todo.Enqueue(cr.ConnectRoomid);
        }
        // If every room was reached, the floor is one connected graph.
        Assert.Equal(rooms.Count, seen.Count);
    }

    static ShopData Lottery(ShopTable table)
    {
        // The fixed seed keeps the split of the six slots between kinds the same on every run.
        FTDRandom.SetSeed(3);
        var master = ScriptableObject.CreateInstance<ShopTableMaster>();
        master.SHOPTABLES.Add(table);
        var go = new GameObject("ShopRoom");
        go.SetActive(false); // the room's Awake needs its prefab children
        var room = go.AddComponent<DungeonRoomManager>();
        Set(room, "_shopTableMaster", master);
        var shop = new ShopData();
        // ShopLottery fills the ShopData passed by ref from the tables named in the list.
        room.ShopLottery(new List<ESHOPTABLEID> { table.ID }, ref shop);
        Object.DestroyImmediate(go);
        return shop;
    }

    /// <summary>
    /// Each table holds a single entry, so every slot it wins carries that entry's ID and Num (here
    /// EITEMID 1 and 2); TBLEPROB is the table's weight.
    /// </summary>
    static ItemShopTable Items(float prob) => new ItemShopTable { TBLEPROB = prob, NUM = 3, iTEMPROBs = new List<ITEMPROB> { new ITEMPROB { ID = (ITEM.EITEMID)1, Num = 2, PROB = 10 } } };
    static LacrimaShopTable Lacrimas(float prob) => new LacrimaShopTable { TBLEPROB = prob, NUM = 3, lACRIMAPROBs = new List<LACRIMAPROB> { new LACRIMAPROB { ID = LA.ELACRIMAID.LIFE, Num = 4, PROB = 10 } } };

    [Fact]
    public void ShopLotteryFillsSixSlotsFromTheTable()
    {
        // Both kinds have weight 5, and together they fill the six slots.
        var shop = Lottery(new ShopTable { ID = ESHOPTABLEID.SOLO_01, itemShopTable = Items(5), lacrimaShopTable = Lacrimas(5) });
        var slots = shop.ITEMIDs.Select(s => s.SHOPPOS).Concat(shop.LACRIMAIDs.Select(s => s.SHOPPOS)).OrderBy(p => p);
        // However the draw splits them, the slot positions of both kinds together cover 0 to 5,
        // each exactly once.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, slots);
        Assert.All(shop.ITEMIDs, s => { Assert.Equal((ITEM.EITEMID)1, s.ID); Assert.Equal(2, s.Num); Assert.False(s.SOLDOUT); });
        Assert.All(shop.LACRIMAIDs, s => { Assert.Equal(LA.ELACRIMAID.LIFE, s.ID); Assert.Equal(4, s.Num); });
        // No amulet or magic table is given, so these lists stay empty.
        Assert.Empty(shop.AMULETIDs);
        Assert.Empty(shop.eMAGICIDs);
    }

    [Fact]
    public void ShopLotteryLeavesOutAKindWithoutItsOwnProbability()
    {
        // TBLEPROB -1 means "from another table"; with no other table the lacrima kind never enters the draw.
        var shop = Lottery(new ShopTable { ID = ESHOPTABLEID.SOLO_02, itemShopTable = Items(5), lacrimaShopTable = Lacrimas(-1) });
        // With the lacrima kind left out, items take all six slots.
        Assert.Equal(6, shop.ITEMIDs.Count);
        Assert.Empty(shop.LACRIMAIDs);
    }

    [Fact]
    public void RoomCloneKeepsItsOwnLinks()
    {
        var room = new RoomData { Id = new Vector2(60, 30), eROOMTYPE = EROOMTYPE.SHOP };
        room.connectRooms.Add(new ConnectRoom { eROOMCONNECT = EROOMCONNECT.S, ConnectRoomid = Vector2.zero });
        var copy = room.Clone();
        // Clearing the copy's links and changing its type must leave the original untouched, so
        // the copy may not share the original's connectRooms list.
        copy.connectRooms.Clear();
        copy.eROOMTYPE = EROOMTYPE.ENEMY;
        Assert.Single(room.connectRooms);
        Assert.Equal(EROOMTYPE.SHOP, room.eROOMTYPE);
        Assert.Equal(room.Id, copy.Id);
    }
}
