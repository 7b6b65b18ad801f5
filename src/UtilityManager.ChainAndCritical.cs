/*
 * Computes battle modifiers and one UI check. The chain value is raised by deck bonuses and chain
 * buffs, and the critical rate is raised by critical buffs. Equipped amulets give a total
 * skill-cost reduction. Each method looks up master records by ID through GameManager.Ins and
 * keeps no state of its own.
 */
using AMULET;
using CHAR;
using COMDATA;
using DECK;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{
    public int CalcChainUp(int defaultChain, CharaData charaData)
    {
        var result = defaultChain;

        // Enemies return defaultChain unchanged, so they also skip the buff loop below.
        if (charaData.eCHARATYPE == ECHARATYPE.ENEMY)
        {
            return result;
        }

        var chara = GameManager.Ins.charaMaster.Charas.Find(c => c.ID == charaData.PlayerData.eCHARAID);
        foreach (var deckBonus in chara.DECKBONUSs)
        {
            // A deck bonus applies once the current lacryma holds at least CardCount magics.
            if (deckBonus.CardCount <= charaData.PlayerData.currentLacryma.MagicList.Count)
            {
                var data = GameManager.Ins.deckBonusMaster.DBs.Find(de => de.ID == deckBonus.eDECKBONUSID);
                if (data.TYPE == EDECKBONUSTYPE.CHAIN)
                {
                    // Each bonus scales defaultChain, not the running result, so bonuses add
                    // rather than compound: 10 with two 0.5 bonuses gives 10+5+5=20.
                    result += Mathf.RoundToInt(defaultChain * data.VALUE);
                }
            }
        }

        if (charaData.BuffDEBuffs.Count != 0)
        {
            foreach (var bd in charaData.BuffDEBuffs)
            {
                var bdData = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(master => master.ID == bd.ID);

                if (bdData.vALUTYPE == BU.EVALUTYPE_BUFFDEBUFF.CHAINFX)
                {
                    // Chain buffs also scale defaultChain, just like the deck bonuses.
                    result += Mathf.RoundToInt(defaultChain * bd.Value);
                }
            }
        }

        return result;
    }

    public float CalcCriticalUp(float defaultrate, CharaData charaData)
    {
        var result = defaultrate;

        if (charaData.BuffDEBuffs.Count != 0)
        {
            foreach (var bd in charaData.BuffDEBuffs)
            {
                var bdData = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(master => master.ID == bd.ID);

                if (bdData.vALUTYPE == BU.EVALUTYPE_BUFFDEBUFF.CRITICALFX)
                {
                    // Critical buffs add Value directly to the rate instead of scaling it.
                    result += bd.Value;
                }
            }
        }

        return result;
    }

    public int GetAmuletSkill_CostDownValue()
    {
        var result = 0;

        foreach (var aData in GameManager.Ins.GetSaveData().currentAmulet)
        {
            var data = GameManager.Ins.amuletMaster.Amulets.Find(a => a.ID == aData.eAMULETID);
            foreach (var av in data.AMULETVALUES)
            {
                if (av.eAMULETYTYPE == EAMULETYTYPE.SKILL_COST)
                {
                    // Every SKILL_COST entry on every equipped amulet is summed, and no amulets
                    // gives 0.
                    result += av.VALUE;
                }
            }
        }

        return result;
    }

    public bool IsInteractable(Transform transform)
    {
        Transform current = transform;

        // Walks up to the root, and any ancestor CanvasGroup with interactable off blocks the
        // check. With no CanvasGroup at all, the result is true.
        while (current != null)
        {
            var cg = current.GetComponent<CanvasGroup>();

            if (cg != null && !cg.interactable)
            {
                return false;
            }

            current = current.parent;
        }

        return true;
    }
}
