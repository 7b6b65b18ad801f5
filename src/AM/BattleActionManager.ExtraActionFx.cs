/*
 * Gives a battler an extra action and plays its hit, dash and crack effects. DoExtraAction reads
 * the entry at _actionControllCount - 1 in ActionCoSEQ.ASEQ and works out a bonus kind from its
 * magic or its ExMagic. For the CH_Lucy player with a qualifying buff, the bonus is STAR instead.
 * It then builds a SelectMagic, either from a matching deck card or from a fixed STAR magic, and
 * inserts it at _actionControllCount. OnDamageEffect picks a reaction animation, dash particles
 * and, for enemies, a punch shake from the damage type, and sets _onDamage. It then starts
 * WaitForIt with the same delay; that coroutine clears _onDamage, restores the sprite colour and
 * sets the idle or guard trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using COMDATA;
using MAGIC;
using CHAR;
using AUDIO;
using SYS;
using BU;

namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {
        //イベントの時だけ実行して、アクションを確保
        public void DoExtraAction()
        {
            // Enemy-side battlers never get extra actions.
            if (charaData.eCHARATYPE == ECHARATYPE.ENEMY) { return; }

            // The extra action is always aimed at the enemy side further down, so it is not built
            // when no enemy is alive.
            var liveEnemyCount = SingletonMonoBehaviour<BattleManager>.Ins.LiveEnemySEQs.Count;
            if (liveEnemyCount == 0) { return; }

            // The entry at _actionControllCount - 1 is the one the extra action follows, because
            // the insert further down goes at _actionControllCount. This empty check keeps that
            // read off an empty list.
            if (ActionCoSEQ.ASEQ.Count == 0) { return; }

            // This return comes before the CH_Lucy check, so even the STAR path needs the slot to
            // carry a non-null ExMagic.
            if (ActionCoSEQ.ASEQ[_actionControllCount - 1].magicSlotData.ExMagic == null) { return; }

            // The magic's own EXACTION wins, and the ExMagic's eSINGULAR is used only when that is
            // NONE. Any eSINGULAR outside the three EX_ACTION cases leaves exAction at NONE.
            var exAction = ActionCoSEQ.ASEQ[_actionControllCount - 1].magic.EXACTION;

            if (exAction == MAGIC.EEXACTION.NONE)
            {
                switch (ActionCoSEQ.ASEQ[_actionControllCount - 1].magicSlotData.ExMagic.eSINGULAR)
                {
                    case MAGIC.ESINGULAR.EX_ACTION_NORMAL:
                        exAction = MAGIC.EEXACTION.NORMAL;
                        break;
                    case MAGIC.ESINGULAR.EX_ACTION_BLOCK:
                        exAction = MAGIC.EEXACTION.BLOCK;
                        break;
                    case MAGIC.ESINGULAR.EX_ACTION_MAGIC:
                        exAction = MAGIC.EEXACTION.MAGIC;
                        break;
                }
            }

            // Holds the buff that turned exAction into STAR in the loop below; the STAR branch
            // reads its ID to choose the magic.
            BUFFDEBUFF Lucy = null;
            // ルーシーの特殊条件　星座ランダム
            if (charaData.PlayerData.eCHARAID == CHAR.ECHARAID.CH_Lucy && exAction == MAGIC.EEXACTION.NONE && ActionCoSEQ.ASEQ[_actionControllCount - 1].magic.ELEMENT == COMDATA.EELEMENT.NONE && ActionCoSEQ.ASEQ[_actionControllCount - 1].magic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.NONE)
            {
                // Scans the buffs in list order. The first one whose ID is in 8008..8017 and whose
                // TURN is nonzero switches the bonus to STAR. Example: buffs 8005 (turn 3), 8010
                // (turn 0), 8012 (turn 2) pick 8012, because 8010 is skipped for having TURN 0.
                foreach (var buff in charaData.BuffDEBuffs)
                {
                    var bdid = (int)buff.ID;
                    if (8008 <= bdid && bdid <= 8017)
                    {
                        if (buff.TURN != 0)
                        {
                            exAction = MAGIC.EEXACTION.STAR;
                            Lucy = buff;
                        }
                    }
                    // exAction is NONE when this branch starts, so this only becomes true on the
                    // buff just matched. That buff alone has its TURN set to 0, so it cannot
                    // trigger again, and the scan stops.
                    if (exAction != MAGIC.EEXACTION.NONE)
                    {
                        //ターン0で0にしておく
                        buff.TURN = 0;
                        break;
                    }
                }
            }

            // No bonus kind from the magic, the ExMagic or the buff scan, so nothing is inserted
            // and nothing is shown.
            if (exAction == MAGIC.EEXACTION.NONE) { return; }

            // magicSlotData becomes the slot of the inserted action; selectedMagic is the deck
            // card it copies from on the card path.
            MagicSlotData magicSlotData = new MagicSlotData();
            MagicSlotData selectedMagic = new MagicSlotData();

            SelectMagic exActionSelectedMagic = new SelectMagic();


            // For card bonuses, a real card is drawn from CurrentDeck; STAR instead builds a fixed
            // magic and leaves the deck alone.
            if (exAction != MAGIC.EEXACTION.STAR)
            {
                if (charaData.PlayerData.CurrentDeck.Count == 0) { return; }


                int index = 0;
                MagicSlotData data = null;
                bool found = false;

                // Picks the first card in deck order that matches the bonus kind. NORMAL needs no
                // element and no main kind, BLOCK needs the BLOCK main kind, and MAGIC needs an
                // element and no main kind. index ends at the matched card's position.
                foreach (var searchdata in charaData.PlayerData.CurrentDeck)
                {
                    data = searchdata;

                    // Each deck card is resolved against the master magic list by EMAGICID to read
                    // its ELEMENT and MAIN_MAGICKIND.
                    Magic magic =
                        SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs
                        .Find(m => m.ID == data.EMAGICID);


                    switch (exAction)
                    {
                        case MAGIC.EEXACTION.NORMAL:
                            if (magic.ELEMENT == EELEMENT.NONE && magic.MAIN_MAGICKIND == EMAGICKIND.NONE)
                            {
                                found = true;
                            }

                            break;

                        case MAGIC.EEXACTION.BLOCK:
                            if (magic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.BLOCK)
                            {
                                found = true;
                            }
                            break;

                        case MAGIC.EEXACTION.MAGIC:
                            if (magic.ELEMENT != EELEMENT.NONE && magic.MAIN_MAGICKIND == EMAGICKIND.NONE)
                            {
                                found = true;
                            }
                            break;
                    }

                    if (found) { break; }

                    index++;
                }

                // No card of the wanted kind means an early return, with the deck unchanged and no
                // action inserted.
                if (!found) { return; }

                // Example: with a deck of [MAGIC-type, NORMAL-type, NORMAL-type] and a NORMAL
                // bonus, index is 1 and the second card is used.
                selectedMagic = charaData.PlayerData.CurrentDeck[index];

                // The new slot keeps the card's ID, Value, ExMagic and UID. Count and Turn restart
                // at 0, and Seq is set to this battler.
                magicSlotData.EMAGICID = selectedMagic.EMAGICID;
                magicSlotData.Value = selectedMagic.Value;
                magicSlotData.Count = 0;
                magicSlotData.Turn = 0;
                magicSlotData.ExMagic = selectedMagic.ExMagic;
                magicSlotData.EmptyFlg = false;
                magicSlotData.AnimationFlg = true;

                magicSlotData.Seq = charaData.SEQ;
                // After this copy the card is taken out of CurrentDeck at index, so it is spent by
                // the extra action.
                magicSlotData.UID = selectedMagic.UID;

                //既存から削除
                charaData.PlayerData.CurrentDeck.RemoveAt(index);

                //SelectedMagicに登録
                exActionSelectedMagic.magic = new MAGIC.Magic();

                // The placeholder Magic created just above is replaced by the master entry
                // matching the copied ID, built with CloneMagic and the card's ExMagic.
                exActionSelectedMagic.magic =
                    _magicMaster.MAGICs
                    .Find(mg => mg.ID == magicSlotData.EMAGICID).CloneMagic(magicSlotData.ExMagic);

                // This value is overwritten on the next step, so the inserted action always
                // targets ECHARATYPE.ENEMY.
                exActionSelectedMagic.currentTarget = charaData.eCHARATYPE;

                //10/26テスト現状は全部敵に対応
                exActionSelectedMagic.currentTarget = ECHARATYPE.ENEMY;

                // The current CT targets are taken from the battle's TempBattleData, so the extra
                // action aims where the battle data currently points.
                exActionSelectedMagic.CTEnemySEQ = SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CTEnemySEQ;
                exActionSelectedMagic.CTPartySEQ = SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CTPartySEQ;
                // The fresh MagicSlotData is replaced at once by the slot built above, and exMagic
                // mirrors that slot's ExMagic.
                exActionSelectedMagic.magicSlotData = new MagicSlotData();
                exActionSelectedMagic.magicSlotData = magicSlotData;
                exActionSelectedMagic.exMagic = magicSlotData.ExMagic;
            }
            else
            {
                //ターン計算はシステムバフに任せて、魔法はそのまま発動させる
                switch (Lucy.ID)
                {
                    // Maps the buff found in the scan to its matching Ex magic. A buff ID not
                    // listed here leaves EMAGICID at whatever a new MagicSlotData holds.
                    case EBUFFDEBUFFID.BD_ExLeo:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExLeo;
                        break;
                    case EBUFFDEBUFFID.BD_ExAquarius:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExAquarius;
                        break;
                    case EBUFFDEBUFFID.BD_ExAries:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExAries;
                        break;
                    case EBUFFDEBUFFID.BD_ExBargo:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExBargo;
                        break;
                    case EBUFFDEBUFFID.BD_ExCancer:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExCancer;
                        break;
                    case EBUFFDEBUFFID.BD_ExGemini:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExGemini;
                        break;
                    case EBUFFDEBUFFID.BD_ExSajitarius:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExSajitarius;
                        break;
                    case EBUFFDEBUFFID.BD_ExScorpion:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExScorpion;
                        break;
                    case EBUFFDEBUFFID.BD_ExTaurus:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExTaurus;
                        break;
                    case EBUFFDEBUFFID.BD_ExCapricorn:
                        magicSlotData.EMAGICID = MAGIC.EMAGICID.MG_ExCapricorn;
                        break;
                }

                // The STAR slot has no deck card behind it: Value 0, an empty new ExMagic and a
                // fixed UID instead of a card UID.
                magicSlotData.Value = 0;
                magicSlotData.Count = 0;
                magicSlotData.Turn = 0;
                magicSlotData.ExMagic = new ExMagic();
                magicSlotData.EmptyFlg = false;
                magicSlotData.AnimationFlg = true;

                magicSlotData.Seq = charaData.SEQ;
                // Every STAR action gets the same UID, 999, unlike card actions, which keep the
                // UID of the card they came from.
                magicSlotData.UID = 999;

                //SelectedMagicに登録
                exActionSelectedMagic.magic = new MAGIC.Magic();

                exActionSelectedMagic.magic =
                    _magicMaster.MAGICs
                    .Find(mg => mg.ID == magicSlotData.EMAGICID).CloneMagic(magicSlotData.ExMagic);

                // As on the card path, the ENEMY assignment below decides the final target.
                exActionSelectedMagic.currentTarget = charaData.eCHARATYPE;

                //10/26テスト現状は全部敵に対応
                exActionSelectedMagic.currentTarget = ECHARATYPE.ENEMY;

                // CT targets come from TempBattleData here too, the same as on the card path.
                exActionSelectedMagic.CTEnemySEQ = SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CTEnemySEQ;
                exActionSelectedMagic.CTPartySEQ = SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CTPartySEQ;
                exActionSelectedMagic.magicSlotData = new MagicSlotData();
                exActionSelectedMagic.magicSlotData = magicSlotData;
                exActionSelectedMagic.exMagic = magicSlotData.ExMagic;

            }


            //行動の追加
            ActionCoSEQ.ASEQ.Insert(_actionControllCount, exActionSelectedMagic);

            //EX発動メッセージ
            if (exAction != MAGIC.EEXACTION.STAR)
            {
                // By this point the action has been inserted at _actionControllCount, right after
                // the entry read above, and every later entry has moved back one place. The pop-up
                // text comes from the INPUT string table under the extra-action key.
                var str = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_EXTRA_ACTION.ToString());
                // Besides the text, the two pop-ups differ only in the fifth argument: 0 here and
                // 0.4f for STAR.
                StartCoroutine(PopOther(charaData.eCHARATYPE, charaData.SEQ, str, EMAGICKIND.NONE, 0, 10, 1.8f, 26,	0.05f));

                // A short 0.025 hit stop is run for card-based extra actions only; the STAR branch
                // starts none.
                StartCoroutine(CoHitStop(0.025f));
            }
            else
            {
                // STAR actions use their own localized text key instead of the normal extra-action
                // key.
                var str = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_EXTRA_ACTION_STAR.ToString());
                StartCoroutine(PopOther(charaData.eCHARATYPE, charaData.SEQ, str, EMAGICKIND.NONE, 0.4f, 10, 1.8f, 26, 0.05f));


            }


            //FXの表示 解禁
            SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(_battleActionManagerVariable.ExtraActionFX,
                                gameObject.transform,
                                Vector3.zero);

            //メッセージをだして
            SingletonMonoBehaviour<BattleManager>.Ins.ShowExActionMessage(_actionControllCount, exActionSelectedMagic.magic);


            //効果音
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_dash);
            // Between these branches and this line, the extra-action FX, the BattleManager message
            // and the first sound effect run the same way for card and STAR actions.
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_twinkl);
        }


        /// <summary>
        /// Spawns a crack particle effect under this battler. Only S and M spawn anything; NO and
        /// any other value return at once.
        /// </summary>
        public void Event_CrackFX(ECHARATYPE eCHARATYPE = ECHARATYPE.ENEMY, ECRACKTYPE clacktype = ECRACKTYPE.NO)
        {
            GameObject _crack_FxPrefab = null;



            switch (clacktype)
            {
                case ECRACKTYPE.S:
                    // Each call instantiates a new copy of the prefab, so repeated calls leave
                    // several crack objects under BattleManager.
                    _crack_FxPrefab = Instantiate(_crack_S_FxPrefab);
                    break;

                case ECRACKTYPE.M:
                    _crack_FxPrefab = Instantiate(_Crack_M_FxPrefab);
                    break;
                default:
                    return;
            }


            // Parenting with worldPositionStays false means the localPosition set next is measured
            // in BattleManager's space.
            _crack_FxPrefab.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);

            // The branch follows this battler's own charaData type. Enemies are placed from
            // charaData.Pos, dropped by their height over ShadowWinth; for example, height 300
            // with ShadowWinth 3 gives Pos.y - 100.
            if (charaData.eCHARATYPE == ECHARATYPE.ENEMY)
            {
                _crack_FxPrefab.transform.localPosition = new Vector3(gameObject.GetComponent<BattleActionManager>().charaData.Pos.x, gameObject.GetComponent<BattleActionManager>().charaData.Pos.y -
                (gameObject.GetComponent<RectTransform>().sizeDelta.y / gameObject.GetComponent<BattleActionManager>().charaData.enemyData.ShadowWinth));
            }
            else
            {
                // Players use their transform's local position, 70 units lower.
                _crack_FxPrefab.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y - 70);
            }

            _crack_FxPrefab.GetComponent<ParticleSystem>().Play();

        }



        /// <summary>
        /// Ends a damage reaction after the given delay: it clears _onDamage, undoes the damage
        /// tint and returns the Animator to an idle or guard pose. Nothing happens if the battler
        /// is already dead when the coroutine starts.
        /// </summary>
        public IEnumerator WaitForIt(float wait = 0.2f)
        {
            if (!charaData.DeathFlg)
            {
                yield return new WaitForSeconds(wait);

                // Clears the flag that OnDamageEffect set.
                _onDamage = false;

                // The sprite goes back to plain white at full alpha, or to alpha 0.2 while
                // FadeHalf_FLG is set.
                var opacity = 1.0f;

                if (FadeHalf_FLG)
                {
                    opacity = 0.2f;
                }

                // This replaces the reddish flicker colour set in OnDamageEffect.
                GetComponentInParent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, opacity);
                // Death is checked again because the battler can die during the wait. The colour
                // is still restored, but no animation trigger is fired.
                if (charaData.DeathFlg)
                {
                    yield break;
                }

                // A guarding battler returns to guard_n and any other to ready. Triggers are reset
                // first so a pending damage trigger does not fire after them.
                if (charaData.GuardFlg)
                {
                    ResetTriggers(GetComponent<Animator>());
                    GetComponent<Animator>().SetTrigger("guard_n");
                }
                else
                {
                    Debug.Log("Call Ready");
                    ResetTriggers(GetComponent<Animator>());
                    GetComponent<Animator>().SetTrigger("ready");
                }
            }
        }

        /// <summary>
        /// Spawns the small dash effect 40 units above this battler. It is not mirrored and has no
        /// enemy positioning.
        /// </summary>
        public void Event_DashFX()
        {
            GameObject _dash_FxPrefab = Instantiate(_dash_S_FxPrefab);
            _dash_FxPrefab.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);
            _dash_FxPrefab.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 40, 0f);
        }

        /// <summary>
        /// Spawns a dash particle effect of the given size. turn picks the mirrored _R prefabs,
        /// which are placed 5 left of the battler; the plain prefabs go 20 right. In both cases
        /// adj_x and adj_y are added.
        /// </summary>
        public void Event_DashFX(bool turn = false, EDASHTYPE type = EDASHTYPE.S, COMDATA.ECHARATYPE eCHARATYPE = ECHARATYPE.PLAYER, float adj_x = 0f, float adj_y = 0f)
        {
            GameObject _dash_FxPrefab = null;
            if (turn)
            {
                // The mirrored branch runs only when at least one _R prefab is assigned.
                if (_dash_S_FxPrefab_R != null || _dash_M_FxPrefab_R != null || _dash_L_Fx_Prefab_R != null || _dash_M2_FxPrefab_R != null)
                {
                    switch (type)
                    {
                        case EDASHTYPE.S:
                            _dash_FxPrefab = Instantiate(_dash_S_FxPrefab_R);
                            break;

                        case EDASHTYPE.M:
                            _dash_FxPrefab = Instantiate(_dash_M_FxPrefab_R);
                            break;

                        case EDASHTYPE.L:
                            _dash_FxPrefab = Instantiate(_dash_L_Fx_Prefab_R);
                            break;

                        case EDASHTYPE.M2:
                            _dash_FxPrefab = Instantiate(_dash_M2_FxPrefab_R);
                            break;
                    }
                }


                // Parented under BattleManager the same way as the crack effect, so local
                // coordinates share one space.
                _dash_FxPrefab.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);
                _dash_FxPrefab.transform.localPosition = new Vector3(gameObject.transform.localPosition.x - 5 + adj_x, gameObject.transform.localPosition.y + 0 + adj_y, 0f);
            }
            else
            {
                switch (type)
                {
                    case EDASHTYPE.S:
                        _dash_FxPrefab = Instantiate(_dash_S_FxPrefab);
                        break;

                    case EDASHTYPE.M:
                        _dash_FxPrefab = Instantiate(_dash_M_FxPrefab);
                        break;

                    case EDASHTYPE.L:
                        _dash_FxPrefab = Instantiate(_dash_L_Fx_Prefab);
                        break;

                    case EDASHTYPE.M2:
                        _dash_FxPrefab = Instantiate(_dash_M2_FxPrefab);
                        break;
                }

                _dash_FxPrefab.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);
                _dash_FxPrefab.transform.localPosition = new Vector3(gameObject.transform.localPosition.x + 20 + adj_x, gameObject.transform.localPosition.y + 0 + adj_y, 0f);
            }

            // For enemies this position replaces the one above. x moves left by a third of the
            // width, and y drops by height over ShadowWinth, then rises by 65 plus adj_y; adj_x is
            // not used here. Example: width 300 gives x - 100.
            if (eCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
            {
                _dash_FxPrefab.transform.localPosition =
                    new Vector3(gameObject.transform.localPosition.x - (gameObject.GetComponent<RectTransform>().sizeDelta.x / 3),
                    gameObject.transform.localPosition.y - (gameObject.GetComponent<RectTransform>().sizeDelta.y / charaData.enemyData.ShadowWinth) + 65 + adj_y, 0f);
            }

            // The effect is played right away; nothing here destroys the spawned object.
            _dash_FxPrefab.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// Plays the hit reaction for one damage type. Players get a trigger and a dash effect;
        /// enemies get a dash effect and a positional punch shake. WaitForIt(shakewait) then ends
        /// the reaction.
        /// </summary>
        public void OnDamageEffect(MAGIC.EDAMGETYPE eDAMGETYPE = EDAMGETYPE.NONE, float shakewait = 0.2f, MAGIC.ECRACKTYPE cracktype = MAGIC.ECRACKTYPE.NO)
        {
            //生成時に貰ったSTRINGと混ざらないようにEDAMGETYPE　eSTRINGにして取得
            EDAMGETYPE eSTRING = eDAMGETYPE;

            // The crack is spawned before the cancel check, so it still appears when the damage
            // effect is cancelled.
            if (cracktype != MAGIC.ECRACKTYPE.NO) { Event_CrackFX(charaData.eCHARATYPE, cracktype); }


            // A cancelled effect returns before _onDamage is set and before WaitForIt is started.
            if (_blnOnDamageCancelFlg) { Debug.Log("注意！ダメージエフェクトキャンセルされたよ！"); return; }
            _onDamage = true;

            // shakeFactor is the punch vibrato and pos is the punch offset. Enemy types that do
            // not set pos keep the default (-40, 0).
            int shakeFactor = 10;
            var pos = new Vector3(-40, 0);

            if (cracktype != MAGIC.ECRACKTYPE.NO) { Event_CrackFX(charaData.eCHARATYPE, cracktype); }


            ///////////////////////////////////////////////////////
            //  プレイヤーのアニメーションするところ
            ///////////////////////////////////////////////////////
            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
            {
                // Dead players get no trigger, dash effect or tint, but WaitForIt is still started
                // at the end; it does nothing for a dead battler.
                if (!charaData.DeathFlg)
                {
                    // Pending triggers are cleared so the one set below is not mixed with an
                    // earlier one.
                    ResetTriggers(GetComponent<Animator>());
                    switch (eSTRING)
                    {
                        // NONE only spawns the dash effect and fires no damage trigger.
                        case EDAMGETYPE.NONE:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            break;

                        case EDAMGETYPE.MINI:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            GetComponent<Animator>().SetTrigger("damage_1");
                            break;

                        case EDAMGETYPE.NOMAL:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            GetComponent<Animator>().SetTrigger("damage_1");
                            break;

                        case EDAMGETYPE.MIDDLE:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            GetComponent<Animator>().SetTrigger("damage_2");
                            break;



                        // DOWN and FUTTOBI also shake the camera (0.2, 20); these are the only
                        // player cases that do.
                        case EDAMGETYPE.DOWN:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            ShakeCamera(0.2f, 20);
                            GetComponent<Animator>().SetTrigger("down");
                            break;

                        case EDAMGETYPE.FUTTOBI:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            ShakeCamera(0.2f, 20);
                            GetComponent<Animator>().SetTrigger("damage_3");
                            break;

                        case EDAMGETYPE.SHAGAMI:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            GetComponent<Animator>().SetTrigger("damage_3");
                            break;

                        case EDAMGETYPE.DEBUFF:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            shakeFactor = 40;
                            GetComponent<Animator>().SetTrigger("damage_1");
                            break;

                        case EDAMGETYPE.GURD:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            GetComponent<Animator>().SetTrigger("guard");
                            break;
                        // DODGE uses the medium dash and the dodge trigger instead of a damage
                        // animation.
                        case EDAMGETYPE.DODGE:
                            Debug.Log("回避：回避アニメーションスタート");
                            Event_DashFX(false, COMDATA.EDASHTYPE.M, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            GetComponent<Animator>().SetTrigger("dodge");
                            break;

                        // SHOOTING does nothing at all for players.
                        case EDAMGETYPE.SHOOTING:
                            break;

                        default:
                            Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 20, 40);
                            GetComponent<Animator>().SetTrigger("damage_1");
                            break;
                    }

                    // The alpha is sampled once, from the current time. Example: Time.time 0.5
                    // gives |sin 3| ≈ 0.14. The reddish tint stays until WaitForIt restores the
                    // colour.
                    float t = Mathf.Abs(Mathf.Sin(Time.time * 6.0f));
                    GetComponentInParent<SpriteRenderer>().color = new Color(0.8f, 0.5f, 0.5f, t);
                }


            }
            ///////////////////////////////////////////////////////
            //  エネミーのアニメーションするところ
            ///////////////////////////////////////////////////////
            else
            {
                if (!charaData.DeathFlg)
                {

                    // Enemies play a body sound on every non-cancelled hit while alive, before the
                    // type-specific effect.
                    PlayBodySE();

                    //体格の違いでずらす
                    float y = GetTargetYAdjust(charaData.enemyData.eSIZE);

                    // Heavier types use bigger dash effects and larger punch offsets. For example,
                    // NOMAL pushes 40 left, MIDDLE 60 and DOWN 80, and FUTTOBI also lifts by 20.
                    switch (eSTRING)
                    {
                        case EDAMGETYPE.NONE:
                            Event_DashFX(true, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(0, 0);
                            break;
                        case EDAMGETYPE.MINI:
                            Event_DashFX(true, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(-5, 0);
                            break;
                        case EDAMGETYPE.NOMAL:
                            Event_DashFX(true, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(-40, 0);
                            break;
                        case EDAMGETYPE.MIDDLE:
                            Event_DashFX(true, COMDATA.EDASHTYPE.M, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(-60, 0);
                            break;
                        case EDAMGETYPE.DOWN:
                            Event_DashFX(true, COMDATA.EDASHTYPE.M2, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(-80, 0);
                            break;
                        case EDAMGETYPE.FUTTOBI:
                            Event_DashFX(true, COMDATA.EDASHTYPE.M2, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(-80, 20);
                            break;
                        case EDAMGETYPE.SHAGAMI:
                            Event_DashFX(true, COMDATA.EDASHTYPE.M2, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(-60, 0);
                            break;
                        case EDAMGETYPE.DEBUFF:
                            Event_DashFX(true, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(-40, 0);
                            shakeFactor = 40;
                            break;
                        case EDAMGETYPE.LOW_UP:
                            Event_DashFX(true, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(0, 10);
                            // LOW_UP, LOW and DODGE shorten shakewait to 0.05. That shortens both
                            // the punch and the WaitForIt delay, because the same variable is
                            // passed on.
                            shakewait = 0.05f;
                            break;
                        case EDAMGETYPE.LOW:
                            Event_DashFX(true, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(10, 0);
                            shakewait = 0.05f;
                            break;
                        case EDAMGETYPE.DODGE:
                            Debug.Log("回避：敵 回避アニメーションスタート");
                            Event_DashFX(true, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            pos = new Vector3(10, 0);
                            shakewait = 0.05f;
                            break;
                        case EDAMGETYPE.SHOOTING:
                            Event_DashFX(true, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.ENEMY, 0f, 40 + y);
                            break;
                        // Unlisted types spawn no dash effect but still get the default (-40, 0)
                        // punch.
                        default:
                            break;
                    }


                }

                // This sits outside the DeathFlg check, so a dead enemy is still punched unless
                // the type is SHOOTING. Example: MIDDLE punches by (-60, 0) over 0.2s with vibrato
                // 10.
                if (charaData.eCHARATYPE == ECHARATYPE.ENEMY && eSTRING != EDAMGETYPE.SHOOTING)
                {
                    gameObject.GetComponent<RectTransform>().DOPunchPosition(punch: pos, duration: shakewait, vibrato: shakeFactor, elasticity: 1, snapping: false);
                }

            }
            ///////////////////////////////////////////////////////
            StartCoroutine(WaitForIt(shakewait));

        }
        /// <summary>
        /// Turns on the SpriteTrail component on this object; Event_STOPTRAIL turns it off again.
        /// </summary>
        public void Event_STARTTRAIL()
        {
            gameObject.GetComponent<Trail2D.SpriteTrail>().enabled = true;
        }

        public void Event_STOPTRAIL()
        {
            gameObject.GetComponent<Trail2D.SpriteTrail>().enabled = false;
        }

        /// <summary>
        /// Hides the shadow object; Event_ShowShadow brings it back.
        /// </summary>
        public void Event_HideShadow()
        {
            ShadowObject.SetActive(false);

        }

        public void Event_ShowShadow()
        {
            ShadowObject.SetActive(true);

        }

        /// <summary>
        /// Only waits the given seconds, so a caller can yield on it as a delay.
        /// </summary>
        public IEnumerator CoEffectFinishWait(float wait)
        {
            yield return new WaitForSeconds(wait);

        }
    }
}
