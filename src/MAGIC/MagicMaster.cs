using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif


namespace MAGIC
{
	/// <summary>
	/// 魔法マスター
	/// </summary>
	[UnityEngine.CreateAssetMenu(fileName = "Magic", menuName = "Masters/Magic", order = 0)]
	public class MagicMaster : UnityEngine.ScriptableObject
	{
        /// <summary>
        /// 魔法
        /// </summary>
        public List<Magic> MAGICs = new List<Magic>();
        /// <summary>
        /// DAMAGE_BY_MP_VALUE のダメージ計算量の重み付
        /// </summary>
        [Tooltip("DAMAGE_BY_MP_VALUE のダメージ計算量の重み付")]public List<int> MAG_DAMAGE_WEIGHTING;
        /// <summary>
        /// SINGULAR MP軽減量加算量
        /// </summary>
        [Tooltip("SINGULAR MPの軽減量加算量")]public int MAG_SINGULARG_MP = 0;
        /// <summary>
        /// SINGULAR Crit増加量
        /// </summary>
        [Tooltip("SINGULAR Crit増加量")]
        public float MAG_SINGULARG_CRITICAL_PROB = 0.1f;
        /// <summary>
        /// SINGULAR BUFFDEBUFF_TURN増加量
        /// </summary>
        [Tooltip("SINGULAR BUFFDEBUFF_TURN増加量")]
        public int MAG_SINGULARG_BUFFDEBUFF_TURN = 1;
        /// <summary>
        /// SINGULAR BUFFDEBUFF_VALUE増加量
        /// </summary>
        [Tooltip("SINGULAR BUFFDEBUFF_VALUE増加量")]
        public float MAG_SINGULARG_BUFFDEBUFF_VALUE = 2f;
        /// <summary>
        /// SINGULAR BUFFDEBUFF_VALUE_Fクリティカル効果・チェイン効果増加量
        /// </summary>
        [Tooltip("SINGULAR BUFFDEBUFF_VALUE_Fクリティカル効果・チェイン効果増加量")]
        public float MAG_SINGULARG_BUFFDEBUFF_VALUE_F = 0.1f;
        /// <summary>
        /// SINGULAR BUFFDEBUFF_VALUE_Rリロード減少良
        /// </summary>
        [Tooltip("SINGULAR BUFFDEBUFF_VALUE_Rリロード減少良")]
        public float MAG_SINGULARG_BUFFDEBUFF_VALUE_R = 0.01f;
        /// <summary>
        /// SINGULAR クリティカル、回避、スタンのバフ確率増加量
        /// </summary>
        [Tooltip("SINGULAR クリティカル、回避、スタンのバフ確率増加量")]
        public float MAG_SINGULARG_BUFFDEBUFF_VALUE_PROB = 0.2f;
        /// <summary>
        /// SINGULAR 発動確率増加量
        /// </summary>
        [Tooltip("SINGULAR 発動確率増加量")]
        public float MAG_SINGULARG_BUFFDEBUFF_PROB = 0.2f;
        /// <summary>
        /// SINGULAR 被ダメージ増加量
        /// </summary>
        [Tooltip("SINGULAR 被ダメージ増加量")]
        public float MAG_SINGULARG_BUFFDEBUFF_DAMAGE = -15f;
        /// <summary>
        /// SINGULAR バフ一覧
        /// </summary>
        [Tooltip("SINGULAR Crit増加量")]public List<SingularBuff> MAG_SINGULARG_BUFFs = new List<SingularBuff>();
        /// <summary>
        /// SINGULAR TURN_PROGRESS で上昇する威力の上昇値
        /// </summary>
        [Tooltip("SINGULAR TURN_PROGRESS で上昇する威力の上昇値")]public float SINGULAR_TURN_PROGRESS_EFFECT;
        /// <summary>
        /// SINGULAR LAST_HIT_BOUNUSの加算量
        /// </summary>
        [Tooltip("LAST_HIT_BOUNUSの軽減量加算量")]public int SINGULAR_MAG_LAST_HIT_BOUNUS;
        /// <summary>
        /// SINGULAR FIRST_HIT_BOUNUSの加算量
        /// </summary>
        [Tooltip("FIRST_HIT_BOUNUSの軽減量加算量")]public int SINGULAR_MAG_FIRST_HIT_BOUNUS;
        /// <summary>
        /// 魔法効果音差し替えワークリスト
        /// </summary>
        [SerializeField][Tooltip("魔法効果音差し替えワークリスト")]private List<ReplaceSeClip> ReplaceSeClips = new List<ReplaceSeClip>();

