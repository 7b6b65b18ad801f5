/*
 * Applies the passive abilities tied to a character's current lacryma at given battle timings, and
 * picks its burst ability. AbilityEffect first skips dead characters. At wave start it may grant a
 * deck bonus. It then filters each listed ability by effect type, by its LAST flag and by its
 * activation condition against the timing and the character's action flags. For each ability that
 * passes, it shows a popup and then applies buffs to the character or debuffs to every living
 * enemy. GetBurstSkill scans the same ability list for burst types.
 */
using CHAR;

namespace ABILITY
{
    public class AbilityEffectManager : SingletonMonoBehaviour<AbilityEffectManager>
    {
        /// <summary>
        /// Each call handles either the LAST abilities or the others, chosen by lasteffect, never
        /// both. The BattleActionManager on bchar supplies the UI status used by every popup this
        /// call shows.
        /// </summary>
        public void AbilityEffect(AM.BattleActionManager battleAction, EBATTLE_TIMING eBATTLE_TIMING, UnityEngine.GameObject bchar = null, bool lasteffect = false)
        {
            CharaData charaData = battleAction.charaData;
            if(charaData.DeathFlg)
            {
                return;
            }
            // Running count of APPOINT_TURN buffs applied during this call, passed as the last
            // argument to SetBuffDebuff. Deck bonus buffs always receive 0, because they are
            // applied before any count is taken.
            int num = 0;
            if(eBATTLE_TIMING == EBATTLE_TIMING.WAVE_START)
            {
                // A bonus qualifies when the lacryma holds at least CardCount magics: CardCount 5
                // qualifies with 6 magics and fails with 4. Only MP-type bonuses apply the mage
                // deck bonus ability, and each qualifying entry applies it again.
                foreach(DeckBosnuTable d in SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find((CHAR.Chara c) => c.ID == charaData.PlayerData.eCHARAID).DECKBONUSs)
                {
                    if(d.CardCount <= charaData.PlayerData.currentLacryma.MagicList.Count && SingletonMonoBehaviour<GameManager>.Ins.deckBonusMaster.DBs.Find(de => de.ID == d.eDECKBONUSID).TYPE == DECK.EDECKBONUSTYPE.MP)
                    {
                        UnityEngine.Debug.Log("デッキボーナススキル発動");
                        Ability ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == EABILITID.AB_MAGE_DECKBONUS);
                        _ = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable;
                        _ = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, nameof(EABILITID.AB_MAGE_DECKBONUS));
                        AM.ShowAbiltyData showAbiltyData = new AM.ShowAbiltyData();
                        showAbiltyData.eABILITID = EABILITID.AB_MAGE_DECKBONUS;
                        showAbiltyData.bcuistatus = bchar.GetComponent<AM.BattleActionManager>().BCUIStatus;
                        battleAction.PopAbilityMessage(showAbiltyData);
                        if(ability.eVALUTYPE == EABILITYTYPE.BUFF)
                        {
                            foreach(BU.BuffDebuffIndividualData item in ability.ABILITY_BUFF_DATAS.eBUFFDEBUFFIDs)
                            {
                                // Deck bonus buffs are always set on the acting character itself.
                                battleAction.SetBuffDebuff(item, battleAction.gameObject, 20f, default(UnityEngine.Vector3?), num);
                            }
                        }
                    }
                }
            }
            foreach(EABILITID abilityId in charaData.PlayerData.currentLacryma.AbilityIds)
            {
                Ability ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == abilityId);
                if(ability == null)
                {
                    continue;
                }
                // Only BUFF and ENEMY_DEBUFF_ALL abilities are handled here. Every other type is
                // skipped, including the burst types that GetBurstSkill picks.
                switch(ability.eVALUTYPE)
                {
                    case EABILITYTYPE.BUFF:
                        break;
                    case EABILITYTYPE.ENEMY_DEBUFF_ALL:
                        break;
                    default:
                        continue;
                }
                AM.ShowAbiltyData showAbiltyData;
                // LAST abilities pass only when lasteffect is true, and all other abilities only
                // when it is false.
                if(lasteffect)
                {
                    if(!ability.LAST)
                    {
                        continue;
                    }
                }
                else if(ability.LAST)
                {
                    continue;
                }

