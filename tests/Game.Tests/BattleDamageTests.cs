/*
 * Builds a minimal battle by hand and checks the damage numbers it produces. Battle puts the
 * singleton managers on one inactive root and registers each through reflection, then makes a
 * target fighter listed in BattleManager.BCHARENEMYs and a caster whose private references and
 * current magic are filled in directly. Each test runs Hit, which parses the string CalcDamage
 * returns, and compares it with the target's currentHp. Every Battle call overwrites the same
 * static singleton instances, so tests share state and must not run in parallel.
 */
using System.Collections.Generic;
using System.Reflection;
using AM;
using BU;
using CHAR;
using COMDATA;
using MAGIC;
using UnityEngine;
using Xunit;

// Damage through BattleActionManager.CalcDamage / CalcDamageCritical / ApplyMagicKind, the way a
// battle calls them: a caster (enemy side, so no deck data is needed) hits the enemy at SEQ 0.
public class BattleDamageTests
{
    /// <summary>
    /// Walks from the object's runtime type, or from the Type itself when one is passed for a
    /// static member, up through base types. It sets the first field or property of that name found
    /// at any access level, and throws MissingMemberException if no level has it.
    /// </summary>
    static void Set(object o, string name, object v)
    {
        for (var t = o is System.Type st ? st : o.GetType(); t != null; t = t.BaseType)
        {
            const BindingFlags f = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var fi = t.GetField(name, f);
            if (fi != null) { fi.SetValue(o is System.Type ? null : o, v); return; }
            var pi = t.GetProperty(name, f);
            if (pi != null) { pi.SetValue(o is System.Type ? null : o, v); return; }
        }
        throw new System.MissingMemberException(name);
    }
    /// <summary>
    /// Searches only the runtime type's instance methods; an exception thrown inside arrives
    /// wrapped in TargetInvocationException.
    /// </summary>
    static object Call(object o, string name, params object[] a) =>
        o.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, a);

    /// <summary>
    /// Writes the new component into the static instance field of SingletonMonoBehaviour&lt;T&gt;,
    /// because the owner's Awake never runs here to register it.
    /// </summary>
    static T Singleton<T>(GameObject go) where T : MonoBehaviour
    {
        var c = go.AddComponent<T>();
        Set(typeof(SingletonMonoBehaviour<T>), "instance", c);
        return c;
    }

    /// <summary>
    /// hp is both the maximum and the current HP. The empty lists and fresh GuardMagic give the
    /// damage code nothing to apply, so a test adds only the buff, weakness or guard it checks.
    /// </summary>
    static CharaData Chara(ECHARATYPE type, int hp, int atk = 0, int def = 0) => new CharaData
    {
        eCHARATYPE = type, Hp = hp, currentHp = hp, Atk = atk, Def = def,
        BuffDEBuffs = new List<COMDATA.BUFFDEBUFF>(), WEAKCRUSHs = new List<WeakCrush>(), WEAKELEMENTs = new List<WeakElement>(),
        GuardMagic = new GuardMagic(),
    };

    // Builds managers (their Awake not run: the object is inactive) and returns the caster.
    static (BattleActionManager caster, CharaData target) Battle(CharaData casterData, CharaData targetData, Magic magic)
    {
        // The root is deactivated before any component is added, because Unity does not call Awake
        // on components of an inactive object.
        var root = new GameObject("GameManager"); root.SetActive(false);
        var gm = Singleton<GameManager>(root);
        gm.magicMaster = ScriptableObject.CreateInstance<MagicMaster>();
        gm.buffDebuffMaster = ScriptableObject.CreateInstance<BuffDebuffMaster>();
        // Matches the BD_ATACK_S buff the buff test puts on the caster.
        gm.buffDebuffMaster.BuffDebuffs.Add(new BuffDebuff { ID = EBUFFDEBUFFID.BD_ATACK_S, vALUTYPE = EVALUTYPE_BUFFDEBUFF.ATK, CATEGORY = EBUFFCATEGORY.BUFF });
        gm.systemVariableMaster = ScriptableObject.CreateInstance<SYS.SystemVariableMaster>();
        gm.systemVariableMaster.SystemPrm = new SYS.SystemPrm();
        gm.mainCameraObject = new GameObject("Main Camera"); // a critical hit flashes its post volume
        gm.mainCameraObject.SetActive(false);
        gm.mainCameraObject.AddComponent<VOLUME.PostVolumeManager>();
        var util = Singleton<UtilityManager>(root);
        Singleton<GIMMICK.BattleGimmickManager>(root);
        Singleton<AudioManager>(root);
        var bm = Singleton<BattleManager>(root);

        // Each fighter gets its own object with the components the action code touches, and one
        // shared particle object fills every effect slot.
        GameObject Fighter(CharaData cd)
        {
            var go = new GameObject("BCHAR");
            go.AddComponent<RectTransform>(); go.AddComponent<SpriteRenderer>(); go.AddComponent<Animator>();
            go.AddComponent<BattleEnemyManager>();
            var bam = go.AddComponent<BattleActionManager>();
            bam.charaData = cd;
            Set(bam, "_magicMaster", gm.magicMaster);
            Set(bam, "_systemVariableMaster", gm.systemVariableMaster);
            Set(bam, "_utilityManager", util);
            Set(bam, "_battleActionManagerVariable", new SYS.BattleActionManagerVariable());
            var fx = new GameObject("fx"); fx.AddComponent<ParticleSystem>();
            foreach (var n in new[] { "_registEffect", "_weakEffect", "_invalidEffect", "_blockFxPrefab", "_blockBreakFxPrefab", "_blockBreakFxPrefabE" }) Set(bam, n, fx);
            return go;
        }
        var targetObj = Fighter(targetData);
        // Only the target is listed, so SEQ 0 in Hit always points at it.
        bm.BCHARENEMYs = new List<GameObject> { targetObj };
        var caster = Fighter(casterData).GetComponent<BattleActionManager>();
        Set(caster, "_currentMagic", magic);
        Set(caster, "_cosHit", 1);
        return (caster, targetData);
    }

    /// <summary>
    /// A single hit whose power is MAGLISTs[0], with no sub kinds and an empty self effect.
    /// </summary>
    static Magic Attack(int power, EELEMENT element = EELEMENT.NONE) => new Magic
    {
        MAIN_MAGICKIND = EMAGICKIND.DMG, MAGLISTs = new List<int> { power }, TOTALHIT = 1, ELEMENT = element,
        MAGICKINDs = new List<MagicSubKindData>(), SUB_KIND_SELF_FX = new FxInfo(),
    };

    /// <summary>
    /// The side picks which list the SEQ indexes. The ref values are outputs that are thrown away.
    /// </summary>
    static int Hit(BattleActionManager caster, ECHARATYPE side = ECHARATYPE.ENEMY)
    {
        string wr = "", debuff = ""; var type = EDAMGETYPE.NOMAL;
        return int.Parse(caster.CalcDamage(side, 0, ref wr, ref debuff, ref type));
    }

    [Fact]
    public void AttackDealsItsPowerPlusAttackMinusDefence()
    {
        var (caster, target) = Battle(Chara(ECHARATYPE.ENEMY, 100, atk: 5), Chara(ECHARATYPE.ENEMY, 500, def: 3), Attack(20));
        // 20 power + 5 attack - 3 defence = 22, and 500 - 22 leaves 478.
        Assert.Equal(22, Hit(caster));
        Assert.Equal(478, target.currentHp);
    }

    [Fact]
    public void AttackBuffRaisesAndResistedElementLowersDamage()
    {
        var casterData = Chara(ECHARATYPE.ENEMY, 100);
        casterData.BuffDEBuffs.Add(new COMDATA.BUFFDEBUFF { ID = EBUFFDEBUFFID.BD_ATACK_S, vALUTYPE = EVALUTYPE_BUFFDEBUFF.ATK, CATEGORY = EBUFFCATEGORY.BUFF, Value = 50 });
        var (caster, _) = Battle(casterData, Chara(ECHARATYPE.ENEMY, 500), Attack(20));
        // The 50 ATK buff raises the 20-power hit to 30.
        Assert.Equal(30, Hit(caster));

        var targetData = Chara(ECHARATYPE.ENEMY, 500);
        targetData.WEAKELEMENTs.Add(new WeakElement { eELEMNT = EELEMENT.DRAGON_FIRE, eWEAK = EWEAK.REGIST });
        (caster, _) = Battle(Chara(ECHARATYPE.ENEMY, 100), targetData, Attack(20, EELEMENT.DRAGON_FIRE));
        // A resisted element cuts the 20-power hit to 16.
        Assert.Equal(16, Hit(caster));
    }

    [Fact]
    public void BlockAbsorbsPartOfTheHit()
    {
        var targetData = Chara(ECHARATYPE.ENEMY, 500);
        targetData.blockPrm.BlockValue = 4;
        var (caster, target) = Battle(Chara(ECHARATYPE.ENEMY, 100), targetData, Attack(20));
        // A block of 4 takes 4 off the 20-power hit and is used up to 0.
        Assert.Equal(16, Hit(caster));
        Assert.Equal(0, target.blockPrm.BlockValue);
    }

    [Fact]
    public void GuardMagicOnThePartyHalvesTheEnemysHit()
    {
        var targetData = Chara(ECHARATYPE.PLAYER, 500);
        targetData.GuardMagic = new GuardMagic { ID = EMAGICID.MG_Item00, GuardCount = 1, eGUARDEFFECTRANGE = EGUARDEFFECTRANGE.MULUTGUARD };
        var (caster, target) = Battle(Chara(ECHARATYPE.ENEMY, 100, atk: 4), targetData, Attack(20));
        // The guard's magic ID must exist in the master for CheckGuardMagic to find it, and Battle
        // leaves that master empty.
        GameManager.Ins.magicMaster.MAGICs.Add(new Magic { ID = EMAGICID.MG_Item00 });
        BattleManager.Ins.BCHARs = BattleManager.Ins.BCHARENEMYs; // the target stands in the party
        Call(caster, "CheckGuardMagic"); // as the action's start does, before the hits
        // 20 power + 4 attack = 24, halved by the guard to 12, and 500 - 12 leaves 488.
        Assert.Equal(12, Hit(caster, ECHARATYPE.PLAYER));
        Assert.Equal(488, target.currentHp);
    }

    [Fact]
    public void CriticalAddsTheMultipliedExtraOnTheLastHit()
    {
        var magic = Attack(20); magic.CRITICAL_PROB = 1f;
        var (caster, _) = Battle(Chara(ECHARATYPE.ENEMY, 100), Chara(ECHARATYPE.ENEMY, 500), magic);
        caster.charaData.actionData = new ActionData();
        var data = new CalcDamageData { charaData = caster.charaData, magicdata = magic };
        // SystemPrm.CriticalDamageMultiplier 1.5: ceil(20 * 1.5) - 20.
        Assert.Equal(10, (int)Call(caster, "CalcDamageCritical", data));
        // The full hit is 20 base + 10 critical extra = 30.
        Assert.Equal(30, Hit(caster));
    }

    [Fact]
    public void HealRestoresItsPowerUpToMaxHp()
    {
        var magic = Attack(30); magic.MAIN_MAGICKIND = EMAGICKIND.HEAL;
        var targetData = Chara(ECHARATYPE.ENEMY, 100); targetData.currentHp = 50;
        var (caster, target) = Battle(Chara(ECHARATYPE.ENEMY, 100, atk: 9), targetData, magic);
        // Heal ignores the caster's 9 attack, so 50 HP + 30 = 80.
        Assert.Equal(30, Hit(caster));
        Assert.Equal(80, target.currentHp);
        // The second heal is capped at the maximum of 100, so it reports only the 20 actually
        // restored.
        Assert.Equal(20, Hit(caster));
        Assert.Equal(100, target.currentHp);
    }
}
