namespace SHOP
{
    /// <summary>
    /// ショップのデータ
    /// </summary>
    [System.Serializable]
    public class ShopIndividualProb
    {
        /// <summary>
        /// 販売個数(道具屋にはない)
        /// </summary>
        [UnityEngine.Header("販売個数")]public int Num = 0;
        /// <summary>
        /// 面域確率
        /// </summary>
        [UnityEngine.Header("抽選確率(0-10f)")]
        [UnityEngine.Range(0f, 100f)]
        public float PROB = 10;
    }

    /// <summary>
    /// 魔法
    /// </summary>
    [System.Serializable]
    public class MAGICPROB : ShopIndividualProb
    {
        /// <summary>
        /// Identifies which spell this shop entry sells; the sale count and draw weight come from
        /// the base class.
        /// </summary>
        public MAGIC.EMAGICID ID;
    }

    /// <summary>
    /// アミュレット
    /// </summary>
    [System.Serializable]
    public class AMULETROB : ShopIndividualProb
    {
        /// <summary>
        /// Identifies which amulet this shop entry sells, using the inherited sale count and draw
        /// weight.
        /// </summary>
        public AMULET.EAMULETID ID;
    }
}
