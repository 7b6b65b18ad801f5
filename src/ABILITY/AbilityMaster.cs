/*
 * Builds the ability master data from imported spreadsheet rows. ImportAbility turns each row with
 * a non-empty EVALUTYPE into an Ability. Each Ability gets a type, a cost and layered icons. Buff
 * types also get an activation condition and one buff entry with a turn count. The result goes
 * into AbilityObject.ABILITIES. After every row is read, AddAbilityTable runs once per listed
 * character: it flags library-hidden and event abilities and rebuilds that character's ability-ID
 * list from two characters of each ID's name. DescCsv and DescCsvMP export this asset's own
 * ABILITIES as CSV through textSave, so they show an import only when AbilityObject references
 * this asset.
 */
using ABILITYTABLE;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ABILITY
{

/// <summary>
/// Lets the asset be created from the Unity Create menu under Masters/Ability, with "Ability" as
/// the default file name.
/// </summary>
[CreateAssetMenu(fileName = "Ability", menuName = "Masters/Ability", order = 0)]

public class AbilityMaster : ScriptableObject
{
    /// <summary>
    /// Target of ImportAbility and AddAbilityTable, which write into this object's ABILITIES list.
    /// DescCsv and DescCsvMP read the ABILITIES of the asset they are called on, so both lists are
    /// the same only when this field points back at this asset.
    /// </summary>
    public AbilityMaster AbilityObject;
    /// <summary>
    /// ImportAbility empties this object's ABILITYTABLES list at the start of each import.
    /// </summary>
    public AbilityTableMaster AbilityTableObject;
    /// <summary>
    /// AddAbilityTable clears and refills the eABILITIEs list of each listed character found in
    /// Charas.
    /// </summary>
    public CHAR.CharaMaster CharaMasterObject;
    /// <summary>
    /// Spreadsheet data whose sheets and rows ImportAbility walks in order; each row supplies the
    /// key, type, level, value and the enum names parsed below.
    /// </summary>
    public Entity_ABILITY_NAME Source;
    /// <summary>
    /// Used only for icon lookups: enhance and combo abilities take SPRITE_ICONA from the matching
    /// entry in MAGICs.
    /// </summary>
    public MAGIC.MagicMaster MagicObject;
    public CHAR.ECHARAID CHARAID;
    //***↓アビリティアイコン制御用
    [SerializeField]
    public Sprite    _imageCHAIN_BASE;
    [SerializeField]
    public Sprite    _imageENHANCE_BASE;
    [SerializeField]
    public Sprite    _imageBOOST_BASE;
    [SerializeField]
    public Sprite    _imageBUFF_BASE;

    /// <summary>
    /// Centre sprites copied into ICON by family. _imageMain_EVENT is the exception:
    /// AddAbilityTable puts it into ICON_BASE for event abilities, replacing the frame set during
    /// import.
    /// </summary>
    [SerializeField]
    public Sprite _imageMain_CHAIN;
    [SerializeField]
    public Sprite _imageMain_BUFF;
    [SerializeField]
    public Sprite _imageMain_BOOST;
    [SerializeField]
    public Sprite _imageMain_ENHANCE;
    [SerializeField]
    public Sprite _imageMain_EVENT;

    /// <summary>
    /// ICON_MAIN sprites for the five stat boost types. _imageBOOST_ATTACK is also reused as
    /// ICON_SUB_B for the BD_LAVZERO buff.
    /// </summary>
    [SerializeField]
    public Sprite _imageBOOST_HP;
    [SerializeField]
    public Sprite _imageBOOST_MP;
    [SerializeField]
    public Sprite _imageBOOST_ATTACK;
    [SerializeField]
    public Sprite _imageBOOST_DEFENSE;
    [SerializeField]
    public Sprite _imageBOOST_HEAL;

    //sub_a
    [SerializeField]
    public Sprite _imageTIMING_CRISIS;
    [SerializeField]
    public Sprite _imageTIMING_FAST;
    [SerializeField]
    public Sprite _imageTIMING_BREAK;
    [SerializeField]
    public Sprite _imageTIMING_BLOCK;
    [SerializeField]
    public Sprite _imageTIMING_CHAIN;
    [SerializeField]
    public Sprite _imageTIMING_SAVE;
    [SerializeField]
    public Sprite _imageTIMING_DODGE;
    [SerializeField]
    public Sprite _imageTIMING_CRITICAL;
    [SerializeField]
    public Sprite _imageTIMING_POISON;
    //sub_b
    [SerializeField]
    public Sprite _image_MP_BUFF;
    /// <summary>
    /// These and the neighbouring buff sprites fill ICON_SUB_B according to the buff ID.
    /// _image_SECONDORIGIN instead becomes ICON_MAIN for AB_MP_BOOST_01. The timing sprites above
    /// fill ICON_SUB_A according to the activation condition.
    /// </summary>
    [SerializeField]
    public Sprite _image_ATACK_BUFF;
    [SerializeField]
    public Sprite _image_DEFFENCE_BUFF;
    [SerializeField]
    public Sprite _image_CRTICAL_BUFF;
    [SerializeField]
    public Sprite _image_DODGE_BUFF;
    [SerializeField]
    public Sprite _image_BLOCK_BUFF;
    [SerializeField]
    public Sprite _image_HATE_BUFF;
    [SerializeField]
    public Sprite _image_TURN_BUFF;
    [SerializeField]
    public Sprite _image_TURN_DEBUFF;
    [SerializeField]
    public Sprite _image_SECONDORIGIN;
    [SerializeField]
    public Sprite _image_RELOAD_BUFF;
    [SerializeField]
    public Sprite _image_RELOADZERO_BUFF;
    [SerializeField]
    public Sprite _image_CHAINFX_BUFF;
    [SerializeField]
    public Sprite _image_CRITFX_BUFF;
    [SerializeField]
    public Sprite _image_DAMAGE_DEBUFF;

    //**↑

    public List<Ability> ABILITIES = new List<Ability>();

    /// <summary>
    /// Rebuilds the whole ability list from Source. It needs AbilityObject, AbilityTableObject,
    /// Source, MagicObject, CharaMasterObject and UtilityManager.Ins all available. Each Enum.Parse
    /// throws ArgumentException when its text is not a member name. That stops the import partway,
    /// leaving AbilityObject.ABILITIES with only the rows read so far and leaving the character
    /// lists as they were.
    /// </summary>
    public void ImportAbility()
    {
        // Clearing first makes each run replace the previous import rather than append to it.
        AbilityObject.ABILITIES.Clear();
        AbilityTableObject.ABILITYTABLES.Clear();
        AbilityTableObject.ABILITYTABLES = new List<AbilityTable>();

        // Rows are added in sheet order and then row order. A key that appears twice produces two
        // Ability entries with the same ID, because nothing checks for duplicates.
        foreach (var sheet in Source.sheets)
        {
            foreach (var row in sheet.list)
            {
                Ability ability;
                // Rows with an empty type are skipped before their key is parsed, so such rows may
                // hold any key text.
                if (row.EVALUTYPE == "")
                {
                    continue;
                }

                ability            = new Ability();
                // Logging the key before parsing means the last logged key names the row when
                // Enum.Parse throws on it.
                Debug.Log(row.Key);
                ability.ID         = (EABILITID) Enum.Parse(typeof(EABILITID), row.Key);
                // Maps the type text to EABILITYTYPE. Text that matches no case leaves eVALUTYPE
                // at whatever value a new Ability holds, and the icon switch below then treats the
                // row by that value.
                switch (row.EVALUTYPE)
                {
                    case "HP":
                        ability.eVALUTYPE = EABILITYTYPE.HP;
                        break;
                    case "MP":
                        ability.eVALUTYPE = EABILITYTYPE.MP;
                        break;
                    case "ATTACK":
                        ability.eVALUTYPE = EABILITYTYPE.ATTACK;
                        break;
                    case "DEFENSE":
                        ability.eVALUTYPE = EABILITYTYPE.DEFENSE;
                        break;
                    case "HEAL":
                        ability.eVALUTYPE = EABILITYTYPE.HEAL;
                        break;
                    case "BUFF":
                        ability.eVALUTYPE = EABILITYTYPE.BUFF;
                        break;
                    case "COMBO_PLUS":
                        ability.eVALUTYPE = EABILITYTYPE.COMBO_PLUS;
                        break;
                    case "COMBO_MULTI":
                        ability.eVALUTYPE = EABILITYTYPE.COMBO_MULTI;
                        break;
                    case "MAGIC_ENHANCE":
                        ability.eVALUTYPE = EABILITYTYPE.MAGIC_ENHANCE;
                        break;
                    case "BUFF_TURN":
                        ability.eVALUTYPE = EABILITYTYPE.BUFF_TURN;
                        break;
                    case "DEBUFF_TURN":
                        ability.eVALUTYPE = EABILITYTYPE.DEBUFF_TURN;
                        break;
                    case "ATTACK_NO_ELEMENT":
                        ability.eVALUTYPE = EABILITYTYPE.ATTACK_NO_ELEMENT;
                        break;
                    case "ENEMY_DEBUFF_ALL":
                        ability.eVALUTYPE = EABILITYTYPE.ENEMY_DEBUFF_ALL;
                        break;
                    case "BURST":
                        ability.eVALUTYPE = EABILITYTYPE.BURST;
                        break;
                }

                //アイコンの設定
                switch (ability.eVALUTYPE)
                {
                    // The five stat boost types share the boost frame and centre icon. The inner
                    // switch then picks each type's cost and ICON_MAIN.
                    case EABILITYTYPE.HP:
                    case EABILITYTYPE.MP:
                    case EABILITYTYPE.ATTACK:
                    case EABILITYTYPE.DEFENSE:
                    case EABILITYTYPE.HEAL:
                        ability.ICON_BASE = _imageBOOST_BASE;
                        ability.ICON = _imageMain_BOOST;
                        switch (ability.eVALUTYPE)
                        {
                            case EABILITYTYPE.HP:
                                // Only HP takes its cost from the row: a row with VALUE 50 costs
                                // 50. MP always costs 120 and the other three stats cost 80,
                                // whatever the row says.
                                ability.COST = row.VALUE;
                                ability.ICON_MAIN = _imageBOOST_HP;
                                break;
                            case EABILITYTYPE.MP:
                                ability.COST = 120;
                                ability.ICON_MAIN = _imageBOOST_MP;
                                // This one ID keeps the MP cost but swaps ICON_MAIN to the
                                // second-origin sprite.
                                if (ability.ID == EABILITID.AB_MP_BOOST_01)
                                {
                                    ability.ICON_MAIN = _image_SECONDORIGIN;
                                }
                                break;
                            case EABILITYTYPE.ATTACK:
                                ability.COST = 80;
                                ability.ICON_MAIN = _imageBOOST_ATTACK;
                                break;
                            case EABILITYTYPE.HEAL:
                                ability.COST = 80;
                                ability.ICON_MAIN = _imageBOOST_HEAL;
                                break;
                            case EABILITYTYPE.DEFENSE:
                                ability.COST = 80;
                                ability.ICON_MAIN = _imageBOOST_DEFENSE;
                                break;
                        }
                        break;
                    // Turn debuff and turn buff both use the boost frame and centre icon, cost 60,
                    // and differ only in ICON_MAIN.
                    case EABILITYTYPE.DEBUFF_TURN:
                        ability.ICON_BASE = _imageBOOST_BASE;
                        ability.ICON = _imageMain_BOOST;

                        ability.ICON_MAIN = _image_TURN_DEBUFF;
                        ability.COST = 60;
                        break;
                    case EABILITYTYPE.BUFF_TURN:
                        ability.ICON_BASE = _imageBOOST_BASE;
                        ability.ICON = _imageMain_BOOST;
                        ability.ICON_MAIN = _image_TURN_BUFF;
                        ability.COST = 60;
                        break;

                    // Handles BUFF, ENEMY_DEBUFF_ALL, MAGIC_ENHANCE, ATTACK_NO_ELEMENT and the two
                    // combo types. BURST also lands here but matches no inner case, so the import
                    // gives it no cost or icons. AddAbilityTable later marks it as an event
                    // ability.
                    default:

                        switch (ability.eVALUTYPE)
                        {
                            case EABILITYTYPE.BUFF:
                            case EABILITYTYPE.ENEMY_DEBUFF_ALL:
                                // The activation condition comes from the row's enum name. A BUFF
                                // or ENEMY_DEBUFF_ALL row with an unknown condition name throws
                                // here.
                                ability.ABILITY_BUFF_DATAS = new AbilityBuffData();
                                ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION = (EABILITY_ACTIVATION_CONDITION)Enum.Parse(typeof(EABILITY_ACTIVATION_CONDITION), row.EABILITY_ACTIVATION_CONDITION);
                                ability.ICON                                            = _imageMain_BUFF;



                                // Sets cost and the timing icon by condition. CRISIS, WAVE_START,
                                // BLOCK, BLOCK_BREAK and MAGIC_CHAIN cost 30. MP_SAVE, CRITICAL,
                                // DODGE and POISON cost 40. Any other condition leaves COST and
                                // ICON_SUB_A unset.
                                switch (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION)
                                {
                                    case EABILITY_ACTIVATION_CONDITION.CRISIS:
                                        ability.COST    = 30;
                                        ability.ICON_SUB_A = _imageTIMING_CRISIS;
                                        break;
                                    case EABILITY_ACTIVATION_CONDITION.WAVE_START:
                                        ability.COST    = 30;
                                        ability.ICON_SUB_A = _imageTIMING_FAST;
                                        break;
                                    case EABILITY_ACTIVATION_CONDITION.BLOCK:
                                        ability.COST    = 30;
                                        ability.ICON_SUB_A = _imageTIMING_BLOCK;
                                        break;
                                    case EABILITY_ACTIVATION_CONDITION.BLOCK_BREAK:
                                        ability.COST    = 30;
                                        ability.ICON_SUB_A = _imageTIMING_BREAK;
                                        break;
                                    case EABILITY_ACTIVATION_CONDITION.MAGIC_CHAIN:
                                        ability.COST    = 30;
                                        ability.ICON_SUB_A = _imageTIMING_CHAIN;
                                        break;
                                    case EABILITY_ACTIVATION_CONDITION.MP_SAVE:
                                        ability.COST    = 40;
                                        ability.ICON_SUB_A = _imageTIMING_SAVE;
                                        break;
                                    case EABILITY_ACTIVATION_CONDITION.CRITICAL:
                                        ability.COST = 40;
                                        ability.ICON_SUB_A = _imageTIMING_CRITICAL;
                                        break;
                                    case EABILITY_ACTIVATION_CONDITION.DODGE:
                                        ability.COST = 40;
                                        ability.ICON_SUB_A = _imageTIMING_DODGE;
                                        break;
                                    case EABILITY_ACTIVATION_CONDITION.POISON:
                                        ability.COST = 40;
                                        ability.ICON_SUB_A = _imageTIMING_POISON;
                                        break;
                                }




                                    // The buff list is created fresh with room for one entry,
                                    // which is added at the end of this case. So every imported
                                    // buff ability holds exactly one entry.
                                    ability.ABILITY_BUFF_DATAS.eBUFFDEBUFFIDs = new List<BU.BuffDebuffIndividualData>();
                                    var EBUFFDEBUFFIDs = new BU.BuffDebuffIndividualData();
                                    EBUFFDEBUFFIDs.EBUFFDEBUFFID = (BU.EBUFFDEBUFFID) Enum.Parse(typeof(BU.EBUFFDEBUFFID), row.EBUFFDEBUFFIDs);
                                    //最終ターン
                                    if (EBUFFDEBUFFIDs.EBUFFDEBUFFID == BU.EBUFFDEBUFFID.BD_TURN)
                                    {
                                        // LAST is set only when the buff ID is BD_TURN; no other
                                        // buff ID changes it.
                                        ability.LAST = true;
                                    }

                                if (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION == EABILITY_ACTIVATION_CONDITION.CRISIS)
                                    {
                                        // Only CRISIS gets a condition value, here 25; other
                                        // conditions leave CONDITION_VALLUE at its initial value.
                                        ability.ABILITY_BUFF_DATAS.CONDITION_VALLUE = 25;
                                    }

                                // Chooses ICON_SUB_B and the buff's TURN from the buff ID,
                                // sometimes together with the condition. A case that assigns no
                                // TURN leaves the entry's initial value. A buff ID with no case
                                // still gets the buff frame and is stored, but has no ICON_SUB_B.
                                switch (EBUFFDEBUFFIDs.EBUFFDEBUFFID)
                                    {
                                        //*****↓BUFFはここから
                                        case BU.EBUFFDEBUFFID.BD_ATTACK_M:
                                            ability.ICON_SUB_B = _image_ATACK_BUFF;
                                            //毒化
                                            if (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION == EABILITY_ACTIVATION_CONDITION.POISON)
                                            {
                                                // For BD_ATTACK_M only the POISON condition sets
                                                // TURN, to 1; every other condition keeps the
                                                // initial value.
                                                EBUFFDEBUFFIDs.TURN = 1;
                                            }

                                            break;
                                        case BU.EBUFFDEBUFFID.BD_ATACK_S:
                                            ability.ICON_SUB_B = _image_ATACK_BUFF;
                                        // Turn table for the single-stat _S buffs: CRISIS and
                                        // MP_SAVE give 1 turn; WAVE_START, BLOCK, BLOCK_BREAK,
                                        // MAGIC_CHAIN, CRITICAL and DODGE give 3. For example,
                                        // BD_ATACK_S with WAVE_START stores TURN 3, and with
                                        // CRISIS stores TURN 1. POISON is not listed and keeps the
                                        // initial value.
                                        switch (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION)
                                        {
                                            case EABILITY_ACTIVATION_CONDITION.CRISIS:
                                                EBUFFDEBUFFIDs.TURN =1;
                                                break;
                                            case EABILITY_ACTIVATION_CONDITION.WAVE_START:
                                                EBUFFDEBUFFIDs.TURN = 3;
                                                break;
                                            case EABILITY_ACTIVATION_CONDITION.BLOCK:
                                                EBUFFDEBUFFIDs.TURN = 3;
                                                break;
                                            case EABILITY_ACTIVATION_CONDITION.BLOCK_BREAK:
                                                EBUFFDEBUFFIDs.TURN = 3;
                                                break;
                                            case EABILITY_ACTIVATION_CONDITION.MAGIC_CHAIN:
                                                EBUFFDEBUFFIDs.TURN = 3;
                                                break;
                                            case EABILITY_ACTIVATION_CONDITION.MP_SAVE:
                                                EBUFFDEBUFFIDs.TURN = 1;
                                                break;
                                            case EABILITY_ACTIVATION_CONDITION.CRITICAL:
                                                EBUFFDEBUFFIDs.TURN = 3;
                                                break;
                                            case EABILITY_ACTIVATION_CONDITION.DODGE:
                                                EBUFFDEBUFFIDs.TURN = 3;
                                                break;
                                        }
                                    break;
                                        // Defence, critical, dodge and block buffs repeat the
                                        // attack table above case for case. Each copy is separate,
                                        // so changing one table leaves the other four as they are.
                                        case BU.EBUFFDEBUFFID.BD_DEFFENCE_S:
                                            ability.ICON_SUB_B = _image_DEFFENCE_BUFF;
                                            switch (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION)
                                            {
                                                case EABILITY_ACTIVATION_CONDITION.CRISIS:
                                                    EBUFFDEBUFFIDs.TURN = 1;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.WAVE_START:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.BLOCK:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.BLOCK_BREAK:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.MAGIC_CHAIN:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.MP_SAVE:
                                                    EBUFFDEBUFFIDs.TURN = 1;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.CRITICAL:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.DODGE:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                            }
                                            break;
                                        case BU.EBUFFDEBUFFID.BD_CRITICAL_S:
                                            ability.ICON_SUB_B = _image_CRTICAL_BUFF;
                                            switch (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION)
                                            {
                                                case EABILITY_ACTIVATION_CONDITION.CRISIS:
                                                    EBUFFDEBUFFIDs.TURN = 1;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.WAVE_START:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.BLOCK:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.BLOCK_BREAK:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.MAGIC_CHAIN:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.MP_SAVE:
                                                    EBUFFDEBUFFIDs.TURN = 1;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.CRITICAL:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.DODGE:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                            }
                                            break;
                                        case BU.EBUFFDEBUFFID.BD_DODGE_S:
                                            ability.ICON_SUB_B = _image_DODGE_BUFF;
                                            switch (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION)
                                            {
                                                case EABILITY_ACTIVATION_CONDITION.CRISIS:
                                                    EBUFFDEBUFFIDs.TURN = 1;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.WAVE_START:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.BLOCK:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.BLOCK_BREAK:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.MAGIC_CHAIN:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.MP_SAVE:
                                                    EBUFFDEBUFFIDs.TURN = 1;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.CRITICAL:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.DODGE:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                            }
                                            break;
                                        case BU.EBUFFDEBUFFID.BD_BLOCK_S:
                                            ability.ICON_SUB_B = _image_BLOCK_BUFF;
                                            switch (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION)
                                            {
                                                case EABILITY_ACTIVATION_CONDITION.CRISIS:
                                                    EBUFFDEBUFFIDs.TURN = 1;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.WAVE_START:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.BLOCK:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.BLOCK_BREAK:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.MAGIC_CHAIN:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.MP_SAVE:
                                                    EBUFFDEBUFFIDs.TURN = 1;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.CRITICAL:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                                case EABILITY_ACTIVATION_CONDITION.DODGE:
                                                    EBUFFDEBUFFIDs.TURN = 3;
                                                    break;
                                            }
                                            break;
                                        case BU.EBUFFDEBUFFID.BD_PROVOK_S:
                                            // The provoke buff sets only its sub icon; its TURN
                                            // keeps the initial value.
                                            ability.ICON_SUB_B = _image_HATE_BUFF;
                                            break;
                                        case BU.EBUFFDEBUFFID.BD_MP_HEAL:
                                        case BU.EBUFFDEBUFFID.BD_MP_HEAL_TURND:
                                            // BD_MP_HEAL is rewritten to BD_MP_HEAL_TURND before
                                            // the entry is stored, so imported data never holds
                                            // the plain ID. Both switch branches give 1 turn, so
                                            // every condition stores TURN 1.
                                            EBUFFDEBUFFIDs.EBUFFDEBUFFID = BU.EBUFFDEBUFFID.BD_MP_HEAL_TURND;

                                        switch (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION)
                                        {
                                            case EABILITY_ACTIVATION_CONDITION.CRISIS:
                                                EBUFFDEBUFFIDs.TURN = 1;
                                                break;
                                            default:
                                                EBUFFDEBUFFIDs.TURN = 1;
                                                break;
                                        }

                                        ability.ICON_SUB_B = _image_MP_BUFF;
                                            break;

                                        case BU.EBUFFDEBUFFID.BD_MONSTER_MASTER:
                                            // These buff IDs use fixed turn counts that do not
                                            // depend on the condition: 2 for the monster buff, 3
                                            // for the three chain buffs, 1 for the card buff.
                                            ability.ICON_SUB_B = _image_DAMAGE_DEBUFF;
                                            EBUFFDEBUFFIDs.TURN = 2;
                                            break;

                                        case BU.EBUFFDEBUFFID.BD_CHAIN_MASTER:
                                        case BU.EBUFFDEBUFFID.BD_CHAIN_UP_SKILL_01:
                                        case BU.EBUFFDEBUFFID.BD_CHAIN_UP_SKILL_02:
                                            ability.ICON_SUB_B = _image_CHAINFX_BUFF;
                                            EBUFFDEBUFFIDs.TURN = 3;
                                            break;

                                        case BU.EBUFFDEBUFFID.BD_CARD_MASTER:
                                            ability.ICON_SUB_B = _image_RELOADZERO_BUFF;
                                            EBUFFDEBUFFIDs.TURN = 1;
                                            break;

                                        //**************************ゲート
                                        case BU.EBUFFDEBUFFID.BD_GATE_01:
                                            // The gate buffs reuse sprites from other groups as
                                            // their sub icon. Gate 3 takes the critical timing
                                            // sprite rather than a buff sprite. Turns are 1, 2, 1
                                            // and 1 for gates 1 to 4.
                                            ability.ICON_SUB_B = _image_DODGE_BUFF;
                                            EBUFFDEBUFFIDs.TURN = 1;
                                            break;
                                        case BU.EBUFFDEBUFFID.BD_GATE_02:
                                            ability.ICON_SUB_B = _image_BLOCK_BUFF;
                                            EBUFFDEBUFFIDs.TURN = 2;
                                            break;
                                        case BU.EBUFFDEBUFFID.BD_GATE_03:
                                            ability.ICON_SUB_B = _imageTIMING_CRITICAL;
                                            EBUFFDEBUFFIDs.TURN = 1;
                                            break;
                                        case BU.EBUFFDEBUFFID.BD_GATE_04:
                                            ability.ICON_SUB_B = _image_MP_BUFF;
                                            EBUFFDEBUFFIDs.TURN = 1;
                                            break;
                                        //ラブマスター
                                        case BU.EBUFFDEBUFFID.BD_LAVZERO:
                                            // BD_LAVZERO borrows the attack boost sprite and lasts
                                            // 1 turn; BD_BOSSRUSH lasts 5.
                                            ability.ICON_SUB_B = _imageBOOST_ATTACK;
                                        EBUFFDEBUFFIDs.TURN = 1;
                                            break;
                                        case BU.EBUFFDEBUFFID.BD_BOSSRUSH:
                                            ability.ICON_SUB_B = _image_CRITFX_BUFF;
                                            EBUFFDEBUFFIDs.TURN = 5;
                                            break;
                                    }

                                // Set after the buff switch, so every BUFF and ENEMY_DEBUFF_ALL
                                // ability gets the buff frame, whichever buff ID it holds.
                                ability.ICON_BASE = _imageBUFF_BASE;


                                    ability.ABILITY_BUFF_DATAS.eBUFFDEBUFFIDs.Add(EBUFFDEBUFFIDs);
                                    break;

                            case EABILITYTYPE.MAGIC_ENHANCE:
                                // Cost is level times 20: LV 3 gives 60. The enhanced magic must
                                // exist in MagicObject.MAGICs, because Find returns null when
                                // nothing matches and reading SPRITE_ICONA from null throws.
                                ability.COST = row.LV * 20;
                                ability.ICON = _imageMain_ENHANCE;
                                ability.ENHANCE_MAGICID = (MAGIC.EMAGICID)Enum.Parse(typeof(MAGIC.EMAGICID), row.ENHANCE_MAGICID);
                                ability.ICON_MAIN = MagicObject.MAGICs.Find(m => m.ID == ability.ENHANCE_MAGICID).SPRITE_ICONA;
                                ability.ICON_BASE = _imageENHANCE_BASE;
                                break;
                            case EABILITYTYPE.ATTACK_NO_ELEMENT:
                                ability.COST     = row.LV * 20;
                                ability.ICON     = _imageMain_ENHANCE;
                                // Always shows the MG_N_Strike_1 icon whatever the row says, so
                                // that magic must be present in MAGICs.
                                ability.ICON_MAIN = MagicObject.MAGICs.Find(m => m.ID == MAGIC.EMAGICID.MG_N_Strike_1).SPRITE_ICONA;
                                ability.ICON_BASE = _imageENHANCE_BASE;
                                break;
                            case EABILITYTYPE.COMBO_PLUS:
                            case EABILITYTYPE.COMBO_MULTI:
                                // Same level-times-20 cost, but a zero result becomes 20. LV 0
                                // costs 20 and LV 2 costs 40.
                                ability.COST    = row.LV * 20;
                                if (ability.COST == 0)
                                {
                                    ability.COST = 20;
                                }
                                // The two combo magics are stored in row order. ICON_SUB_A and
                                // ICON_SUB_B follow the same order, and both magics must exist in
                                // MAGICs for their icons to resolve.
                                ability.CONBOs  = new List<MAGIC.EMAGICID>();
                                var MAGICID     = (MAGIC.EMAGICID)Enum.Parse(typeof(MAGIC.EMAGICID), row.COMBO_1_MAGICID);
                                var MAGICID2    = (MAGIC.EMAGICID) Enum.Parse(typeof(MAGIC.EMAGICID), row.COMBO_2_MAGICID);
                                ability.CONBOs.Add(MAGICID);
                                ability.CONBOs.Add(MAGICID2);
                                ability.ICON    = _imageMain_CHAIN;
                                ability.ICON_SUB_A = MagicObject.MAGICs.Find(m => m.ID == MAGICID).SPRITE_ICONA;
                                ability.ICON_SUB_B = MagicObject.MAGICs.Find(m => m.ID == MAGICID2).SPRITE_ICONA;
                                ability.ICON_BASE = _imageCHAIN_BASE;
                                break;
                        }

                        break;
                }

                //******************************************************
                ability.NAME       = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, ability.ID.ToString());
                ability.LV         = row.LV;
                ability.SOURCE_VOLUME = 0;
                ability.SOURCE_EPISODE = 0;
                ability.SOURCE_EPISODE_STRING = "";
                ability.SOURCE_OTHER_FLG = true;
                ability.VALUE      = row.VALUE;
                // Added only after every field is set, so an exception above leaves no half-built
                // ability in the list.
                AbilityObject.ABILITIES.Add(ability);
            }
        }


        // Must run after the row loop, since AddAbilityTable reads the finished list. The hidden
        // and event flags it sets do not depend on the character, so the order of these five calls
        // does not change the result.
        AddAbilityTable(CHAR.ECHARAID.CH_Natsu);
        AddAbilityTable(CHAR.ECHARAID.CH_Lucy);
        AddAbilityTable(CHAR.ECHARAID.CH_Gray);
        AddAbilityTable(CHAR.ECHARAID.CH_Erza);
        AddAbilityTable(CHAR.ECHARAID.CH_Wendy);

    }

    /// <summary>
    /// Rebuilds one character's ability-ID list from scratch. The character must exist in
    /// CharaMasterObject.Charas, otherwise Find returns null and the Clear call throws. Abilities
    /// that are hidden or marked as events are never added to any character.
    /// </summary>
    void AddAbilityTable(CHAR.ECHARAID eCHARAID)
    {
        CharaMasterObject.Charas.Find(c => c.ID == eCHARAID).eABILITIEs.Clear();
        switch (eCHARAID)
        {
            case CHAR.ECHARAID.CH_Natsu:

                break;
            case CHAR.ECHARAID.CH_Lucy:

                break;
            case CHAR.ECHARAID.CH_Gray:

                break;
            case CHAR.ECHARAID.CH_Erza:

                break;
            case CHAR.ECHARAID.CH_Wendy:

                break;
        }

        // Walks the abilities in import order, so each character's IDs end up in that order. An ID
        // appears twice only if the ability list holds it twice.
        foreach (var ability in AbilityObject.ABILITIES)
        {
            //コピーマスター専用なのでライブラリには載せない
            switch (ability.ID)
            {
                case EABILITID.AB_MP_BOOST_02:
                case EABILITID.AB_MP_BOOST_03:
                case EABILITID.AB_MP_BOOST_04:

                case EABILITID.AB_ATK_BOOST_02:
                case EABILITID.AB_ATK_BOOST_03:
                case EABILITID.AB_ATK_BOOST_04:

                case EABILITID.AB_DEF_BOOST_02:
                case EABILITID.AB_DEF_BOOST_03:
                case EABILITID.AB_DEF_BOOST_04:
                case EABILITID.AB_BUFF_TURN_UP_02:
                case EABILITID.AB_DEBUFF_TURN_UP_02:
                case EABILITID.AB_MAGE_DECKBONUS:

                    // The listed IDs are flagged hidden and skipped for every character. DescCsv
                    // also leaves them out.
                    ability.LIBRARY_HIDDEN_FLG = true;
                    break;
                default:
                    if (ability.eVALUTYPE == EABILITYTYPE.MP)
                    {
                        // Any MP-type ability not listed above is hidden the same way.
                        ability.LIBRARY_HIDDEN_FLG = true;
                    }
                    else
                    {
                        //Mはイベント
                        var MAGICID= ability.ID.ToString().Substring(3, 2);
                        // Takes two characters after the first three of the ID name. An ID whose
                        // fourth and fifth characters are "MA", or any BURST ability, gets the
                        // event frame and the event flag instead of joining a character list. The
                        // name must be at least five characters long, or Substring throws.
                        if (MAGICID=="MA" || ability.eVALUTYPE == EABILITYTYPE.BURST)
                        {
                            ability.ICON_BASE=      _imageMain_EVENT;
                            ability.EVENT_SKILL = true;
                        }
                        else
                        {

                        // Each character excludes the four prefixes that belong to the other
                        // characters. Both sides are two characters long, so Contains here is an
                        // exact match. For CH_Natsu, a "G_" ID is skipped, while "N_" or any other
                        // prefix such as "AT" is added. Abilities with a general prefix therefore
                        // go to all five characters.
                        switch (eCHARAID)
                        {
                            case CHAR.ECHARAID.CH_Natsu:
                                if (new[] { "G_", "L_", "W_", "E_" }.Any(s => MAGICID.Contains(s)))
                                {
                                    continue;
                                }
                                break;
                            case CHAR.ECHARAID.CH_Lucy:
                                if (new[] { "N_", "G_", "W_", "E_" }.Any(s => MAGICID.Contains(s)))
                                {
                                    continue;
                                }
                                break;
                            case CHAR.ECHARAID.CH_Gray:
                                if (new[] { "N_", "L_", "W_", "E_" }.Any(s => MAGICID.Contains(s)))
                                {
                                    continue;
                                }
                                break;
                            case CHAR.ECHARAID.CH_Erza:
                                if (new[] { "N_", "L_", "G_", "W_" }.Any(s => MAGICID.Contains(s)))
                                {
                                    continue;
                                }
                                break;
                            case CHAR.ECHARAID.CH_Wendy:
                                if (new[] { "N_", "L_", "G_", "E_" }.Any(s => MAGICID.Contains(s)))
                                {
                                    continue;
                                }
                                break;
                        }
                        // Reached only for abilities that pass the filter. The list was cleared at
                        // the start of this call, so repeated imports do not pile up IDs.
                        CharaMasterObject.Charas.Find(c => c.ID == eCHARAID).eABILITIEs.Add(ability.ID);
                        }

                    }
                    break;
            }

        }


    }


    /// <summary>
    /// Writes the text to a file one directory above the working directory. The name is "ABILITY_",
    /// then filename, then a yyyyMMddHHmmss timestamp, then ".csv". With the default filename "A",
    /// the name starts "ABILITY_A_". The writer opens in append mode, so two calls within the same
    /// second go into one file.
    /// </summary>
    public void textSave(string csv, string filename = "A" )
    {
        //----①ファイルパス+ファイル名を用意
        var stream = new System.IO.StreamWriter("../ABILITY_" + filename + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv", true);
            // WriteLine adds a line break after the text, which already ends with one, so the file
            // ends with an empty line.
            stream.WriteLine(csv);

        stream.Flush();
        stream.Close();
    }

    /// <summary>
    /// Exports a five-column description table of this asset's ABILITIES, leaving out abilities
    /// flagged hidden. It relies on AddAbilityTable having set those flags, and it writes through
    /// textSave with the default filename.
    /// </summary>
    public void DescCsv()
    {
        string csv = "";
        // OrderBy on the enum sorts by its numeric value, not by the spelling of the name.
        var    ss  = ABILITIES.OrderBy(v => v.ID);

        // The header and every row end with a comma before the line break.
        csv +="ID,Key,Japanese(ja),CHARA,DESC,"+Environment.NewLine;
        foreach (var skill in ss)
        {

            if (skill.LIBRARY_HIDDEN_FLG)
            {
                continue;
            }

            csv +=skill.ID.ToString()+",";
            // The Key column is the ID name with "_NAME" appended, so AB_X gives the key
            // AB_X_NAME.
            csv +=skill.ID.ToString()+"_NAME,";

            //日本語
            csv += UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, skill.ID.ToString())+",";

            // Picks the character label from the same two characters AddAbilityTable uses. Any
            // prefix other than the five listed gets the general label.
            switch (skill.ID.ToString().Substring(3, 2))
            {
                case "N_":
                    csv += "ナツ,";
                    break;
                case "L_":
                    csv += "ルーシィ,";
                    break;
                case "G_":
                    csv += "グレイ,";
                    break;
                case "W_":
                    csv += "ウェンディ,";
                    break;
                case "E_":
                    csv += "エルザ,";
                    break;
                default:
                    csv += "汎用,";
                    break;
            }

            // Line breaks in the effect text become a literal backslash-n, so each ability stays
            // on one CSV line.
            csv += UtilityManager.Ins.MakeAbilityEffect(skill).Replace("\n", "\\n");
            csv +=Environment.NewLine;
        }

        textSave(csv);
    }
    //**********
    public void DescCsvMP()
    {
        // Same export without the hidden filter or the character column. It passes null and true
        // to MakeAbilityEffect and writes with the same default filename as DescCsv.
        string csv = "";
        var    ss  = ABILITIES.OrderBy(v => v.ID);

        csv +="ID,Key,Japanese(ja),DESC,"+Environment.NewLine;
        foreach (var skill in ss)
        {
            // Every ability is written, including those DescCsv skips, sorted by the numeric value
            // of the ID.
            csv +=skill.ID.ToString()+",";
            csv +=skill.ID.ToString()+"_NAME,";

            //日本語
            csv += UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, skill.ID.ToString())+",";

            // The effect text has its line breaks escaped the same way as in DescCsv, so each
            // record stays on one line.
            csv += UtilityManager.Ins.MakeAbilityEffect(skill,null,true).Replace("\n", "\\n");
            csv +=Environment.NewLine;
        }

        textSave(csv);
    }

}

}
