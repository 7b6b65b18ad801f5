/*
 * Plain data holder pairing an int number with a Unity GameObject; no behavior.
 */
using UnityEngine;
public class Screencontrol
{
    #region 登録等で使用する変数
    public int No;           //識別番号
    public GameObject ScreenObject;//格納先
    #endregion
}
