/*
 * Lists an icon's display states: hidden, locked, unlocked, then earned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;


namespace GUILDBUTTAN
{
    public enum EICONSTATUS
    {
        NONE,       //所属外は非表示
        LOCKED,     //未解放状態
        OPEND,      //解放済み
        EARNED,     //獲得済み
    }
}
