/*
 * Describes one dungeon step: step type, room type, cut id, enemy groups, money and rewards.
 */
using System.Collections.Generic;
using ABILITY;
using CUT;
using DUN;
using EV;
using QUEST;
using UnityEngine.Serialization;
using ENEMY;
using ITEM;

public class DSteps
{
    public ESTEPTYPE eSTEPTYPE;

    public EROOMTYPE ID;

    public ECUTID CUTID = ECUTID.NONE;

    public List<EnemyGroup> EnemyGroups;

    public int Money;

    public ItemData RewardItemDatas;

    public Ability AbilityDatas;

    /// <summary>
    /// Shallow copy, so the copy shares the EnemyGroups list and the reward objects.
    /// </summary>
    public DSteps Clone()
    {
        return (DSteps)MemberwiseClone();
    }
}