        /// <summary>
        /// SINGULARバフ
        /// </summary>
        [System.Serializable]
        public class SingularBuff
        {
            public ESINGULAR eSINGULAR;
            public BU.EBUFFDEBUFFID eBUFFDEBUFFID;
            public int Turn = -1;
            public float Value = -1;
        }

        /// <summary>
        /// 効果音差し替えデータ
        /// </summary>
        [System.Serializable]
        public class ReplaceSeClip
        {
            public EMAGICID ID;
            public string Name;
            public SECATEGORY sECATEGORY = SECATEGORY.MAIN;
            public int index = 0;
            public AudioClip FromSE = null;
            public AUDIO.ESE ToSE;
        }

        /// <summary>
        /// 差し替えカテゴリ
        /// </summary>
        [System.Serializable]
        public enum SECATEGORY : int
        {
            /// <summary>
            /// メインサブ魔法
            /// </summary>
            MAIN	,
            /// <summary>
            /// 発動呪文名前
            /// </summary>
            SUB		,
            /// <summary>
            /// 発動時エフェクト
            /// </summary>
            EX		,
            /// <summary>
            /// コマンド魔法サウンド
            /// </summary>
            CMD		,
            /// <summary>
            /// 敵アクションサウンド
            /// </summary>
            EACTION
        }

        /// <summary>
        /// インスペクタで値が変更された時に呼ばれる
        /// </summary>
        public void OnValidate()
		{
            //魔法の名称を更新
            MAGICs.ForEach
            (
                (m) =>
                {
                    m.NAME = "";
                    if(m.eCHARAID != CHAR.ECHARAID.CH_Enemy)
                    {
                         switch (m.RARITY)
                         {
                             case ERARITY.COMMON: m.NAME = "【C】"; break;
                             case ERARITY.RARE: m.NAME = "【R】"; break;
                             case ERARITY.SUPERRARE: m.NAME = "【SR】"; break;
                             case ERARITY.ULTRARARE: m.NAME = "【UR】"; break;
                         }
                    }
                    m.NAME += SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, m.ID.ToString());
                }
            );
		}

        /// <summary>
        /// 到達しない魔法を確認する
        /// </summary>
        public void CHECK()
        {
            MAGICs.ForEach
            (
                (mg) =>
                {
                   if(mg.MAGLISTs.Count==0) UnityEngine.Debug.Log(mg.NAME);
                }    
            );
        }

        /// <summary>
        /// CSVに名前をつけて保存
        /// </summary>
        /// <param name="csv"></param>
        /// <param name="filename"></param>
        public void textSave(string csv,string filename = "A")
        {
            System.IO.StreamWriter sw = new System.IO.StreamWriter("../MAGIC_"+filename+"_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv", true);
            sw.WriteLine(csv);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// 魔法説明
        /// </summary>
        public void DescCsv()
        {
            string csv = "";
            var magics = MAGICs.OrderBy(v => v.eCHARAID).ThenBy(v => v.SEQ);

            csv +=
              "Key"
            + "," + "名称"
            + "," + "キャラクター"
            + "," + "タイプ"
            + "," + "レアリティ"
            + "," + "コスト"
            + "," + "範囲"
            + "," + "威力"
            + "," + "クリ率"
            + "," + "バフ・デバフ数"
            + "," + "ダメージ期待値"
            + "," + "戦力"
            + "," + "戦力/1魔"
            + "," + "効果"
            + "," + "エンチャント"
            + "," + System.Environment.NewLine;

            //魔法スロット表示
            foreach (var magic in magics)
            {
                bool ISENEMY = false;

                if (magic.eCHARAID == CHAR.ECHARAID.CH_Enemy)
                {
                    foreach (var enemy in SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs)
                    {
                        foreach (var action in enemy.ActionList)
                        {
                            if (action.MAGICIDs.Count(ma => ma == magic.ID) > 0)
                            {
                                ISENEMY = true;
                                break;
                            }
                        }
                        foreach (var action in enemy.ActionListMulti)
                        {
                            if (action.MAGICIDs.Count(ma => ma == magic.ID) > 0)
                            {
                                ISENEMY = true;
                                break;
                            }
                        }
                    }
                    foreach (var gim in SingletonMonoBehaviour<GameManager>.Ins.gimmickMaster.GIMICKS)
                    {
                        if (gim.NG_ACTION == magic.ID)
                        {
                            UnityEngine.Debug.Log("！！！ギミック魔法:" + magic.ID.ToString() + ":" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, magic.ID.ToString()));
                            ISENEMY = true;
                            break;
                        }
                    }
                    if (!ISENEMY)
                    {
                        UnityEngine.Debug.Log("敵が誰も使わないエネミー魔法:" + magic.ID.ToString() + ":" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, magic.ID.ToString()));
                        continue;
                    }
                }
                else if (magic.LIBRARY_HIDDEN_FLG)
                {
                    UnityEngine.Debug.Log("敵が誰も使わないエネミー魔法:" + magic.ID.ToString() + ":" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, magic.ID.ToString()));
                    continue;
                }
                   

