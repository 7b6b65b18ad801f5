/*
 * Serializable encounter data. EnemyGroupData holds stats and a list of groups, and each group
 * lists enemies by id and formation position, which defaults to MD_CENTER.
 */
using System.Collections.Generic;
using COMDATA;
using DUN;
using ENEMY;
using UnityEngine;

[System.Serializable]
public class EnemyGroupData
{
    public int HP;
    public int ATK;
    public int DEF;
    public List<EnemyGroup> eNEMYGROUPs;
}

[System.Serializable]
public class EnemyGroup
{
    public List<EnemyDatas> eNEMYDATAs;

    [Header("ボスラッシュの背景データに使用する")]
    public EDUNGEONID eBG_DUNGEON_ID;
}

[System.Serializable]
public class EnemyDatas
{
    public EENEMYID eNEMYID;
    public EPOS ePOS = EPOS.MD_CENTER;

	public bool Enemy_Link_Death_Flg;
}
