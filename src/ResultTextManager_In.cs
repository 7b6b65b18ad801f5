using UnityEngine;

//ResultTextManager用のin
public class ResultTextManager_In
{
    //項目タイトル名
    public string str_PointTitleName;
    //ポイント数
    public string str_Num;
    //ポイント単位
    public string str_Unit;
    //トータルポイント(クリア時だけ表示するよう)
    public string str_TotalPoint;
    //トータルフラグ
    public bool totalflg;
}
