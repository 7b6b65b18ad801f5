/*
 * Plain holders: EnemyDataGroup ties one enemy's CharaData to its battle objects and next action,
 * and NaviPos groups objects sharing one X position.
 */
using System.Collections.Generic;
using COMDATA;
using CUT;
using SYS;
using TE;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EnemyDataGroup
{
    public CHAR.CharaData charaData;
    public CoSEQ NextCoSEQ;// おかしいかも知れないけど一応ここに
    public GameObject BCHARENEMY; //EnemyDataとかあってもいい かなあ
    public GameObject B_SHADOW;//敵の下の影
    public GameObject B_STATUS;//敵の縁
    public string PRIFIXED = "";
}

public class NaviPos
{
    public float XPos;
    public List<GameObject> Objs = new List<GameObject>();
}
