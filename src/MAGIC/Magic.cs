/*
 * Holds the serializable definition of a magic card and the data classes it nests, from power
 * calculation and sub-effects to visual, audio and enemy-animation settings. A Magic is copied for
 * use through Clone or CloneMagic. CloneMagic takes a shallow copy and then applies an ExMagic
 * singular modifier to it, which can change the power-calculation kind, MP cost, critical chance
 * and rarity. Private IsEnable_ helpers on Magic, MagicSubKindData and SPCommandCondition each
 * test one enum field and report whether a related field fits the chosen kind. MagicSlotData and
 * MagicData carry per-instance card data such as UID, command ID and the attached ExMagic.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UniRx;
namespace MAGIC
{
    /// <summary>
    /// Search-filterable card definition. Most fields are plain values, and the methods cover name
    /// search, copying, singular modifiers and assist probability lookup.
    /// </summary>
    [System.Serializable]
    public class Magic : ISearchFilterable
    {
        public EMAGICID ID;
        public string NAME;
        public int SEQ;
        public ELEVEL LEVEL;
        public CHAR.ECHARAID eCHARAID;

        [Header("ライブラリに非表示判定用（デバッグ系は立てること）")]
        public bool LIBRARY_HIDDEN_FLG;
        public EMAGICTYPE TYPE;
        [Header("メイン効果の種別")]
        public MAGIC.EMAGICKIND MAIN_MAGICKIND;

        [Header("敵の行動かつTOTALHITが2回以上で複数回行動するときに設定する")]
        public List<EnemyActionOption> ENEMYA_CTION_OPTIONs;

        [Header("威力に適応する特殊計算種別")]
        public EMAGIC_POWER_CALC_KIND EMAGIC_POWER_CALC_KIND = EMAGIC_POWER_CALC_KIND.NONE;

        [Header("魔法威力")]
        public List<int> MAGLISTs;

        [Header("POWER_CALC_KINDによる威力計算の補助値の補正値")]
        public List<COMDATA.EELEMENT> POWER_CALC_ELEMENTs;

        [Header("POWER_CALC_KINDによる威力計算の補助値の補正値")]
        public int POWER_CALC_VALUE ;

        [Header("POWER_BY_CARD_COUNT_DECKによる威力計算の補助値の補正値")]
        public EMAGICID POWER_CALC_CARD;


        [Header("スペシャル魔法カードの効果（コマンドプレハブ上で発動する効果のみ）")]
        public SpecialMagic specialMagic;
        [Header("最終段に適応する特殊効果")]
        public List<MagicSubKindData> MAGICKINDs;

        /// <summary>
        /// Lowered by the MP singular in UpdateSingular, but only when it is at least 2, so a cost
        /// of 0 or 1 stays unchanged.
        /// </summary>
        public int MPCOST;
        public int TOTALHIT = 1;
        public bool RANGE;
        [Header("割合フラグ/チェックなしなら固定値Tで威力計算")]
        public bool PER_FLG;
        [Header("魔法効果の依存ステータス(未使用)")]
        public List<STATUSCOMMIT> STATUSCOMMITs;
        public COMDATA.ECRUSH CRUSH;

        public COMDATA.EELEMENT ELEMENT;
        
        [Header("クリティカル発生確率(範囲は0,1の範囲　1で100％)")]
        [Range(0,1)]
        public float CRITICAL_PROB;
        
        [Header("BLOCK貫通フラグ(防御値の影響を受けない)")]
        public bool BLOCK_PENETRATION_FLG;

        [Header("ガード魔法と回避魔法の影響を受けないフラグ)")]
        public bool IGNORE_GUARD_DODGE;
        /// <summary>
        /// Incremented one enum step on the clone for every singular other than NONE, including
        /// those whose case makes no other change.
        /// </summary>
        public ERARITY RARITY;
        public string DESCRIPTION;
        

        [Header("使い切りカード")]
        public bool INSTANT;

        [Header("自動捨て札")]
        public bool AUTO_DROP;

        [Header("強化不可")]
        public bool NOT_ENHANCE;

        [Header("ターン開始時にCMDFX再生")]
        public bool CARD_FX_FLG_TURN_START;
        [Header("カード選択に変化があった場合にCMDFX再生")]
        public bool CARD_FX_FLG_SELECTED;
        [Header("スペシャルカードの効果を受けない")]
        public bool NOT_AFFECTED_BY_SP_EFFECT;
        public ECRACKTYPE CRACKTYPE;



        [Header("ガード魔法設定")]
        public GUARDPARM GUARDPARM;
        [Header("追撃設定")]
        public EEXACTION EXACTION;

        public bool ASSISTFLG;
        /// <summary>
        /// GetProb converts a tier of this kind to a probability, but it takes the tier as an
        /// argument rather than reading this field.
        /// </summary>
        public EASSISTPROB ASSISTPROB;


        public float FXSIZE = 1;
        public float ENEMYMAG = 1;
        /// <summary>
        /// Each FXEX is a full Magic with two extra fields, so every entry carries its own copy of
        /// all card settings, including its own FXEXs list.
        /// </summary>
        public List<MAGIC.FXEX> FXEXs = new List<FXEX>();
        public List<MAGIC.FX> SUBFXs = new List<MAGIC.FX>();
        public Sprite SPRITE_ICONA;
        public Sprite SPRITE_ICONB;
        public Sprite SPRITE_ICONC;
        public CUT.ECUTID REWARD_CLEARCUT;
        public EFORCETARGET eFORCETARGET;
        public bool OUT;
        public bool ENEMYMAGICFXFLG;
        public float ENEMYEFFECTWAIT = 0.6f;

        public EDAMGETYPE EDAMGETYPE;
        public bool EJUMPFLG;
        public float EJUMPY;
        public float EJUMPDURATION;
        public bool EROTEFLG;
        public float EROTEZ;
        public float EROTEDURATION;
        public bool ESHAKEFLG;
        public float ESHAKESTRENTGH;
        public int ESHAKEVIBRATION;
        public float ESHAKEDURATION;
        public float MSGWITEDURATION = 0.1f;

        public int BREAK;

        public float MAG = 1;
        public EFXPOS EFXPOS;

        public AudioClip SE;
        public AUDIO.ESE SE_DEFAULT;
        public AUDIO.ESE SE_DEFAULT_SUB;

        public GameObject FX;
        public MAGIC.VOLUMEPARM VOLUMEPARM;

        public bool HITSTOPFLG;
        public float HITSTOPWAIT;

        public GameObject FX_Range;

        public string ACT;

        [Header("最終段のSUB_KIND発生時に自キャラ位置をベースとして再生するエフェクト")]
        public FxInfo SUB_KIND_SELF_FX;

        public COMDATA.EELEMENT TOTALELEMENT;
        public MAGIC.EFADEEFFECT  EFADEEFFECT;
        public List<COMDATA.TalkPrm> MAGICTALK;
        public MAGIC.EENEMYACTIONTYPE EENMYACTIONTYPE;

        public List<EnemyActionSequence> ENEMY_ACTION_SEQs;

        public int BUYC;
        /// <summary>
        /// Buff settings applied to commands, and TARGETCOMMND and COUNT default to 1.
        /// </summary>
        public MAGIC.COMMANDBUFF COMMANDBUFFs;
        /// <summary>
        /// 小コマンドにバフかけるエフェクトの再生とSE、FX
        /// </summary>
        public AudioClip COMMAND_SE;
        public AUDIO.ESE COMMAND_SE_DEFAULT;
        public GameObject COMMAND_FX;

        [Header("カードの威力表示（NONEが通常）")]
        public ECARD_EEFFECT_VIEW eCARD_EEFFECT_VIEW;

        public EMAGICID CONVERT_ID;

        public EMAGICTYPEICON eMAGICTYPEICON;

        public bool UNISONFLG;

        public bool MAG_PERFLG;

        public EMAGICID eNEXTLVID;

        [Header("0の場合は入手数に制限なし")]
        public  int ACQUISITION_LIMIT_NUM ;

        [Header("バフデバフ文字列のPOP位置オフセット")]
        public Vector3 BUFF_DEBUFF_POP_TEXT_OFFSET;

        [Header("MAGIC KIND TEXT_ONLYの文字の位置のオフセット")]
        public Vector3 TEXT_ONLY_POP_OFFSET;

        [Header("ギミック種別")]
        public GIMMICK.EGIMICKID eGIMICKID;

        [Header("MagicKindがTEXT_ONLYの場合にテキストをPOPさせるかを判断させるフラグ　trueでPOP")]
        public bool TEXT_ONLY_POP_TEXT_FLG = true;

        [Header("汎用魔法に優先度の高いキャラを指定")]
        public CHAR.ECHARAID mUGEN_PRIORITY_ECHARAID;

        /// <summary>
        /// Case-insensitive ordinal substring test on NAME, so a search for "fire" matches
        /// "Fireball". A null NAME throws NullReferenceException, and a null search string throws
        /// ArgumentNullException.
        /// </summary>
        public bool IsMatch(string searchString)
        {
            return NAME.IndexOf(searchString, StringComparison.OrdinalIgnoreCase) != -1;
        }
        /// <summary>
        /// Returns true for eight power-calculation kinds, including the three UpdateSingular can
        /// assign, and false for NONE and any other kind.
        /// </summary>
        private bool IsEnable_EX_VALUE()
        {
            switch (EMAGIC_POWER_CALC_KIND)
            {
                case EMAGIC_POWER_CALC_KIND.TURN_PROGRESS_EFFECT:
                case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE:
                case EMAGIC_POWER_CALC_KIND.FIRST_HIT_BONUS:
                case EMAGIC_POWER_CALC_KIND.LAST_HIT_BONUS:
                case EMAGIC_POWER_CALC_KIND.SELECTION_ORDER_BONUS:
                case EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT:
                case EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT_DECK:
                case EMAGIC_POWER_CALC_KIND.POWER_BY_CARD_COUNT_DECK:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// True only when the main kind is TEXT_ONLY, the case that TEXT_ONLY_POP_TEXT_FLG and
        /// TEXT_ONLY_POP_OFFSET describe per their headers.
        /// </summary>
        private bool IsEnable_TEXT_POP_FLG()
        {
            if (MAIN_MAGICKIND == MAGIC.EMAGICKIND.TEXT_ONLY)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        
        /// <summary>
        /// Exact complement of IsEnable_NOT_SPECIAL_MAGIC below, so for any TYPE exactly one of the
        /// two returns true.
        /// </summary>
        private  bool IsEnable_SPECIAL_MAGIC()
        {
            if (TYPE == MAGIC.EMAGICTYPE.SPCIAL)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool IsEnable_NOT_SPECIAL_MAGIC()
        {
            if (TYPE != MAGIC.EMAGICTYPE.SPCIAL)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A subset of IsEnable_EX_VALUE in which the two element-count kinds pass and the
        /// card-count kind does not.
        /// </summary>
        private bool IsEnable_POWER_BY_ELEMENT_COUNT()
        {
            if (
                EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT ||
                EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT_DECK
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private  bool IsEnable_ENEMY()
        {
            if (eCHARAID == CHAR.ECHARAID.CH_Enemy)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        

        /// <summary>
        /// MemberwiseClone is shallow. Value fields are copied, but lists, nested classes such as
        /// GUARDPARM and COMMANDBUFF, and asset references are shared, so mutating a list on the
        /// copy changes the source asset's data too.
        /// </summary>
        public Magic Clone()
        {
            return (Magic)this.MemberwiseClone();
        }

        /// <summary>
        /// Copies the card, then applies the ExMagic singular to the copy. The copy is passed both
        /// as receiver and argument, so every value-field change, rarity included, lands on the
        /// copy and the source keeps its values.
        /// </summary>
        public Magic CloneMagic(ExMagic exMagic)
        {
            Magic magic = (Magic)this.MemberwiseClone();

            magic.UpdateSingular(exMagic, magic);

            return magic;
        }

        /// <summary>
        /// Field changes go to this instance while the rarity step goes to the magic argument.
        /// Callers other than CloneMagic should therefore pass the same object twice to keep all
        /// changes on one card.
        /// </summary>
        public void UpdateSingular(ExMagic exMagic, Magic magic)
        {
            // Example: a clone with MPCOST 3 and the MP singular loses the master's
            // MAG_SINGULARG_MP. With eSINGULAR NONE no case matches and nothing changes at all.
            switch (exMagic.eSINGULAR)
            {
                case ESINGULAR.GAIN:
                    {
                        if (EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.NONE)
                        {
                            EMAGIC_POWER_CALC_KIND = EMAGIC_POWER_CALC_KIND.TURN_PROGRESS_EFFECT;
                        }
                        break;
                    }
                case ESINGULAR.MP:
                    {
                        if (MPCOST >= 2)
                        {
                            // Reads the amount from the GameManager singleton's magic master,
                            // which therefore must be available whenever an MP singular is
                            // applied.
                            MPCOST -= SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_MP;
                        }
                        break;
                    }
                case ESINGULAR.LAST_HIT_BONUS:
                    {
                        if (EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.NONE)
                        {
                            EMAGIC_POWER_CALC_KIND = EMAGIC_POWER_CALC_KIND.LAST_HIT_BONUS;
                        }
                        break;
                    }
                case ESINGULAR.FIRST_HIT_BONUS:
                    {
                        if (EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.NONE)
                        {
                            EMAGIC_POWER_CALC_KIND = EMAGIC_POWER_CALC_KIND.FIRST_HIT_BONUS;
                        }
                        break;
                    }
                case ESINGULAR.CRITICAL:
                    {
                        // Also reads the singleton's magic master. The bonus adds to the card's
                        // existing chance, so 0.1 plus a bonus of 0.05 gives 0.15.
                        CRITICAL_PROB += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_CRITICAL_PROB;
                        break;
                    }
                // These four singulars change no card field here, yet they still count for the
                // rarity step below.
                case ESINGULAR.DEBUFF_PROB:
                    {
                        break;
                    }
                case ESINGULAR.BUFF_BLOCK:
                    {
                        break;
                    }
                case ESINGULAR.BUFF_DODGE:
                    {
                        break;
                    }
                case ESINGULAR.BUFF_HEAL:
                    {
                        break;
                    }
            }

            // Runs after the switch for every non-NONE singular, so each modified card ends one
            // rarity step above its source.
            if(exMagic.eSINGULAR != ESINGULAR.NONE)
            {
                magic.RARITY++;
            }
        }

        /// <summary>
        /// Looks up the argument, not the ASSISTPROB field. MAXIMUM yields 1, MEDIUM gives 0.05,
        /// and NONE or any tier without a case keeps the starting 0.
        /// </summary>
        public float GetProb(EASSISTPROB eASSISTPROB)
        {
            float calcprob = 0;
            switch (eASSISTPROB)
            {
                case EASSISTPROB.NONE:
                    {
                        calcprob = 0;
                        break;
                    }
                case EASSISTPROB.VERYSMALL:
                    {
                        calcprob = 0.01f;
                        break;
                    }
                case EASSISTPROB.SMALL:
                    {
                        calcprob = 0.03f;
                        break;
                    }
                case EASSISTPROB.MEDIUM:
                    {
                        calcprob = 0.05f;
                        break;
                    }
                case EASSISTPROB.EXTRALARGE:
                    {
                        calcprob = 0.08f;
                        break;
                    }
                case EASSISTPROB.EXTREME:
                    {
                        calcprob = 0.1f;
                        break;
                    }
                case EASSISTPROB.ULTRALARGE:
                    {
                        calcprob = 0.15f;
                        break;
                    }
                case EASSISTPROB.MAXIMUM:
                    {
                        calcprob = 1f;
                        break;
                    }
            }
            return calcprob;
        }
    }

    /// <summary>
    /// One sub-effect applied at the final hit. Which of its fields apply depends on
    /// eMAGIC_SUB_KIND, as reported by the private helpers below.
    /// </summary>
    [System.Serializable]
    public class MagicSubKindData
    {
        public MAGIC.EMAGIC_SUB_KIND eMAGIC_SUB_KIND;
        [Header("SUB_KINDによる威力計算の補助値の補正値")]
        public int EX_VALUE;

        [Header("SUB_KINDによる威力計算の補助値の補正値")]
        public float EX_VALUE_F;

        [Header("カード追加系")]
        public List<EMAGICID> EX_MAGIC_LISTs;

        [Header("カード追加系")]
        public int EX_ADD_NUM;

        [Header("カード追加系")]
        public COMDATA.EELEMENT EX_ADD_ELEMENT;

        [Header("バフデバフ効果特殊効果")]
        public List<BU.BuffDebuffIndividualData> BUFFDEBUFFIDs;

        [Header("フィールド魔法効果")]
        public MAGIC.FieldMagicData fieldMagicData;

        [Header("増援情報")]
        public ENEMY.EENEMYGROUPID eENEMYGROUPID;

        /// <summary>
        /// These helpers nest. All three add-to-deck-top kinds pass this one, only the two random
        /// kinds pass the NUM check, and only the element kind passes the ELEMENT check.
        /// </summary>
        private bool IsEnable_EX_MAGIC_LIST()
        {
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP:
                case EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND:
                case EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT:
                    return true;
                default:
                    return false;
            }
        }
        private  bool IsEnable_EX_MAGIC_LIST_NUM()
        {
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND:
                case EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT:
                    return true;
                default:
                    return false;
            }            
        }
        private bool IsEnable_EX_MAGIC_LIST_ELEMENT()
        {
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Returns true for five kinds, while the float counterpart IsEnable_EX_VALUE_F accepts
        /// only DRAIN.
        /// </summary>
        private bool IsEnable_EX_VALUE()
        {
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.DEBUFF_CLEAR:
                case EMAGIC_SUB_KIND.SELF_HARM:
                case EMAGIC_SUB_KIND.PROVOKE:
                case EMAGIC_SUB_KIND.BUFF_CLEAR:
                case EMAGIC_SUB_KIND.DEBUFF_CLEAR_POISON:
                    return true;

                default:
                    return false;
            }
        }
        /// <summary>
        /// Returns true for the three enemy buff and debuff kinds and for SELF_BUFF.
        /// </summary>
        private bool IsEnable_BUFFDEBUFF()
        {
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.ENEMY_BUFF:
                case EMAGIC_SUB_KIND.ENEMY_BUFF_INDIVIDUAL:
                case EMAGIC_SUB_KIND.ENEMY_DEBUFF:
                case EMAGIC_SUB_KIND.SELF_BUFF:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Single-kind check. The two helpers below likewise accept only DRAIN and only
        /// REINFORCEMENTS.
        /// </summary>
        private  bool IsEnable_CMDFIELDMAGICDATA()
        {
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.CMD_FIELD_MAGIC:
                    return true;

                default:
                    return false;
            }
        }

        private bool IsEnable_EX_VALUE_F()
        {
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.DRAIN:
                    return true;

                default:
                    return false;
            }
        }

        private bool IsEnable_REINFORCEMENTS()
        {
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.REINFORCEMENTS:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Field-magic settings made of a type plus a list of SPCommandCondition entries.
    /// </summary>
    [System.Serializable]
    public class FieldMagicData
    {
        public MAGIC.ECMD_FIELD_MAGIC_TYPE ECMD_FIELD_MAGIC_TYPE;
        public List<MAGIC.SPCommandCondition> FieldMagicCommandConditions;
    }

    /// <summary>
    /// An effect prefab paired with a position vector. The SUB_KIND_SELF_FX header describes it as
    /// played from the caster's position.
    /// </summary>
    [System.Serializable]
    public class FxInfo
    {
        public GameObject Fx;
        public Vector3 Vector3;

    }

    /// <summary>
    /// One matching rule in which eSPCONDITIONTYPE selects the field that applies. The helpers
    /// below report true for at most one of MAGICID, EMAGICTYPE or MAIN_KIND.
    /// </summary>
    [System.Serializable]
    public class SPCommandCondition
    {
        public ESPCONDITIONTYPE eSPCONDITIONTYPE;
        public EMAGICID eMAGICID;
        public EMAGICTYPE eMAGICTYPE;
        public EMAGICKIND MAINKIND;
       
        
        private  bool IsEnable_MAGICID()
        {
            if (eSPCONDITIONTYPE == ESPCONDITIONTYPE.MAGICID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private  bool IsEnable_EMAGICTYPE()
        {
            if (eSPCONDITIONTYPE == ESPCONDITIONTYPE.EMAGICTYPE)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private  bool IsEnable_MAIN_KIND()
        {
            if (eSPCONDITIONTYPE == ESPCONDITIONTYPE.MAIN_KIND)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Runtime form of SpecialMagic that records the command ID, the card, its ExMagic and a turn
    /// flag alongside the inherited calculation type and conditions.
    /// </summary>
    [System.Serializable]
    public class SpecialMagicEx : SpecialMagic
    {
        public COMDATA.COMMANDID CID;
        public Magic magic;
        public MAGIC.ExMagic exMagic;
        public bool TurnFlg;
    }
    /// <summary>
    /// Stored on each Magic as specialMagic. cALCTYPE picks the effect kind and sPCommandConditions
    /// hold its application conditions, with base power from MAGLISTs per the header.
    /// </summary>
    [System.Serializable]
    public class SpecialMagic
    {
        [Header("効果の種類（基礎威力はMAGLIST参照）")]
        public ECALCTYPE cALCTYPE;
        
        [Header("SpecialMagic適応条件")]
        public List<MAGIC.SPCommandCondition> sPCommandConditions;

    }

    [System.Serializable]
    public class GUARDPARM
    {
        public EMAGICID GUARDID;
        public int GUARDCOUNT;
        public COMDATA.EGUARDEFFECTRANGE EGUARDEFFECTRANGE;
    }

    [System.Serializable]
    public class STATUSCOMMIT
    {
        public ESPSTATUS STATUS;
        public float PER = 1f;
    }

    [System.Serializable]
    public class COMMANDBUFF
    {
        public EBUFFCOMMANDID ID;
        public EMAGICTYPE TYPE;
        public int TARGETCOMMND = 1;
        public float COUNT = 1;
        public EMAGICID CHANGEID;
        public COMDATA.EELEMENT ELEMENT;
        public List<EMAGICKIND> EXC_KINDs;
    }

    /// <summary>
    /// Secondary effect entry in SUBFXs, with its own sound, prefab, position and volume settings.
    /// </summary>
    [System.Serializable]
    public class FX
    {
        public AudioClip SE;
        public AUDIO.ESE SE_DEFAULT;
        public GameObject Effect;
        public EFXPOS EFXPOS;
        public float SELF_TO_TARGET_WAIT;

        public VOLUMEPARM VOLUMEPARM;
    }

    [System.Serializable]
    public class VOLUMEPARM
    {
        public bool VOLUMEFLG;
        public List<COMDATA.VolumeParm> VOLUMEPARMS;
    }

    /// <summary>
    /// Derives from Magic, so an FXEX can be used wherever a Magic is and inherits every default,
    /// such as TOTALHIT 1. ExORMag also defaults to 1.
    /// </summary>
    [System.Serializable]
    public class FXEX : Magic
    {
        public int ExHitNumber;
        public float ExORMag = 1f;
    }

    [System.Serializable]
    public class EnemyActionOption
    {
        public bool Next;
        public bool First;
    }

    /// <summary>
    /// Per-slot card instance. It inherits UID, card ID and NewFlg from MagicData and adds the
    /// command, counters, flags and the singular modifier.
    /// </summary>
    [System.Serializable]
    public class MagicSlotData : MagicData
    {
        public COMDATA.COMMANDID cOMMANDID;
        public int Seq;
        public int Value;
        public int Count;
        public int Turn;
        public bool EmptyFlg;
        public bool AnimationFlg;
        public CHAR.ECHARAID eCHARAID;

        /// <summary>
        /// Shallow copy, so the clone shares the same ExMagic object and cmdFieldMagicDatas list
        /// with the original, and a change made through either affects both.
        /// </summary>
        public MagicSlotData Clone()
        {
            return (MagicSlotData)this.MemberwiseClone();
        }


        /// <summary>
        /// ExMagic is not marked Serializable, so Unity does not store it with the slot. The
        /// initializer gives each new slot its own instance.
        /// </summary>
        public ExMagic ExMagic = new ExMagic();
        public List<MAGIC.CmdFieldMagicData> cmdFieldMagicDatas = new List<CmdFieldMagicData>();
    }

    /// <summary>
    /// eSINGULAR selects the change UpdateSingular makes to a cloned card.
    /// </summary>
    public class ExMagic
    {
        public ESINGULAR eSINGULAR;
        public int VALUE;
    }

    /// <summary>
    /// Runtime pairing of field-magic settings with an integer value and a Magic reference. Like
    /// ExMagic, it has no Serializable attribute.
    /// </summary>
    public class CmdFieldMagicData
    {
        public MAGIC.FieldMagicData fieldMagicData;
        public int EX_VALUE;
        public MAGIC.Magic Magic;
    }

    /// <summary>
    /// Base identity of a card instance: a unique ID plus the card ID.
    /// </summary>
    [System.Serializable]
    public class MagicData
    {
        public int UID;
        public EMAGICID EMAGICID;
        public bool NewFlg; //UIのDrawManagerで戦闘終了より取得した魔法を表示するフラグ
    }

    /// <summary>
    /// One step of an enemy action. TYPE and ACTION_FLG select the step, then tween, jump, shake,
    /// zoom, camera and effect values describe its playback, with easing from DOTween's Ease.
    /// </summary>
    [System.Serializable]
    public class EnemyActionSequence
    {
        public EENEMYACTIONSEQTYPE TYPE;
        public bool ACTION_FLG = true;
        public List<EnemyTargetPOS> enemyTargetPOS ;
        public DG.Tweening.Ease MOVE_TO_EASE = DG.Tweening.Ease.Linear;
        public float MOVE_DURATION = 0.5f;

        public float FX_DURATION;

        public float DURATION;
        /// <summary>
        /// カメラズームの再生用倍率
        /// </summary>
        public float ZOOMRATE = 3;
        public float JUMP_POWER;
        public int JUMP_COUNT;
        public float JUMP_DURATION;
        public bool CAMERA_SHAKE;
        public float CAMERA_SHAKE_STRENGTH;
        public int CAMERA_SHAKE_VIBERATION;
        public float CAMERA_SHAKE_DURATION;

        public bool CHARA_SHAKE;
        public float CHARA_SHAKE_STRENGTH;
        public int CHARA_SHAKE_COUNT;
        public float CHARA_SHAKE_DURATION;

        public bool ZOOM;
        public bool ZOOM_CHANGE;
        public CUT.ProCameraData PROCAMERADATA;
        public GameObject FX;
        /// <summary>
        /// Path the step's effect follows, described by EnemyFXTargetPOS.
        /// </summary>
        public EnemyFXTargetPOS FXTargetPOS;
        public bool FX_MOVE;
        public AudioClip SE;
        public AUDIO.ESE SE_DEFAULT;

    }

    /// <summary>
    /// Effect path in three points, FROM, CENTER and TO, where each point pairs a base choice with
    /// an offset vector. By default the path starts at SELF, and the centre and end use TARGET.
    /// </summary>
    [System.Serializable]
    public class EnemyFXTargetPOS
    {
        public float MOVE_CENTER_RANDOM = 0;
        public EENEMYACTION_OFFSETPOS FX_OFFSETPOS_FROM = EENEMYACTION_OFFSETPOS.SELF;
        public Vector3 MOVE_FROM_POS = Vector3.zero;
        public DG.Tweening.Ease MOVE_TO_EASE = DG.Tweening.Ease.InCirc;
        public float DURATION = 0.15f;
        public EENEMYACTION_OFFSETPOS FX_OFFSETPOS_CENTER = EENEMYACTION_OFFSETPOS.TARGET;
        /// <summary>
        /// The default centre offset is 150 units along negative x from the centre's base.
        /// </summary>
        public Vector3 MOVE_CENTER_POS = new Vector3(-150, 0, 0);
        public EENEMYACTION_OFFSETPOS FX_OFFSETPOS_TO = EENEMYACTION_OFFSETPOS.TARGET;
        public Vector3 MOVE_TO_POS = Vector3.zero;

    }

    /// <summary>
    /// A single base-choice and offset pair, of which EnemyActionSequence holds a list.
    /// </summary>
    [System.Serializable]
    public class EnemyTargetPOS
    {
        public EENEMYACTION_OFFSETPOS eENEMYACTION_OFFSETPOS ;
        public Vector3 MOVE_TO_POS ;

    }


}
