using System.Collections.Generic;
using CHAR;

/// <summary>
/// Magic chains made by each character in the current round. ES3UserType_MagicChainCounter
/// saves magicChainCounts by its field name.
/// </summary>
public class MagicChainCounter
{
    private List<MagicChainCount> magicChainCounts = new List<MagicChainCount>();

    /// <summary>
    /// ほかのキャラがこのラウンドにチェインしているか（ユニゾン）
    /// </summary>
    public bool HasOtherCounts(ECHARAID eCHARAID)
    {
        return magicChainCounts.FindIndex(mc => mc.eCHARAID != eCHARAID && mc.Count > 0) != -1;
    }

    /// <summary>
    /// チェインしたキャラの数
    /// </summary>
    public int GetCountListSize()
    {
        return magicChainCounts.Count;
    }

    public void IncrementCount(ECHARAID eCHARAID)
    {
        int index = magicChainCounts.FindIndex(mc => mc.eCHARAID == eCHARAID);
        if (index == -1)
        {
            MagicChainCount magicChainCount = new MagicChainCount();
            magicChainCount.eCHARAID = eCHARAID;
            magicChainCount.Count = 1;
            magicChainCounts.Add(magicChainCount);
        }
        else
        {
            // 構造体なので書き戻す
            MagicChainCount magicChainCount = magicChainCounts[index];
            magicChainCount.Count++;
            magicChainCounts[index] = magicChainCount;
        }
    }

    public void ClearCounter()
    {
        magicChainCounts.Clear();
    }
}
