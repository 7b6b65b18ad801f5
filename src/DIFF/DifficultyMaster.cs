using MAGIC;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DIFF
{
    /// <summary>
    /// 難易度データScriptableObject
    /// </summary>
    [CreateAssetMenu(fileName = "Difficulty", menuName = "Masters/Difficulty")]
    public class DifficultyMaster : ScriptableObject
    {
        /// <summary>
        /// List      Difficultys
        /// </summary>
        public List<Difficulty> Difficultys = new List<Difficulty>();
        /// <summary>
        /// Singularの最初をNONEにする
        /// </summary>
        public void SetSingulr()
        {
            // Makes sure every difficulty has a NONE entry at index 0 that holds the remaining
            // probability, so the entries sum to 1.
            foreach (var item in Difficultys)
            {
                float useThisTime = 0f;
                // Only non-NONE entries count toward the total; for example probabilities 0.2 and
                // 0.3 give 0.5, so NONE gets 0.5.
                foreach (var itemSingular in item.Singular)
                {
                    if (itemSingular.eSINGULAR != ESINGULAR.NONE)
                    {
                        useThisTime += itemSingular.Prob;
                    }
                }

                // An existing NONE entry is left where it is and its probability is not changed,
                // so running this again adds nothing.
                if (item.Singular.Count((s) => s.eSINGULAR == ESINGULAR.NONE) == 0)
                {
                    Singular nonSingu = new Singular();
                    nonSingu.eSINGULAR = ESINGULAR.NONE;
                    // When the other entries sum above 1, NONE gets a negative probability; the
                    // sum is not clamped.
                    nonSingu.Prob = 1f - useThisTime;
                    item.Singular.Insert(0, nonSingu);
                }
            }
        }
    }

    /// <summary>
    /// 難易度データ
    /// </summary>
    [System.Serializable]
    public class Difficulty
    {
        /// <summary>
        /// 難易度id
        /// </summary>
        public EDEFFID ID;

        /// <summary>
        /// 名前
        /// </summary>
        public string NAME;

        /// <summary>
        /// 選択した時のスターの数
        /// </summary>
        public int StarNum;

        /// <summary>
        /// 敵のHP増加率
        /// </summary>
        [Header("//HP += HP* EnemyHP")]
        public float EnemyHP;

        /// <summary>
        /// 敵のATK増加値
        /// </summary>
        [Header("//ATK += EnemyATK")]
        public int EnemyATK;

        /// <summary>
        /// 敵のDEF増加値
        /// </summary>
        [Header("//DEF += EnemyDEF")]
        public int EnemyDEF;

        /// <summary>
        /// 敵のBUFF
        /// </summary>
        [Header("//DEF += EnemyDEF")]
        public int EnemyBUFF;

        /// <summary>
        /// 敵のBUFF増加値DEF += EnemyDEF
        /// </summary>
        [Header("//DEF += EnemyDEF")]
        public int EnemyDEBUFF;

        /// <summary>
        /// アイテムバッグの補正LV1は0  LV2は-1  LV3は-2を設定予定
        /// </summary>
        [Header("//アイテムバッグの所持数に補正" + " 　LV1は0  " + "LV2は-1  LV3は-2を設定予定")]
        public int ItemBag;

        /// <summary>
        /// ランタン補正LV1は0 LV2は+2  LV3 は+3を予定
        /// </summary>
        [Header("//ランタン容量に補正" + " LV1は0 LV2は+2  LV3 は+3を予定")]
        public int Lantern;

        /// <summary>
        /// エンチャントが発生する確率(難易度ごとに設定)
        /// </summary>
        [Header("//エンチャントが発生する確率(難易度ごとに設定  例)0.9にしたら10%")]
        public float SingularRate;
        /// <summary>
        /// List    発生する特異種別を設定
        /// </summary>
        [Header("//発生する特異種別を設定")]
        public List<Singular> Singular;


        /// <summary>
        /// DungeonRankTableのDPointTableに「難易度ボーナス」を追加 、合計値 += 合計値*RankBonus
        /// </summary>
        [Header("//DungeonRankTableのDPointTableに「難易度ボーナス」を追加"+
            "" + "" + " 、" +
            "合計値 += 合計値*RankBonus")]
        public float ResuluBonus ;

        /// <summary>
        /// この難易度をクリアすることでResult画面でクリアとなるカットID
        /// </summary>
        [Header("//この難易度をクリアすることでResult画面でクリアとなるカットID")]
        public CUT.ECUTID RESULT_CLEAR_CUT;

        /// <summary>
        /// 難易度選択可能となる条件のクリアカットID
        /// </summary>
        [Header("//難易度選択可能となる条件のクリアカットID（難易度選択UIを表示するか否かは、この条件でLV1以上がある場合）")]
        public List<CUT.ECUTID> CLEAR_CUTs;
        /// <summary>
        /// 焚き火で休憩時の補正LV1は0.5f(50%) LV2は0.4f LV3は0.3f予定  ⇨焚き火画面の回復量はここから持ってくる様にする
        /// </summary>
        [Header("//焚き火で休憩時の補正 LV1は0.5f(50%)" +
            " LV2は0.4f LV3は0.3f予定" +
            "  ⇨焚き火画面の回復量はここから持ってくる様にする")]
        public float Rest = 0.5f;

    }

    /// <summary>
    /// 特異を作る
    /// </summary>
    [System.Serializable]
    public class Singular
    {   
        /// <summary>
        /// 特異種別
        /// </summary>
        [Header("特異種別")]
        public ESINGULAR eSINGULAR;
        /// <summary>
        /// 発生確率
        /// </summary>
        [Header("発生確率")]
        public float Prob;
        /// <summary>
        /// 強化幅 最大値
        /// </summary>
        [Header("強化幅 最大値")]
        public float MaxExValue;
        /// <summary>
        /// 強化幅 最小値
        /// </summary>
        [Header("強化幅 最小値")]
        public float MinExValue;
        /// <summary>
        /// 発生する特異種別が〇〇の場合のみ値を使用する
        /// </summary>
        /// <returns></returns>
        bool IsEnableExValue()
        {
            // Only the POWER type uses the Min and Max strength range; all other types ignore it.
            if(eSINGULAR == ESINGULAR.POWER)
            {
                return true;
            }
            return false;
        }
    }
}