                csv += "" + magic.ID.ToString() + "_NAME";
                csv += "," + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, magic.ID.ToString());

                switch (magic.eCHARAID)
                {
                    case CHAR.ECHARAID.CH_Enemy: csv += ",エネミー";break;
                    case CHAR.ECHARAID.CH_None: csv += ",汎用"; break;
                    case CHAR.ECHARAID.CH_Other: csv += ",汎用_魔導士呼出"; break;
                    default: csv += "," + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, magic.eCHARAID.ToString());break;
                }

                switch (magic.TYPE)
                {
                    case EMAGICTYPE.ATTACK: csv += ",攻撃"; break;
                    case EMAGICTYPE.DEFFENSE: csv += ",防御"; break;
                    case EMAGICTYPE.SUPPORT: csv += ",補助"; break;
                    case EMAGICTYPE.SPCIAL: csv += ",補助"; break;
                    case EMAGICTYPE.SPATTAK: csv += ",特殊"; break;
                    default: csv += ",特殊"; break;
                }

                if (magic.eCHARAID == CHAR.ECHARAID.CH_Enemy)
                    csv += ",-";
                else
                    csv += "," + magic.RARITY.ToString();

                MagicCommandManager.MagicViewData data = new MagicCommandManager.MagicViewData();
                MagicSlotData magicSlotData = new MagicSlotData();
                if (magic.EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE)
                {
                    data.Cost = 0;
                    data.CurrentMaxMp = 0;
                }
                else
                {
                    data.Cost = magic.MPCOST;
                    data.CurrentMaxMp = magic.MPCOST;
                }

                csv += "," + data.Cost.ToString();

                data.Magic = magic;
                data.magicSlotData = magicSlotData;
                data.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBasePower(magic);

                if (magic.RANGE)
                    csv += ",◯";
                else
                    csv += ",";

                switch (magic.MAIN_MAGICKIND)
                {
                    case EMAGICKIND.DMG:
                    case EMAGICKIND.ATTACK_MEGAING:
                    case EMAGICKIND.BLOCK:
                        csv += "," + data.Value.ToString() + "";
                        break;
                    default:
                        csv += ",";
                        break;
                }

                if(magic.MAIN_MAGICKIND == EMAGICKIND.DMG)
                    csv += "," + (magic.CRITICAL_PROB*100).ToString() + "%";
                else
                    csv += ",";

                int buffdebuff = 0;
                float effectValueA = 0;
                foreach (var subKindDatum in magic.MAGICKINDs)
                {
                    subKindDatum.BUFFDEBUFFIDs.ForEach(b => buffdebuff++);
                    if (subKindDatum.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.BLOCK_BREAK) effectValueA -= 1;
                }

                csv += "," + buffdebuff.ToString();

                switch (magic.EMAGIC_POWER_CALC_KIND)
                {
                    case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_BLOCK_VALUE:
                        effectValueA += 6;
                        break;
                    case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE:
                        effectValueA += 5;
                        break;
                    case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_BLOCK_VALUE_HARF:
                        effectValueA += 3;
                        break;
                    case EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT:
                    case EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT_DECK:
                    case EMAGIC_POWER_CALC_KIND.POWER_BY_CARD_COUNT_DECK:
                        effectValueA += 5;
                        break;
                }
 
                float EffectValue = 0;
                {
                    EffectValue = 0;
                    float HIT_A = 1f;
                    float MP = magic.MPCOST;
                    if (magic.RANGE) HIT_A = 1.5f;
                    float magickindAttackCritical = 0;
                    magickindAttackCritical = data.Value * 0.5f * magic.CRITICAL_PROB;
                    EffectValue = data.Value + magickindAttackCritical;

                    csv += "," + EffectValue.ToString();

                    //種類数 * 3

                    //バフ[* 3(種類数得点)]
                    //デバフ[* 3(種類数得点)]
                    effectValueA += (buffdebuff * 3) + (EffectValue * HIT_A);
                    csv += "," + effectValueA.ToString();
                    if (MP==0)
                    {
                        csv += "," + (effectValueA*2).ToString();
                    }
                    else
                    {
                        csv += "," + (effectValueA / magic.MPCOST).ToString();
                    }
                }
                
                csv += "," + SingletonMonoBehaviour<UtilityManager>.Ins.GetMagicDiscription(data.Magic.ID, data.magicSlotData).Replace("\n", "\\n");

                csv += ",";

                var MAGIC_SINGULARG = new List<DIFF.Singular>();
                if (!magic.NOT_ENHANCE && magic.eCHARAID != CHAR.ECHARAID.CH_Enemy)
                {
                    foreach (var singular in SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemPrm.BornFierSingulars)
                    {
                        DIFF.Singular clsSingular = new DIFF.Singular();
                        clsSingular.eSINGULAR = singular.eSINGULAR;
                        clsSingular.Prob = singular.Prob;
                        clsSingular.MaxExValue = singular.MaxExValue;
                        clsSingular.MinExValue = singular.MinExValue;
                        MAGIC_SINGULARG.Add(clsSingular);
                    }
                    SingletonMonoBehaviour<UtilityManager>.Ins.SelectSingular(MAGIC_SINGULARG,magic);

                    foreach (var ms in MAGIC_SINGULARG)
                    {
                        csv += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT ,COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ESINGULAR_.ToString() + ms.eSINGULAR.ToString());
                        csv += "/";
                    }
                }

                csv += ",";
                csv += System.Environment.NewLine;
            }
            textSave(csv,"A");
        }
        
        
        /// <summary>
        /// 魔法説明
        /// </summary>
        public void DescEnchantCsv()
        {
            string csv = "";
            var magics = MAGICs.OrderBy(v => v.eCHARAID).ThenBy(v => v.SEQ);

            csv +=
                "名称"
                + "," + System.Environment.NewLine;

            csv += ",";
            var MAGIC_SINGULARG = new List<DIFF.Singular>();
            foreach (var singular in SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemPrm.BornFierSingulars)
            {
                DIFF.Singular clsSingular = new DIFF.Singular();
                clsSingular.eSINGULAR = singular.eSINGULAR;
                clsSingular.Prob = singular.Prob;
                clsSingular.MaxExValue = singular.MaxExValue;
                clsSingular.MinExValue = singular.MinExValue;
                MAGIC_SINGULARG.Add(clsSingular);
            }
            
            foreach (var ms in MAGIC_SINGULARG)
            {
                csv += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT ,COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ESINGULAR_.ToString() + ms.eSINGULAR.ToString());
                csv += ",";
                csv += System.Environment.NewLine;
            }
            
            textSave(csv,"A");
        }

        /// <summary>
        /// 魔法マスターを更新して音声を差し替える
        /// </summary>
        public void ReplaceSe()
        {
           ReplaceSeClips.ForEach(rc => { switch (rc.sECATEGORY)
           {
                //メイン魔法の場合
               case SECATEGORY.MAIN:

                    MAGICs.Find(mg => mg.ID == rc.ID).SE_DEFAULT = rc.ToSE;

                    break;

                //サブ魔法効果量変化差分の場合
                case SECATEGORY.SUB:

                    MAGICs.Find(mg => mg.ID == rc.ID).SUBFXs[rc.index].SE_DEFAULT = rc.ToSE;

                    break;

                //ＥＸ魔法効果量変化差分の場合
                case SECATEGORY.EX:

                    MAGICs.Find(mg => mg.ID == rc.ID).FXEXs[rc.index].SE_DEFAULT = rc.ToSE;

                    break;

                //コマンド差し替えの場合
                case SECATEGORY.CMD:

                    MAGICs.Find(mg => mg.ID == rc.ID).COMMAND_SE_DEFAULT = rc.ToSE;

                    break;

                //エネミーアクションの場合
                case SECATEGORY.EACTION:

                    MAGICs.Find(mg => mg.ID == rc.ID).ENEMY_ACTION_SEQs[rc.index].SE_DEFAULT = rc.ToSE;

                    break;
            } });
        }

        /// <summary>
        /// 該当リストをID昇順にソート
        /// </summary>
        public void SortList()
        {
            //IDでソート
            MAGICs.Sort((a, b) => (int)(a.ID - b.ID));
        }
        
        /// <summary>
        /// アシストフラグを解除する
        /// </summary>
        public void SetAssist()
        {
            MAGICs.ForEach(ms=>
            {
                if (ms.ASSISTFLG == true)
                {
                    ms.ASSISTFLG = false;
                }
            });
        }

        /// <summary>
        /// ギルド魔法のエレメントを設定する
        /// </summary>
        public void SetElemntList()
        {
            MAGICs.ForEach(
                ms =>
                {
                    if (ms.RARITY != ERARITY.COMMON)
                    {
                        switch (ms.eCHARAID)
                        {
                            default:
                                break;
                            case CHAR.ECHARAID.CH_Natsu:
                                ms.ELEMENT = COMDATA.EELEMENT.DRAGON_FIRE;
                                break;
                            case CHAR.ECHARAID.CH_Gray:
                                ms.ELEMENT = COMDATA.EELEMENT.ICEMAKE;
                                break;
                            case CHAR.ECHARAID.CH_Lucy:
                                ms.ELEMENT = COMDATA.EELEMENT.STAR;
                                break;
                            case CHAR.ECHARAID.CH_Erza:
                                ms.ELEMENT = COMDATA.EELEMENT.THENIGHT;
                                break;
                            case CHAR.ECHARAID.CH_Wendy:
                                ms.ELEMENT = COMDATA.EELEMENT.DRAGON_ARK;
                                break;
                        }
                    }
                }
            );
        }
 
        /// <summary>
        /// 遠距離攻撃の対象を設定
        /// </summary>
        public void SetTARGET()
        {
            MAGICs.ForEach(
                s =>
                {
                    if (s.TYPE == MAGIC.EMAGICTYPE.ATTACK && s.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG && s.RANGE)
                    {
                        switch (s.eCHARAID)
                        {
                            case CHAR.ECHARAID.CH_Natsu:
                            case CHAR.ECHARAID.CH_Lucy:
                            case CHAR.ECHARAID.CH_Gray:
                            case CHAR.ECHARAID.CH_Erza:
                            case CHAR.ECHARAID.CH_Wendy:
                            case CHAR.ECHARAID.CH_Other:
                                UnityEngine.Debug.Log(s.NAME);
                                s.eFORCETARGET = EFORCETARGET.FORCEENEMYTARGET;
                                break;
                        }
                    }
                }
            );
        }

        /// <summary>
        /// 魔法アニメーション時間が長いものに効果時間を設定する
        /// </summary>
        public void WiatSet()
        {
             MAGICs.ForEach(
                s =>
                {
                    var newWait = 0.5f;
                    
                    if (s.ACT != "" && s.eCHARAID != CHAR.ECHARAID.CH_None)
                    {
                        var ANIM_NAME = "BattleAnime/";
                        switch (s.eCHARAID)
                        {
                            case CHAR.ECHARAID.CH_Natsu: ANIM_NAME += "Natsu/"; break;
                            case CHAR.ECHARAID.CH_Lucy: ANIM_NAME += "Lucy/"; break;
                            case CHAR.ECHARAID.CH_Gray: ANIM_NAME += "Gray/"; break;
                            case CHAR.ECHARAID.CH_Erza: ANIM_NAME += "Erza/"; break;
                            case CHAR.ECHARAID.CH_Wendy: ANIM_NAME += "Wendy/"; break;
                        }
                        UnityEngine.Debug.Log(s.NAME+ANIM_NAME + s.ACT);
                        var clip = UnityEngine.Resources.Load<AnimationClip>(ANIM_NAME + s.ACT);
                        if (clip != null)
                        {
                           
                            newWait = (float)System.Math.Round(clip.length,2);
                            newWait -= 0.1f;
                            UnityEngine.Debug.Log(s.NAME+newWait);
                        }
                        else
                        {
                            UnityEngine.Debug.Log(s.NAME+"is not found!");
                        }
                    }

                    s.MSGWITEDURATION = newWait;
                    s.ENEMYEFFECTWAIT = 1f;
                }
            );
        }
	}
}
