using COMDATA;
using MAGIC;
using UnityEngine;

/// <summary>
/// Holds one chosen spell command; magicSlot is kept beside magic because MP is taken from the
/// slot.
/// </summary>
public class CommandMagic
{
    /// <summary>
    /// コマンドID
    /// </summary>
    public COMMANDID cOMMANDID;

    /// <summary>
    /// つかう魔法の詳細
    /// </summary>
    public Magic magic;

    /// <summary>
    /// つかう魔法の入ってるスロットデータ　MP消費に使う
    /// </summary>
    public MagicSlotData magicSlot;

    /// <summary>
    /// ターゲットのオブジェクト
    /// </summary>
    public GameObject CmdObj;

    /// <summary>
    /// コマンドリセットフラグ
    /// </summary>
    public bool ReloadCard;

    /// <summary>
    /// 殴れないフラグ
    /// </summary>
    public bool DissableFlg;

}
