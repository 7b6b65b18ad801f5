/*
 * Holds one combatant's battle status on a Unity object: current HP and MP, break turns, hate,
 * buffs and death flag, next to its enemy or character data.
 */
using System.Collections.Generic;
using CHAR;
using COMDATA;
using UnityEngine;
using ENEMY;

public class BattleStatusData : MonoBehaviour
{
    //現在HP
    public int CurrentHp;

    //現在MP
    public int CurrentMp;

    public int BreakTurn;

    public float Hate;

    //BuffDEBuff
    public List<BUFFDEBUFF> BuffDEBuffs;

    //死亡しているか
    public bool DeathFlg;

    public EnemyData enemyData;

    public CharaData CharaData;

    void CharaInit(CharaData chara)
    {

    }

    /// <summary>
    /// Resets break turns, hate, buff list and death flag; CurrentHp and CurrentMp keep their
    /// values.
    /// </summary>
    void enemyDataInit(EnemyData enemy)
    {
        BreakTurn = 0;
        Hate = 0;
        BuffDEBuffs = new List<BUFFDEBUFF>();
        DeathFlg = false;
    }
}
