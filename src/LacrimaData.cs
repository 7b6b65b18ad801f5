/*
 * Serializable lacrima records: LacrimaData pairs an id with a count and a total, and
 * BaseLacrimaData holds life, magic and four colour values.
 */
using LA;
using UnityEngine;

[System.Serializable]
public class LacrimaData
{
    public LacrimaData()
    {
    }

    /// <summary>
    /// TotalLacrimaNum is left at 0.
    /// </summary>
    public LacrimaData(ELACRIMAID id, int num)
    {
        Number = num;
        eLACRIMAID = id;
    }

    public ELACRIMAID eLACRIMAID;
    public int Number;
    public int TotalLacrimaNum;
}

[System.Serializable]
public class BaseLacrimaData
{
    public int Life;
    public int Magic;
    public int red;
    public int Blue;
    public int Green;
    public int Yellow;
}
