/*
 * Applies amulet effects from a master table to the saved party, its items, magic and currency.
 * GetAmulet records a newly acquired amulet in the amulet UI and the save data and can fire its
 * acquisition effects at once. Other effects run when a caller passes a timing to AmuletEffect, or
 * passes one character's data to AmuletEffectPre at game start. Most dispatchers look up each
 * equipped amulet's master entry by ID, keep only entries whose effect timing matches, and route
 * each of its values by type to a private Effect method. Value-returning helpers adjust a number
 * the caller supplies, such as a shop price or a lacrima gain, and AmuletEffectSelectEventCut can
 * strip negative cutscenes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using QUEST;
using ITEM;
using MAGIC;
using TMPro;
using DG.Tweening;
using CHAR;
using CUT;
using AUDIO;

namespace AMULET
{ 
    /// <summary>
    /// Reached through the singleton's Ins; it holds no fields, so all state read or written lives
    /// in GameManager's save data and master tables.
    /// </summary>
    public class AmuletEffectManager : SingletonMonoBehaviour<AmuletEffectManager>
    {
        //ゲームに装備されているアミュレットに含まれたもの以外を持っているかを確認
        public bool CheckCurrentAmuletDuplication(EAMULETID eAMULETID)
        {
            // Returns true when no equipped amulet has this ID, so true means the ID is free to
            // add; GetAmulet stops when this is false.
            return GameManager.Ins.GetSaveData().currentAmulet.FindIndex(am => am.eAMULETID == eAMULETID) == -1;
        }
        //ゲームに装備されているアミュレットに含まれたもの以外を持っているかを確認
        public bool CheckCurrentAmuletDuplicationAll(List<EAMULETID> eAMULETIDs)
        {
            // Unlike the single-ID check above, this returns true only when every given ID is
            // equipped; an empty list yields true because All over no elements is true.
            var _saveData = GameManager.Ins.GetSaveData();
            //渡された引数が全て持っているアミュレットに含まれているかどうかを返す
            return eAMULETIDs.All(eID => _saveData.currentAmulet.Any(cid => cid.eAMULETID == eID));
        }

        /// <summary>
        /// 未所持のアミュレットかそうでないか
        /// </summary>
        /// <param name="eAMULETID"></param>
        /// <returns></returns>
        public bool CheckCAmuletDuplication(EAMULETID eAMULETID)
        {
            // Checks the acquired-amulet list rather than the equipped list, and returns true when
            // the ID has never been acquired.
            return GameManager.Ins.GetSaveData().AcquiredAmulets.FindIndex(am => am == eAMULETID) == -1;
        }


        //セーブデータに取得情報を持たせる
        public void GetAmulet(EAMULETID eAMULETID)
        {
            var _saveData = GameManager.Ins.GetSaveData();
            // The master entry is needed both to reject unknown IDs and, at the end, to read the
            // effect timing that decides whether acquisition effects fire now.
            var _reference = GameManager.Ins.amuletMaster.Amulets.Find(ae => ae.ID == eAMULETID);
            if (_reference == null)
            {
                Debug.LogError("不正なアミュレットID:" + eAMULETID);
                return;
            }

            // Refuses a second copy of an amulet that is already equipped, so each ID appears at
            // most once among equipped amulets added here.
            if (!CheckCurrentAmuletDuplication(eAMULETID))
            {
                Debug.LogError("重複したアミュレット取得:" + eAMULETID);
                return;
            }

            //アミュレットを保持する
            var _amuletData = new AmuletData();
            _amuletData.eAMULETID = eAMULETID;
            // The slot is the current equipped count, so slots are handed out in append order;
            // with three amulets equipped the new one gets slot 3.
            _amuletData.Slot = _saveData.currentAmulet.Count;

            // The UI object must exist before anything is saved; if it is missing the method
            // returns early, so the amulet is neither shown nor written to the save data.
            GameObject _g_BDUIAll = BDUIManager.Ins.GetUIObject(EUIOBJ.AMULET);
            if (_g_BDUIAll == null)
            {
                Debug.Log("BDUIが存在しない（取得タイミングに不正の可能性あり）");
                return;
            }

            _g_BDUIAll.GetComponent<BDUIAmuletManager>().AddAmulet(_amuletData);

            //随時ではなく、今すぐセーブデータに保持する
            _saveData.SetAmuletInstant(_amuletData);

            // Only the two acquisition timings fire here; amulets of any other timing wait for a
            // caller of AmuletEffect with that timing.
            if (_reference.eFFECT_TIMING == EEFFECT_TIMING.AMULET_GET)
            {
                //随時のアミュレットを起動
                AmuletEffect(EEFFECT_TIMING.AMULET_GET, true);
            }
            if (_reference.eFFECT_TIMING == EEFFECT_TIMING.AMULET_GET_AND_FLOOR_START)
            {
                //随時のアミュレットを起動
                AmuletEffect(EEFFECT_TIMING.AMULET_GET_AND_FLOOR_START, true);
            }
        }

        /// <summary>
        /// Runs every equipped amulet whose master timing equals eFFECTTIMING; amulets with no
        /// master entry are skipped silently. GetFlg is passed true only from the acquisition path.
        /// </summary>
        public void AmuletEffect(EEFFECT_TIMING eFFECTTIMING, bool GetFlg = false)
        {
            var _saveData = GameManager.Ins.GetSaveData();
            foreach (var c_amulet in _saveData.currentAmulet)
            {
                Amulet _reference = GameManager.Ins.amuletMaster.Amulets.Find(ae => ae.ID == c_amulet.eAMULETID);
                if (_reference == null)
                {
                    continue;
                }
                if (_reference.eFFECT_TIMING == eFFECTTIMING)
                {
                    // EnableFlg is set before the values run, so for the two acquisition timings
                    // an amulet fires at most once through this path even if called again; with
                    // GetFlg false the flag is neither read nor set.
                    if(GetFlg)
                    {
                        //GetFlgがオン=アミュレットを取得したとき呼ばれたとき
                        if (c_amulet.EnableFlg)
                        {
                            //すでに呼ばれていたらスルー
                            continue;
                        }
                        //一度だけ呼ばれるフラグを立てる
                        switch (_reference.eFFECT_TIMING)
                        {
                            case EEFFECT_TIMING.AMULET_GET:
                            case EEFFECT_TIMING.AMULET_GET_AND_FLOOR_START:
                                c_amulet.EnableFlg = true;
                                break;
                            default:
                                break;
                        }                        
                    }


                    // Every value of a matching amulet runs in list order, so an amulet with
                    // several values applies them all in one call.
                    foreach (var _amuletvalue in _reference.AMULETVALUES)
                    {
                        switch (_amuletvalue.eAMULETYTYPE)
                        {
                            case EAMULETYTYPE.HPHEAL:
                                EffectHpHeal(_amuletvalue);
                                break;
                            case EAMULETYTYPE.LANTAN:
                                EffectLantan(_amuletvalue);
                                break;
                            case EAMULETYTYPE.MONEY:
                                EffectMoney(_amuletvalue);
                                break;
                            case EAMULETYTYPE.ITEM_SLOT:
                                EffectItemSlot(_amuletvalue);
                                break;
                            case EAMULETYTYPE.LUCKY:
                                EffectLucky(_amuletvalue);
                                break;
                            case EAMULETYTYPE.ATK:
                                EffectAtk(_amuletvalue);
                                break;
                            case EAMULETYTYPE.DEF:
                                EffectDef(_amuletvalue);
                                break;
                            case EAMULETYTYPE.LUC:
                                EffectLuc(_amuletvalue);
                                break;
                            case EAMULETYTYPE.MAXHP:
                            // MAXHP and HPMAX are two names routed to the same handler.
                            case EAMULETYTYPE.HPMAX:
                                EffectMaxHp(_amuletvalue);
                                break;
                            case EAMULETYTYPE.MPMAX:
                                EffectMaxMp(_amuletvalue);
                                break;
                            case EAMULETYTYPE.DODGE:
                                EffectDoge(_amuletvalue);
                                break;
                            case EAMULETYTYPE.MAGIC_HOLDER:
                                EffectMagicHolder(_amuletvalue);
                                break;
                            case EAMULETYTYPE.MAGIC_CHANGE:
                                EffectMagicChange(_amuletvalue);
                                break;
                            case EAMULETYTYPE.MAGIC_ENHANCE:
                                EffectMagicEnhance(_amuletvalue);
                                break;
                            case EAMULETYTYPE.ITEM_ADD:
                                EffectItemAdd(_amuletvalue);
                                break;
                            case EAMULETYTYPE.MAGIC_ENHANCE_ELEMENT:
                                EffectMagicEnhanceElement(_amuletvalue);
                                break;
                            case EAMULETYTYPE.RESURRECTION:
                                EffectResurrection(_amuletvalue);
                                break;
                            case EAMULETYTYPE.START_LACRIMA:
                                EffectStartLacrima(_amuletvalue);
                                break;
                            case EAMULETYTYPE.HPHEAL_PER:
                                EffectHpHealPer(_amuletvalue);
                                break;
                            case EAMULETYTYPE.SKILL_ADD:
                                EffectAddSkill(_amuletvalue);
                                break;
                            // Types without a case here, such as SHOP_DISCOUNT, LACRIMA_ADD and
                            // LUCKY's cutscene use, are handled by the value-returning methods or
                            // AmuletEffectSelectEventCut instead.
                            default:
                                break;
                        }
                    }
                }
            }

            
            //ダンジョン起動時に起動されるやつが優先して実行される
            if (eFFECTTIMING == EEFFECT_TIMING.DUNGEON_START)
            {
                //優先して実行する時点だけ再度ループ
                foreach(var c_amulet in _saveData.currentAmulet)
                {
                    // This second pass runs after the first loop and, unlike it, ignores each
                    // amulet's own timing: any equipped amulet holding an ITEM_ADD_RANDOM value
                    // triggers it on dungeon start.
                    foreach (var _amuletvalue in GameManager.Ins.amuletMaster.Amulets.Find(ae => ae.ID == c_amulet.eAMULETID).AMULETVALUES)
                    {
                        if (_amuletvalue.eAMULETYTYPE == EAMULETYTYPE.ITEM_ADD_RANDOM)
                        {
                            EffectItemAddRandom(_amuletvalue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GameStart時のアミュレットの更新
        /// </summary>
        public void AmuletEffectPre(List<AmuletData> _amuletSlots, ref CHAR.CharaData charaData, bool dungeonAdd = false)
        {
            // Works on the slot list and the single character given, not on the save data's whole
            // party, so a caller can apply game-start bonuses to one character at a time.
            foreach (var c_amulet in _amuletSlots)
            {
                Amulet _reference = GameManager.Ins.amuletMaster.Amulets.Find(ae => ae.ID == c_amulet.eAMULETID);
                if (_reference == null)
                {
                    continue;
                }
                if (_reference.eFFECT_TIMING == EEFFECT_TIMING.DUNGEON_START)
                {
                    foreach (var _amuletvalue in _reference.AMULETVALUES)
                    {
                        // An amulet tied to a character ID applies only to that character; CH_None
                        // means it applies to anyone. The test does not depend on the value, so it
                        // gives the same result for every value of the amulet.
                        if (_reference.eCHARAID != ECHARAID.CH_None && _reference.eCHARAID != charaData.PlayerData.eCHARAID)
                        {
                            continue;
                        }
                        switch (_amuletvalue.eAMULETYTYPE)
                        {
                            case EAMULETYTYPE.MAXHP:
                            case EAMULETYTYPE.HPMAX:
                                EffectMaxHp(_amuletvalue, ref charaData);
                                break;
                            case EAMULETYTYPE.MPMAX:
                                EffectMaxMp(_amuletvalue, ref charaData);
                                break;
                            // These types do nothing in this per-character pass, so listing them
                            // only keeps them out of the default branch.
                            case EAMULETYTYPE.DODGE:
                                break;
                            case EAMULETYTYPE.ITEM_ADD:
                                break;
                            case EAMULETYTYPE.ATK:
                                EffectAtk(_amuletvalue, ref charaData);
                                break;
                            case EAMULETYTYPE.DEF:
                                EffectDef(_amuletvalue, ref charaData);
                                break;
                            case EAMULETYTYPE.LUC:
                                EffectLuc(_amuletvalue, ref charaData);
                                break;
                            case EAMULETYTYPE.MAGIC_HOLDER:
                                EffectMagicHolder(_amuletvalue, ref charaData);
                                break;
                            case EAMULETYTYPE.MAGIC_CHANGE:
                                EffectMagicChange(_amuletvalue, ref charaData);
                                break;
                            case EAMULETYTYPE.MAGIC_ENHANCE:
                                EffectMagicEnhance(_amuletvalue, ref charaData);
                                break;
                            case EAMULETYTYPE.LACRIMA_ADD:
                                break;
                            case EAMULETYTYPE.TEMP_MAGIC:
                                break;
                            case EAMULETYTYPE.MAGIC_ENHANCE_ELEMENT:
                                EffectMagicEnhanceElement(_amuletvalue, ref charaData);
                                break;
                            case EAMULETYTYPE.SHOP_DISCOUNT:
                                break;
                            case EAMULETYTYPE.RESURRECTION:
                                break;
                            case EAMULETYTYPE.SKILL_ADD:
                                // When dungeonAdd is true the skill is not added here.
                                if(dungeonAdd) break;

                                EffectAddSkill(_amuletvalue, ref charaData);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// 随時発動だけど、発動箇所がCutSceneの取得を決定するところ
        /// </summary>
        public List<QUEST.EventCut> AmuletEffectSelectEventCut(List<QUEST.EventCut> eventCuts)
        {
            // An empty list is returned unchanged without reading the save data.
            if (eventCuts.Count == 0)
            {
                return eventCuts;
            }
            var _saveData = GameManager.Ins.GetSaveData();
            foreach (var c_amulet in _saveData.currentAmulet)
            {
                //マスターのデータベース
                Amulet _reference = GameManager.Ins.amuletMaster.Amulets.Find(ae => ae.ID == c_amulet.eAMULETID);
                if (_reference == null)
                {
                    continue;
                }

                foreach (var _amuletvalue in _reference.AMULETVALUES)
                {
                    // Each LUCKY value on each equipped amulet gets its own roll in EffectLucy,
                    // whatever the amulet's timing, so two LUCKY values give two independent
                    // chances to remove negative cuts.
                    if (_amuletvalue.eAMULETYTYPE == EAMULETYTYPE.LUCKY)
                    {
                        eventCuts = EffectLucy(eventCuts, _amuletvalue);
                    }
                }
            }
            return eventCuts;
        }


        /// <summary>
        /// 幸運の効果適応（ネガティヴカットを確率で除外する）
        /// </summary>
        /// <param name="amuletValue">確率</param>
        public List<QUEST.EventCut> EffectLucy(List<QUEST.EventCut> eventCuts, AmuletValue amuletValue)
        {
            Debug.Log("アミュレット効果適応 EffectLucy");
            if (eventCuts.Count == 0)
            {
                return eventCuts;
            }

            // Random.Range with float bounds can return both 0 and 1.
            var F_VALUE_check = UnityEngine.Random.Range(0f, 1f); //確率判定
            Debug.Log("アミュレット効果適応 EffectLucy 確率 amuletValue.F_VALUE" + amuletValue.F_VALUE + "乱数" + F_VALUE_check);
            // Strict greater-than: with F_VALUE 0.3 a roll of 0.25 removes the negative cuts,
            // while a roll of exactly 0.3 does not. F_VALUE 0 never removes and a value above 1
            // always does.
            if (amuletValue.F_VALUE > F_VALUE_check)
            {
                // Negative IDs are gathered first and removed afterwards, because removing from
                // eventCuts inside the foreach over it would throw.
                List<CUT.ECUTID> getCutList = new List<ECUTID>();
                //ネガティヴカットリスト作成
                foreach (QUEST.EventCut cut in eventCuts)
                {
                    // The negative flag comes from the cutscene master, looked up by each cut's
                    // ID.
                    if (GameManager.Ins.cutSceneMaster.CSs.Find(ct => ct.ID == cut.eCUTID).NEGATIVE)
                    {
                        getCutList.Add(cut.eCUTID);
                    }
                }

                foreach (CUT.ECUTID cut in getCutList)
                {
                    Debug.Log("アミュレット効果適応 EffectLucy RemoveCut" + cut);
                    // RemoveAll drops every cut with this ID, so an ID collected twice costs
                    // nothing on the second pass. The list is changed in place and the same
                    // reference is returned.
                    eventCuts.RemoveAll(ct => ct.eCUTID == cut);
                }
            }

            return eventCuts;
        }

        /// <summary>
        /// 固有の効果*引数の数値を計算
        /// </summary>
        /// <param name="effect_Return">調整したい数値と指定のタイミング</param>
        /// <returns></returns>
        public int AmuletEffect_return(AmuletEffect_return effect_Return)
        {
            int _return = effect_Return.GetNum;

            Debug.Log("AmuletEffect_return Before TYPE " + effect_Return.eFFECTTIMING + "NUM : " + effect_Return.GetNum);

            foreach (var c_amulet in GameManager.Ins.GetSaveData().currentAmulet)
            {
                //マスターのデータベース
                Amulet _reference = GameManager.Ins.amuletMaster.Amulets.Find(ae => ae.ID == c_amulet.eAMULETID);
                if (_reference == null)
                {
                    continue;
                }
                if (_reference.eFFECT_TIMING == effect_Return.eFFECTTIMING)
                {
                    foreach (var _amuletvalue in _reference.AMULETVALUES)
                    {
                        switch (_amuletvalue.eAMULETYTYPE)
                        {
                            case EAMULETYTYPE.SHOP_DISCOUNT:
                                // Each discount is computed from the original GetNum and
                                // overwrites _return, so discounts do not stack: with two discount
                                // values the last one in amulet order wins.
                                _return = EffectShopDiscount(effect_Return, _amuletvalue);
                                break;
                        }
                    }
                }
            }
            Debug.Log("AmuletEffect_return After" + _return);
            return _return;
        }

        /// <summary>
        /// 固有の効果*引数の数値を計算
        /// </summary>
        /// <param name="effect_Return">調整したい数値と指定のタイミング</param>
        /// <returns></returns>
        public int AmuletEffect_return_Get(AmuletEffect_return effect_Return)
        {
            int _return = effect_Return.GetNum;

            Debug.Log("AmuletEffect_return Before TYPE " + effect_Return.eFFECTTIMING + "NUM : " + effect_Return.GetNum);
            var _saveData = GameManager.Ins.GetSaveData();
            var F_VALUE = 0f;
            foreach (var c_amulet in _saveData.currentAmulet)
            {
                //マスターのデータベース
                Amulet _reference = GameManager.Ins.amuletMaster.Amulets.Find(ae => ae.ID == c_amulet.eAMULETID);
                if (_reference == null)
                {
                    continue;
                }
                if (_reference.eFFECT_TIMING == effect_Return.eFFECTTIMING)
                {
                    foreach (var _amuletvalue in _reference.AMULETVALUES)
                    {
                        switch (_amuletvalue.eAMULETYTYPE)
                        {
                            case EAMULETYTYPE.LACRIMA_ADD:
                                // Fractions add before rounding; two amulets at 0.25 each give
                                // 0.5.
                                F_VALUE += _amuletvalue.F_VALUE;
                                break;
                        }
                    }
                }
            }
            Debug.Log("AmuletEffect_return After" + _return);
            // The bonus rounds up; with a summed fraction of 0.5 and GetNum 7, Ceil(3.5) is 4 and
            // the method returns 4 + 7 = 11. With no matching amulet the fraction stays 0 and the
            // base amount comes back unchanged.
            _return = (int)Mathf.Ceil(F_VALUE * effect_Return.GetNum);

            return _return + effect_Return.GetNum;
        }

        //各回復量の処理
        private void EffectStartLacrima(AmuletValue amulet)
        {
            LacrimaData _lacrimaData = new LacrimaData();
            _lacrimaData.eLACRIMAID = LA.ELACRIMAID.LIFE;
            var _g_BDUIAll = BDUIManager.Ins.GetUIObject(EUIOBJ.LACRIMA);
            _lacrimaData.Number = amulet.VALUE;

            _g_BDUIAll.GetComponent<BDUILacrimaManager>().GetLacrima(_lacrimaData, EFFECTTYPE.INCREMENT);
        }

        /// <summary>
        /// ジュエル取得
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectMoney(AmuletValue amulet)
        {
            // Adds VALUE straight to the saved jewel count.
            GameManager.Ins.GetSaveData().JEWEL += amulet.VALUE;
        }

        /// <summary>
        /// アイテムスロット増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectItemSlot(AmuletValue amulet)
        {
            // The item UI is refreshed right after the slot count changes so the new slot count is
            // shown.
            GameManager.Ins.GetSaveData().itemSlot += amulet.VALUE;
            BDUIItemManager.Ins.ItemSlotUpdate();
        }

        /// <summary>
        /// 全パーティの現在HPを増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectHpHeal(AmuletValue amulet)
        {
            foreach (var c in GameManager.Ins.GetSaveData().charaDatas)
            {
                if (!c.DeathFlg)
                {
                    //アミュレット取得により回復 = 
                    //更新前のHP+回復量が、更新前最大HPを超えなければ・・・・回復直してよし
                    if ((c.Hp <= c.currentHp + amulet.VALUE))
                    {
                        c.currentHp = c.Hp;
                        continue;
                    }
                    c.currentHp += amulet.VALUE;
                }
            }

        }
        /// <summary>
        /// 全パーティの現在HPを増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectHpHealPer(AmuletValue amulet)
        {
            foreach (var C in GameManager.Ins.GetSaveData().charaDatas)
            {
                if (!C.DeathFlg)
                {
                    //アミュレット取得により回復 = 
                    //更新前のHP+回復量が、更新前最大HPを超えなければ・・・・回復直してよし
                    int _getHp = Mathf.RoundToInt((C.Hp * amulet.F_VALUE));


                    if ((C.currentHp + _getHp <= C.Hp))
                    {
                        C.currentHp += _getHp;
                    }
                    else
                    {
                        C.currentHp = C.Hp;
                    }

                    // Only the status prefab whose CharaSEQ matches this character plays the HP
                    // glow.
                    BDUIManager.Ins.GetBDUIStatusPrefabs().ForEach(s =>
                    {
                        if (s.GetComponent<BDUIStatusManager>().CharaSEQ == C.SEQ)
                        {
                            s.GetComponent<BDUIStatusManager>().GlowHp();
                        }
                    });
                }
            }
            // Sound and screen effect play once after the loop, even when every character was dead
            // and nobody healed.
            AudioManager.Ins.PlaySE(ESE.REST_HEAL);
            GameManager.Ins.SetProcessing(GameManager.Ins.systemVariableMaster.ScreenCut.HEAL_VOLUMEPARMS, GameManager.ECAMERATYPE.EMAINCAMERA, false);
        }

        /// <summary>
        /// 死亡しているパーティを蘇生し、現在HPを増加
        /// パーセント回復
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectResurrection(AmuletValue amulet)
        {
            var _saveData = GameManager.Ins.GetSaveData();
            var _status = BDUIManager.Ins.GetBDUIStatusPrefabs();
            foreach (var C in _saveData.charaDatas)
            {
                //死んでたら。死んでなかったらそのまま。
                if (C.DeathFlg)
                {
                    //蘇生系
                    C.DeathFlg = false;

                    var _c_vertexcolor = GameManager.Ins.systemVariableMaster.SystemColor.SystemMgaiColorDisable;
                    // The status list is indexed directly by SEQ here, while the glow below
                    // matches on CharaSEQ, so SEQ must be a valid index into the status prefab
                    // list.
                    _status[C.SEQ].GetComponent<BDUIStatusManager>().FaceColorChange(_c_vertexcolor);
                    //アミュレット取得により回復 = 
                    //最大HPの何％か


                    int _getHp = Mathf.RoundToInt((C.Hp * amulet.F_VALUE));

                    //更新前のHP+回復量が、更新前最大HPを超えなければ・・・・回復直してよし
                    if ((C.currentHp + _getHp <= C.Hp))
                    {
                        C.currentHp += _getHp;
                    }
                    else
                    {
                        C.currentHp = C.Hp;
                    }

                    BDUIManager.Ins.GetBDUIStatusPrefabs().ForEach(s =>
                    {
                        if (s.GetComponent<BDUIStatusManager>().CharaSEQ == C.SEQ)
                        {
                            s.GetComponent<BDUIStatusManager>().GlowHp();
                        }
                    });
                }
            }
            AudioManager.Ins.PlaySE(ESE.REST_HEAL);
            GameManager.Ins.SetProcessing(GameManager.Ins.systemVariableMaster.ScreenCut.HEAL_VOLUMEPARMS, GameManager.ECAMERATYPE.EMAINCAMERA, false);
        }

        /// <summary>
        /// ランタンの現在地を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectLantan(AmuletValue amulet)
        {
            // Adds VALUE to the current dungeon's lantern value with no upper limit.
            GameManager.Ins.GetSaveData().currentDungeon.CurrentLantan += amulet.VALUE;
        }
        /// <summary>
        /// 全パーティの「LUCK」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectLucky(AmuletValue amulet)
        {
            foreach (var c in GameManager.Ins.GetSaveData().charaDatas)
            {
                // Raises Luc for every character, whether alive or dead, the same as EffectLuc.
                c.Luc += amulet.VALUE;
            }
        }

        /// <summary>
        /// 全パーティの「ATK」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectAtk(AmuletValue amulet)
        {
            foreach (var c in GameManager.Ins.GetSaveData().charaDatas)
            {
                c.Atk += amulet.VALUE;
            }
        }
        /// <summary>
        /// 全パーティの「Def」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectDef(AmuletValue amulet)
        {
            foreach (var c in GameManager.Ins.GetSaveData().charaDatas)
            {
                c.Def += amulet.VALUE;
            }
        }
        /// <summary>
        /// 全パーティの「LUC」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectLuc(AmuletValue amulet)
        {
            foreach (var c in GameManager.Ins.GetSaveData().charaDatas)
            {
                c.Luc += amulet.VALUE;
            }
        }



        /// <summary>
        /// 指定キャラの「ATK」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectAtk(AmuletValue amulet, ref CharaData charaData)
        {
            charaData.Atk += amulet.VALUE;
        }
        /// <summary>
        /// 指定キャラの「Def」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectDef(AmuletValue amulet, ref CharaData charaData)
        {
            charaData.Def += amulet.VALUE;
        }
        /// <summary>
        /// 指定キャラの「LUC」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectLuc(AmuletValue amulet, ref CharaData charaData)
        {
            charaData.Luc += amulet.VALUE;
        }


        /// <summary>
        /// Raises maximum HP; current HP rises by the same amount only for a living character, so a
        /// dead one keeps its current HP.
        /// </summary>
        private void EffectMaxHp(AmuletValue amulet, ref CharaData charaData)
        {

            charaData.Hp += amulet.VALUE;

            if (charaData.DeathFlg) return;
            charaData.currentHp += amulet.VALUE;
        }
        /// <summary>
        /// 全パーティの「MAXHP」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectMaxHp(AmuletValue amulet)
        {
            foreach (var C in GameManager.Ins.GetSaveData().charaDatas)
            {
                // Maximum HP rises for every character, dead or alive, and current HP rises only
                // for living ones.
                C.Hp += amulet.VALUE;

                if (C.DeathFlg) continue;
                C.currentHp += amulet.VALUE;
            }
        }
        /// <summary>
        /// 全パーティの「MAXMP」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectMaxMp(AmuletValue amulet)
        {
            // Unlike the HP version, MP and current MP rise for every character with no death
            // check.
            foreach (var C in GameManager.Ins.GetSaveData().charaDatas)
            {
                C.Mp += amulet.VALUE;
                C.currentMp += amulet.VALUE;
            }
        }

        /// <summary>
        /// 指定キャラの「MAXMP」的な部分を増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectMaxMp(AmuletValue amulet, ref CharaData charaData)
        {
            charaData.Mp += amulet.VALUE;
            charaData.currentMp += amulet.VALUE;
        }

        /// <summary>
        /// アイテム付与
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectItemAdd(AmuletValue amulet)
        {
            SaveData _saveData = GameManager.Ins.GetSaveData();
            // Each listed item is handed to SetItem once, with no slot-limit check in this method.
            foreach (var _itemdata in amulet.EITEMIDs)
            {
                _saveData.SetItem(_itemdata);
            }
        }
        /// <summary>
        /// アイテムを指定回数取得するかもしれない（ダンジョン起動時限定）
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectItemAddRandom(AmuletValue amulet)
        {
            SaveData _saveData = GameManager.Ins.GetSaveData();
            // VALUE is a number of attempts; each attempt adds one item only while the item count
            // is below itemSlot, and a skipped attempt is not retried.
            for (int i = 0; i < amulet.VALUE; i++)
            {
                if (_saveData.itemDatas.Count < _saveData.itemSlot)
                {
                    // The item is chosen by an index from FTDRandom.Range(0, Count) into EITEMIDs.
                    int ran = FTDRandom.Range(0, amulet.EITEMIDs.Count);
                    _saveData.SetItem(amulet.EITEMIDs[ran]);
                }
            }
        }

        /// <summary>
        /// スキルを付与
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectAddSkill(AmuletValue amulet)
        {
            SaveData _saveData = GameManager.Ins.GetSaveData();
            foreach (var _chara in _saveData.charaDatas)
            {
                // The skill goes through SetAbility onto every party member's current lacryma.
                _saveData.SetAbility(_chara.PlayerData.currentLacryma, amulet.ADD_SKILL);
            }
        }

        /// <summary>
        /// スキルを付与
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectAddSkill(AmuletValue amulet, ref CharaData C)
        {
            SaveData _saveData = GameManager.Ins.GetSaveData();
            // Adds the skill ID straight to this character's ability list rather than going
            // through SetAbility.
            C.PlayerData.currentLacryma.AbilityIds.Add(amulet.ADD_SKILL);
        }

        /// <summary>
        /// 敵の攻撃回避率が増加
        /// </summary>
        /// <param name="amulet"></param>
        private void EffectDoge(AmuletValue amulet)
        {
            SaveData _saveData = GameManager.Ins.GetSaveData();
        }

        /// <summary>
        /// ラクリマ取得
        /// </summary>
        /// <param name="amulet"></param>
        public int EffectLacrimaAdd(AmuletEffect_return effect_Return, AmuletValue amulet)
        {
            int _increaseNum = 0;
            SaveData _saveData = GameManager.Ins.GetSaveData();

            _increaseNum = (int)Mathf.Ceil(amulet.F_VALUE * effect_Return.GetNum);

            Debug.Log("ラクリマ取得量アップ　効果の計算　元のラクリマ数：" + effect_Return.GetNum + "  増加割合" + amulet.F_VALUE + "  増加したラクリマ数" + _increaseNum);

            return _increaseNum + effect_Return.GetNum;
        }
        /// <summary>
        /// ショップ商品の代金、下がってたら嬉しいんだけどなぁ
        /// </summary>
        /// <param name="amulet"></param>
        public int EffectShopDiscount(AmuletEffect_return effect_Return, AmuletValue amulet)
        {
            int _return = 0;
            SaveData _saveData = GameManager.Ins.GetSaveData();
            // The discount rounds up, so the price rounds down: GetNum 100 at 0.25 returns 75, and
            // at 0.125 the discount Ceil(12.5) is 13 and it returns 87.
            float returnFloat = amulet.F_VALUE * effect_Return.GetNum;
            _return = effect_Return.GetNum - (int)Mathf.Ceil(returnFloat);

            Debug.Log("ショップ割引　効果の計算　元のラクリマ数：" + effect_Return.GetNum + "  割引割合" + amulet.F_VALUE + "  割引したラクリマ数" + _return);

            return _return;
        }
        /// <summary>
        /// Swaps one magic for another on the given character's current lacryma; if the base magic
        /// is absent it logs and changes nothing.
        /// </summary>
        private void EffectMagicChange(AmuletValue amuletvalue, ref CharaData charaData)
        {
            //交換前の魔法がない
            if (charaData.PlayerData.currentLacryma.MagicList.FindIndex(ml => ml.EMAGICID == amuletvalue.MagicChange.BaseMagic) == -1)
            {
                Debug.Log("アミュレットマスター設定エラー　置換元の魔法が見つからないよ");
                return;
            }
            MagicSlotData _magicDataCharacter = new MagicSlotData();
            _magicDataCharacter.EMAGICID = amuletvalue.MagicChange.ChangeMagic;
            _magicDataCharacter.UID = charaData.PlayerData.GetMagicUid();
            // The new magic, with a fresh UID from GetMagicUid, is added first; the base entry is
            // then found again on the updated list and only its first match is removed.
            GameManager.Ins.GetSaveData().SetMagic(charaData.PlayerData.currentLacryma, _magicDataCharacter);

            //下位互換で消しておした
            charaData.PlayerData.currentLacryma.MagicList.RemoveAt(charaData.PlayerData.currentLacryma.MagicList.FindIndex(ml => ml.EMAGICID == amuletvalue.MagicChange.BaseMagic));
        }
        /// <summary>
        /// Same swap as above but always on the main character from GetMainCharaData, not on every
        /// party member.
        /// </summary>
        private void EffectMagicChange(AmuletValue amuletvalue)
        {
            CHAR.CharaData C = GameManager.Ins.GetSaveData().GetMainCharaData();
            //交換前の魔法がない
            if (C.PlayerData.currentLacryma.MagicList.FindIndex(ml => ml.EMAGICID == amuletvalue.MagicChange.BaseMagic) == -1)
            {
                Debug.Log("アミュレットマスター設定エラー　置換元の魔法が見つからないよ");
                return;
            }
            MagicSlotData _magicDataCharacter = new MagicSlotData();
            _magicDataCharacter.EMAGICID = amuletvalue.MagicChange.ChangeMagic;
            _magicDataCharacter.UID = C.PlayerData.GetMagicUid();
            GameManager.Ins.GetSaveData().SetMagic(C.PlayerData.currentLacryma, _magicDataCharacter);

            C.PlayerData.currentLacryma.MagicList.RemoveAt(C.PlayerData.currentLacryma.MagicList.FindIndex(ml => ml.EMAGICID == amuletvalue.MagicChange.BaseMagic));
        }

        /// <summary>
        /// Adds each magic in eX_MAGIC_LIST to the character's current lacryma, each with its own
        /// UID from GetMagicUid.
        /// </summary>
        private void EffectMagicHolder(AmuletValue amuletvalue, ref CharaData charaData)
        {
            foreach (var _emagicid in amuletvalue.eX_MAGIC_LIST)
            {
                MagicSlotData _magicData = new MagicSlotData();
                _magicData.EMAGICID = _emagicid;
                _magicData.UID = charaData.PlayerData.GetMagicUid();
                GameManager.Ins.GetSaveData().SetMagic(charaData.PlayerData.currentLacryma, _magicData);
            }
        }
        /// <summary>
        /// Targets only the main character, as the magic-change overload does.
        /// </summary>
        private void EffectMagicHolder(AmuletValue amuletvalue)
        {
            CHAR.CharaData C = GameManager.Ins.GetSaveData().GetMainCharaData();
            foreach (var _emagicid in amuletvalue.eX_MAGIC_LIST)
            {
                MagicSlotData _magicData = new MagicSlotData();
                _magicData.EMAGICID = _emagicid;
                _magicData.UID = C.PlayerData.GetMagicUid();
                GameManager.Ins.GetSaveData().SetMagic(C.PlayerData.currentLacryma, _magicData);
            }
        }

        /// <summary>
        /// Adds each listed boost to every magic slot with a matching ID; entries for the same ID
        /// stack, and a slot whose ID appears in no entry is left as is.
        /// </summary>
        private void EffectMagicEnhance(AmuletValue amuletvalue, ref CharaData charaData)
        {

            foreach (var _exmagvalue in amuletvalue.eX_MAGVALUE)
            {
                //プレイヤー = 本人
                foreach (var md in charaData.PlayerData.currentLacryma.MagicList)
                {
                    if (_exmagvalue.eMAGICID == md.EMAGICID)
                    {
                        //魔法強化する
                        md.Value += _exmagvalue.Value;
                    }
                }
            }
        }
        /// <summary>
        /// Same as the ref overload, applied to every character in the save data in turn.
        /// </summary>
        private void EffectMagicEnhance(AmuletValue amuletvalue)
        {
            SaveData _saveData = GameManager.Ins.GetSaveData();

            foreach (var C in _saveData.charaDatas)
            {
                foreach (var _exmagvalue in amuletvalue.eX_MAGVALUE)
                {
                    //プレイヤー = 本人
                    foreach (var md in C.PlayerData.currentLacryma.MagicList)
                    {
                        if (_exmagvalue.eMAGICID == md.EMAGICID)
                        {
                            //魔法強化する
                            md.Value += _exmagvalue.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定属性の魔法を強化する
        /// </summary>
        private void EffectMagicEnhanceElement(AmuletValue amuletvalue, ref CharaData charaData)
        {
            foreach (var _exMagElement in amuletvalue.eX_MAG_ELEMENT_VALUEs)
            {
                //プレイヤー = 本人
                foreach (var msd in charaData.PlayerData.currentLacryma.MagicList)
                {

                    MAGIC.Magic _magic = GameManager.Ins.magicMaster.MAGICs.Find(mg => mg.ID == msd.EMAGICID);
                    //魔法の属性が一致し
                    if (_exMagElement.eELEMENT == _magic.ELEMENT)
                    {
                        //特殊属性じゃないからセーフ / 特殊属性だったので攻撃魔法だったら効果適用する
                        if (_magic.ELEMENT != COMDATA.EELEMENT.NONE || _magic.TYPE == MAGIC.EMAGICTYPE.ATTACK)
                        {
                            //魔法強化する
                            msd.Value += _exMagElement.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定属性の魔法を強化する
        /// </summary>
        private void EffectMagicEnhanceElement(AmuletValue amuletvalue)
        {
            foreach (var C in GameManager.Ins.GetSaveData().charaDatas)
            {

                foreach (var _exMagElement in amuletvalue.eX_MAG_ELEMENT_VALUEs)
                {
                    //プレイヤー = 本人
                    foreach (var msd in C.PlayerData.currentLacryma.MagicList)
                    {

                        MAGIC.Magic _magic = GameManager.Ins.magicMaster.MAGICs.Find(mg => mg.ID == msd.EMAGICID);
                        //魔法の属性が一致し
                        if (_exMagElement.eELEMENT == _magic.ELEMENT)
                        {
                            //特殊属性じゃないからセーフ / 特殊属性だったので攻撃魔法だったら効果適用する
                            if (_magic.ELEMENT != COMDATA.EELEMENT.NONE || _magic.TYPE == MAGIC.EMAGICTYPE.ATTACK)
                            {
                                //魔法強化する
                                msd.Value += _exMagElement.Value;
                            }
                        }
                    }
                }
            }
        }
    }
}