                // Each listed condition binds the ability to one timing plus a state check. A
                // condition not listed here matches no case, so its ability fires at every timing.
                switch(ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION)
                {
                    case EABILITY_ACTIVATION_CONDITION.CRISIS:
                        {
                            if(eBATTLE_TIMING != EBATTLE_TIMING.ALL_TURN_START)
                            {
                                continue;
                            }
                            // Gives the HP percentage. It is truncated to int before the
                            // comparison, so the ability fires only below the threshold. With
                            // CONDITION_VALLUE 50, 49.9% becomes 49 and fires, while exactly 50%
                            // is skipped.
                            float num3 = charaData.currentHp / (float)charaData.Hp * 100f;
                            UnityEngine.Debug.Log("rate:" + num3 + "% VALUE:" + ability.ABILITY_BUFF_DATAS.CONDITION_VALLUE + "%");
                            if(ability.ABILITY_BUFF_DATAS.CONDITION_VALLUE <= (int)num3)
                            {
                                continue;
                            }
                            break;
                        }
                    case EABILITY_ACTIVATION_CONDITION.WAVE_START:
                        if(eBATTLE_TIMING != EBATTLE_TIMING.WAVE_START)
                        {
                            continue;
                        }
                        break;
                    case EABILITY_ACTIVATION_CONDITION.BLOCK:
                        if(eBATTLE_TIMING != EBATTLE_TIMING.ALL_TURN_START)
                        {
                            continue;
                        }

                        // The BLOCK, DODGE, CRITICAL, BLOCK_BREAK, MAGIC_CHAIN and POISON
                        // conditions all read flags from charaData.actionData at turn start.
                        if(!charaData.actionData.BlockFlg)
                        {
                            continue;
                        }
                        break;
                    case EABILITY_ACTIVATION_CONDITION.DODGE:
                        if(eBATTLE_TIMING != EBATTLE_TIMING.ALL_TURN_START)
                        {
                            continue;
                        }

                        if(!charaData.actionData.DodgeFlg)
                        {
                            continue;
                        }
                        break;
                    case EABILITY_ACTIVATION_CONDITION.CRITICAL:
                        if(eBATTLE_TIMING != EBATTLE_TIMING.ALL_TURN_START)
                        {
                            continue;
                        }

                        if(!charaData.actionData.CriticalFlg)
                        {
                            continue;
                        }
                        break;
                    case EABILITY_ACTIVATION_CONDITION.BLOCK_BREAK:
                        if(eBATTLE_TIMING != EBATTLE_TIMING.ALL_TURN_START)
                        {
                            continue;
                        }

                        if(!charaData.actionData.BlockBreakFlg)
                        {
                            continue;
                        }
                        break;
                    case EABILITY_ACTIVATION_CONDITION.MAGIC_CHAIN:
                        if(eBATTLE_TIMING != EBATTLE_TIMING.ALL_TURN_START)
                        {
                            continue;
                        }

                        if(!charaData.actionData.CombChainFlg)
                        {
                            continue;
                        }
                        break;
                    case EABILITY_ACTIVATION_CONDITION.MP_SAVE:
                        // MP_SAVE is the only condition checked at turn end. It fires whenever any
                        // MP remains.
                        if(eBATTLE_TIMING != EBATTLE_TIMING.ALL_TURN_END)
                        {
                            continue;
                        }

                        if(charaData.currentMp == 0)
                        {
                            continue;
                        }
                        break;
                    case EABILITY_ACTIVATION_CONDITION.POISON:
                        if(eBATTLE_TIMING != EBATTLE_TIMING.ALL_TURN_START || !charaData.actionData.PoisonFlg)
                        {
                            continue;
                        }
                        break;
                }

                UnityEngine.Debug.Log("アビリティ発動" + ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION);
                _ = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable;
                _ = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, ability.ID.ToString());
                // The popup is shown before the effect is applied, and only for abilities that
                // passed every filter above.
                showAbiltyData = new AM.ShowAbiltyData();
                showAbiltyData.eABILITID = ability.ID;
                showAbiltyData.bcuistatus = bchar.GetComponent<AM.BattleActionManager>().BCUIStatus;
                battleAction.PopAbilityMessage(showAbiltyData);
                switch(ability.eVALUTYPE)
                {
                    case EABILITYTYPE.BUFF:
                        {
                            foreach(BU.BuffDebuffIndividualData buf in ability.ABILITY_BUFF_DATAS.eBUFFDEBUFFIDs)
                            {
                                // num is incremented before the call, so APPOINT_TURN buffs
                                // receive 1, 2, 3 and so on, while other buffs receive the current
                                // count. For example, buffs A (APPOINT_TURN), B (other) and C
                                // (APPOINT_TURN) get 1, 1 and 2. The count carries on across
                                // abilities within the same call.
                                if(SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find((BU.BuffDebuff b) => b.ID == buf.EBUFFDEBUFFID).ENDTYPE == BU.EENDTYPE.APPOINT_TURN)
                                {
                                    num++;
                                }
                                battleAction.SetBuffDebuff(buf, battleAction.gameObject, 20f, default(UnityEngine.Vector3?), num);
                            }
                            break;
                        }
                    case EABILITYTYPE.ENEMY_DEBUFF_ALL:
                        foreach(BU.BuffDebuffIndividualData item3 in ability.ABILITY_BUFF_DATAS.eBUFFDEBUFFIDs)
                        {
                            // Each debuff goes to every enemy whose DeathFlg is false, through
                            // that enemy's own BattleActionManager, using the two-argument
                            // overload.
                            foreach(UnityEngine.GameObject bCHARENEMY in SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs)
                            {
                                if(!bCHARENEMY.GetComponent<AM.BattleActionManager>().charaData.DeathFlg)
                                {
                                    bCHARENEMY.GetComponent<AM.BattleActionManager>().SetBuffDebuff(item3, bCHARENEMY);
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Walks every ability in the lacryma and keeps the latest burst-type match, so the last
        /// one in AbilityIds wins. It returns null when no ID resolves to a burst ability. The
        /// result is the output of Clone, not the master entry itself.
        /// </summary>
        public Ability GetBurstSkill(CharaData charaData)
        {
            Ability result = null;
            foreach(EABILITID abilityId in charaData.PlayerData.currentLacryma.AbilityIds)
            {
                Ability ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == abilityId);
                if(ability != null)
                {
                    Ability clone = ability.Clone();
                    switch(clone.eVALUTYPE)
                    {
                        case EABILITYTYPE.BURST_BUFF_1:
                        case EABILITYTYPE.BURST_BUFF_2:
                        case EABILITYTYPE.BURST_HEAL:
                        case EABILITYTYPE.BURST_DAMAGE:
                        case EABILITYTYPE.BURST_DRAIN:
                            result = clone;
                            break;
                    }
                }
            }
            return result;
        }
    }
}
