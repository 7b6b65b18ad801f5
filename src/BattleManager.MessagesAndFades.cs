/*
 * Keeps the battle's stack of action messages in step with the player's list of selected magic,
 * and runs the battle's slow-motion, fade, particle and defeat sequences. UpdateMessage,
 * ShowAssistMessage and ShowExActionMessage add or remove instantiated message objects in
 * _actionMessages and reposition the rest, then refresh the cost summary on _messageBattleinfo.
 * The message list, assistMessageCount and the waitslow flag are shared across calls, so the order
 * of calls decides where each message lands. The effect methods are coroutines that change colours
 * or Time.timeScale, wait, then put the old values back. Lose tears down the battle UI and hands
 * off to LoseWait.
 */
using COMDATA;
using System;
using System.Collections;
using System.Collections.Generic;
using AUDIO;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;
using UnityEngine.UI;
using AM;
using System.Linq;
using ABILITY;
using ITEM;
using STORY;
using DG.Tweening;
using UniRx;
using Cysharp.Threading.Tasks;
using UnityEngine.EventSystems;

public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
{

    /// <summary>
    /// Adds a message for a newly selected command or removes the one for a deselected command,
    /// then shows the new total MP cost and message count. On add, the new message describes the
    /// last entry of selectmagics, so that entry must be the one just added. On remove, the message
    /// list and selectmagics must share the same order. The command being removed must still be in
    /// selectmagics.
    /// </summary>
    public void UpdateMessage(bool addflg, COMDATA.COMMANDID cOMMANDID, List<COMDATA.SelectMagic> selectmagics)
    {
        int TOTALCOST = 0;
        // Target has to be found, because its target type and cost are read below without a null
        // check.
        COMDATA.SelectMagic Target = selectmagics.Find(sm => sm.cOMMANDID == cOMMANDID);
        // The sum includes every entry still in the list, so on removal the removed command's cost
        // is subtracted next. Example: costs 3, 5 and 4 with the 5 being removed gives 12 - 5 = 7.
        selectmagics.ForEach(sm => TOTALCOST += sm.MpCost);

        if (addflg == false)
        {
            TOTALCOST -= Target.MpCost;
        }


        string tar = "";
        EnemyDataGroup ENEMYINFO = null;
        // A target name and enemy data are filled in only for enemy targets. For the other target
        // types, tar stays empty and ENEMYINFO stays null.
        switch (Target.currentTarget)
        {
            case COMDATA.ECHARATYPE.NONE:
                break;
            case COMDATA.ECHARATYPE.PLAYER:
                break;
            case COMDATA.ECHARATYPE.ENEMY:
                tar = GetTargetName(Target.CTEnemySEQ, Target.magic.RANGE);
                // If more than one enemy had the same SEQ, the last match would win.
                foreach (EnemyDataGroup EnInfo in this.TempBattleData.EnemyDatas)
                {
                    if (EnInfo.charaData.SEQ == Target.CTEnemySEQ)
                    {
                        ENEMYINFO = EnInfo;
                    }
                }

                break;
            case COMDATA.ECHARATYPE.FIELD:
                break;
            default:
                break;
        }

        if (addflg)
        {
            // Takes the last selection rather than Target. The two are the same entry only when
            // the command being added sits at the end of the list.
            MAGIC.Magic BM = selectmagics[selectmagics.Count - 1].magic;

            string magicN = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, BM.ID.ToString());
            // The new message goes at the end of the list, so its display number is the new Count.
            // With two messages already shown, the new one is numbered 3.
            _actionMessages.Add(Instantiate(_messageBattleActionPrefab));
            _actionMessages[_actionMessages.Count - 1].transform.SetParent(_bDUIMessageBattleInfoCanvas.transform);
            _actionMessages[_actionMessages.Count - 1].GetComponent<MessageManager>().SetMessage(
                                                                                                 magicN,
                                                                                                 selectmagics[selectmagics.Count - 1].MpCost,
                                                                                                 _actionMessages.Count,
                                                                                                 EMESSAGETYPE.READY,
                                                                                                 0.01f,
                                                                                                 3.0f,
                                                                                                 targetname: tar,
                                                                                                 enemyDataGroup: ENEMYINFO);

        }
        else
        {
            // The index found in selectmagics is used directly as the index into _actionMessages.
            int index = selectmagics.FindIndex(sm => sm.cOMMANDID == cOMMANDID);
            // Finish is called on the message before it leaves the list. Nothing else destroys it
            // here.
            _actionMessages[index].GetComponent<MessageManager>().Finish();
            _actionMessages.RemoveAt(index);
            // Each message after the removed one is told its new slot so the stack closes the gap.
            // Example: after removing index 1 of 4, the messages now at indices 1 and 2 move up to
            // those slots.
            for (int i = index; i < _actionMessages.Count; i++)
            {
                _actionMessages[i].GetComponent<MessageManager>().SetMessagePos(MessageManager.EMESSAGEPOS.MSSGPOS_UP, i);
            }

        }

        // Expects createBattleInfoMessage to have run already, because _messageBattleinfo is
        // dereferenced without a check.
        _messageBattleinfo.GetComponent<MessageBattleInfoManager>().SetCost(EMESSAGETYPE.READY, TOTALCOST, _actionMessages.Count);


    }
    /// <summary>
    /// Returns the name to show for a target. A ranged magic always gets the localized text for the
    /// SYSTEM_ENEMY_ALL key. A single target gets the enemy's name followed by its PRIFIXED suffix.
    /// The result is an empty string when no enemy has the given SEQ.
    /// </summary>
    public string GetTargetName(int seq, bool range)
    {
        string ret = "";
        if (range)
        {
            ret = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ENEMY_ALL);

        }
        else
        {
            foreach (EnemyDataGroup EnInfo in this.TempBattleData.EnemyDatas)
            {
                if (EnInfo.charaData.SEQ == seq)
                {
                    ret = EnInfo.charaData.enemyData.Name + EnInfo.PRIFIXED;

                }
            }
        }
        return ret;
    }
    /// <summary>
    /// Pairs message i with selectmagics[i] by position to update each shown cost, so selectmagics
    /// needs at least as many entries as there are messages. The summary then gets the sum of every
    /// entry in selectmagics.
    /// </summary>
    public void MessageUpdateMpCost(List<COMDATA.SelectMagic> selectmagics)
    {
        int TOTALCOST = 0;
        for (int i = 0; i < _actionMessages.Count; i++)
        {
            _actionMessages[i].GetComponent<MessageManager>().UpdateMpCost(selectmagics[i].MpCost);
        }
        selectmagics.ForEach(sm => TOTALCOST += sm.MpCost);
        _messageBattleinfo.GetComponent<MessageBattleInfoManager>().SetCost(EMESSAGETYPE.READY, TOTALCOST, _actionMessages.Count);
    }

    /// <summary>
    /// Inserts an assist message after the messages already shown for earlier slots. The offset
    /// comes from the assist messages added before it. Example: index 1 with assistMessageCount 0
    /// inserts at position 1 and labels it 2. A later call with index 2 then inserts at 3.
    /// </summary>
    public void ShowAssistMessage(int index, MAGIC.Magic magic)
    {
        string magicN = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, magic.ID.ToString());
        _actionMessages.Insert(index + assistMessageCount, Instantiate(_messageAssistActionPrefab));
        _actionMessages[index + assistMessageCount].transform.SetParent(_bDUIMessageBattleInfoCanvas.transform);
        _actionMessages[index + assistMessageCount].GetComponent<MessageManager>().SetMessage(magicN, magic.MPCOST, index + assistMessageCount + 1, EMESSAGETYPE.ASSIST, 1.0f, 0.0f);
        // The counter goes up before the loop, so the loop starts just past the new message and
        // moves only the messages below it down.
        assistMessageCount++;
        for (int i = index + assistMessageCount; i < _actionMessages.Count; i++)
        {
            _actionMessages[i].GetComponent<MessageManager>().SetMessagePos(MessageManager.EMESSAGEPOS.MSSGPOS_DOWN, i);
        }

    }

    /// <summary>
    /// Builds the same kind of inserted message with the action prefab. Its text is the localized
    /// extra-action prefix followed by the magic name.
    /// </summary>
    public void ShowExActionMessage(int index, MAGIC.Magic magic)
    {
        string magicN = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_EXTRA_ACTION_MESSAGE.ToString()) + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, magic.ID.ToString());
        // This insert does not raise assistMessageCount, so later inserts are not shifted past it.
        _actionMessages.Insert(index + assistMessageCount, Instantiate(_messageBattleActionPrefab));
        _actionMessages[index + assistMessageCount].transform.SetParent(_bDUIMessageBattleInfoCanvas.transform);
        _actionMessages[index + assistMessageCount].GetComponent<MessageManager>().SetMessage(magicN, magic.MPCOST, index + assistMessageCount + 1, EMESSAGETYPE.ASSIST, 1.0f, -20.0f);
        _actionMessages[index + assistMessageCount].GetComponent<MessageManager>().SetActionTextColor(magic.MSGWITEDURATION);
        // Unlike the assist case, this loop starts at the new message itself. It passes 0 and
        // false for every message from there to the end.
        for (int i = index + assistMessageCount; i < _actionMessages.Count; i++)
        {
            _actionMessages[i].GetComponent<MessageManager>().SetMessagePos(MessageManager.EMESSAGEPOS.MSSGPOS_DOWN, 0, false);
        }
    }


    /// <summary>
    /// Creates one READY message per selection, in list order, each numbered by its position in
    /// _actionMessages. It stores the created object back on the selection as ActionMessage, so
    /// each selection can reach its own message later.
    /// </summary>
    private void ShowActionMessage(ref List<COMDATA.SelectMagic> selectmagics)
    {

        int TOTALCOST = 0;
        selectmagics.ForEach(sm =>
                                   {
                                       TOTALCOST += sm.magic.MPCOST;
                                       MAGIC.Magic BM = sm.magic;
                                       string magicN = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, BM.ID.ToString());
                                       _actionMessages.Add(Instantiate(_messageBattleActionPrefab));
                                       _actionMessages[_actionMessages.Count - 1].transform.SetParent(_bDUIMessageBattleInfoCanvas.transform);
                                       // The text shown uses the selection's MpCost. The local
                                       // total above is summed from magic.MPCOST instead.
                                       _actionMessages[_actionMessages.Count - 1].GetComponent<MessageManager>().SetMessage(magicN, sm.MpCost, _actionMessages.Count, EMESSAGETYPE.READY, 0.01f, -30.0f);
                                       sm.ActionMessage = _actionMessages[_actionMessages.Count - 1];

                                   });

    }
    /// <summary>
    /// Shows an enemy's action text on the left canvas. Each call replaces the stored reference in
    /// _messageBattleActionEnemy with the newly created object.
    /// </summary>
    public void ShowActionMessageEnemy(string msg)
    {
        _messageBattleActionEnemy = Instantiate(_messageBattleActionEnemyPrefab);
        _messageBattleActionEnemy.transform.SetParent(_bDUIMessageLeftCanvas.transform);
        _messageBattleActionEnemy.GetComponent<MessageManager>().SetMessage(msg, EMESSAGETYPE.ENEMY, 0.2f);


    }

    /// <summary>
    /// Destroys every message object and empties the list, which leaves assistMessageCount
    /// unchanged. The null test skips entries Unity already treats as destroyed.
    /// </summary>
    private void terminateActionMessege()
    {
        _actionMessages.ForEach(am =>
                          {
                              if (am != null)
                              {
                                  Destroy(am);
                              }

                          });
        _actionMessages.Clear();
    }

    /// <summary>
    /// Destroys the cost summary object if one exists. The _messageBattleinfo field itself is not
    /// cleared here.
    /// </summary>
    private void terminateBattleInfo()
    {
        if (_messageBattleinfo != null)
        {
            Destroy(_messageBattleinfo);

        }
    }

    /// <summary>
    /// Creates the cost summary at the canvas origin in READY mode. UpdateMessage and
    /// MessageUpdateMpCost write to this object.
    /// </summary>
    private void createBattleInfoMessage()
    {
        _messageBattleinfo = Instantiate(_messageBattleinfoPrefab);
        _messageBattleinfo.transform.SetParent(_bDUIMessageBattleInfoCanvas.transform);
        _messageBattleinfo.transform.localPosition = new Vector3(0, 0, 0);
        _messageBattleinfo.GetComponent<MessageBattleInfoManager>().InitMessage(EMESSAGETYPE.READY);
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the real pause is wait divided by scale. With the
    /// defaults, that is 0.1 / 0.4 = 0.25 real seconds of slow motion.
    /// </summary>
    public IEnumerator WaitSlow(float wait = 0.1f, float scale = 0.4f)
    {
        Time.timeScale = scale;
        yield return new WaitForSeconds(wait);
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Slow motion guarded by waitslow, so a call that arrives while another is running does
    /// nothing once its beforeWait is over. A win uses a fixed 0.3 scale for 0.2 scaled seconds,
    /// about 0.67 s real time. Otherwise scale and wait apply. Lose passes 0.1 and 0.2, which gives
    /// about 2 real seconds.
    /// </summary>
    public IEnumerator WaitSlow(bool winflg = true, float scale = 0.1f, float wait = 0.2f, float beforeWait = 0.0f)
    {
        yield return new WaitForSeconds(beforeWait);
        if (!waitslow)
        {
            waitslow = true;
            if (winflg)
            {
                Time.timeScale = 0.3f;
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                Time.timeScale = scale;
                yield return new WaitForSeconds(wait);
            }

            // Always puts time back to normal speed and clears the guard. If this coroutine were
            // stopped before reaching this point, the slowed scale and the set flag would stay.
            Time.timeScale = 1.0f;
            waitslow = false;

        }
    }

    public void StartFade(FadeManager.EFADETYPE eFADETYPE, bool fadeblackflg = false, float wait = 0.2f, bool forceblack = false)
    {
        // Each call creates a new fade object under the BDUIManager transform. Because
        // worldPositionStays is false, it keeps its local layout and is then placed at the origin.
        GameObject F = Instantiate(FadePrefab);
        F.transform.SetParent(SingletonMonoBehaviour<BDUIManager>.Ins.transform, false);
        F.transform.localPosition = new Vector3(0, 0, 0);
        F.GetComponent<FadeManager>().Fade(eFADETYPE, fadeblackflg, wait, forceblack, false);
    }

    //暗転
    public IEnumerator CoAntenNoBehavior(float DURATION = 0, float DURATION_SUB = 0)
    {
        // The fades are started but not awaited. The canvas fades in over DURATION_SUB, holds for
        // DURATION measured from that start, then fades out over DURATION_SUB.
        gameObject.GetComponent<CanvasGroup>().DOFade(1, DURATION_SUB);
        yield return new WaitForSeconds(DURATION);
        gameObject.GetComponent<CanvasGroup>().DOFade(0, DURATION_SUB);
    }
    //明転
    public IEnumerator CoMeitenNoBehavior(float DURATION = 0, float DURATION_SUB = 0)
    {
        // Fades this object's CanvasGroup out over DURATION, waits the same time, then fades it
        // back in over DURATION.
        gameObject.GetComponent<CanvasGroup>().DOFade(0, DURATION);
        yield return new WaitForSeconds(DURATION);
        gameObject.GetComponent<CanvasGroup>().DOFade(1, DURATION);
    }

    /// <summary>
    /// Starts the death fade as a coroutine and returns at once.
    /// </summary>
    public void DeathFade(GameObject C, int DURATION = 0, float DURATION_SUB = 0.2f, GameObject sh = null)
    {
        StartCoroutine(Fade(C, DURATION, DURATION_SUB, sh));
    }

    /// <summary>
    /// Lowers alpha in 101 steps from 1.00 to 0 on a half-grey tint. Each step waits DURATION_SUB
    /// once for each object still present. Example: one object at the default 0.2 takes 101 × 0.2 =
    /// 20.2 s, and both objects double that. With both null, the loop ends in a single frame.
    /// </summary>
    public IEnumerator Fade(GameObject C, int DURATION = 0, float DURATION_SUB = 0.2f, GameObject sh = null)
    {
        var waitmin = new WaitForSeconds(DURATION_SUB);
        for (var n = 100; n >= 0; n--)
        {
            if (C != null)
            {
                C.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, n / 100f);
                yield return waitmin;
            }

            if (sh != null)
            {
                sh.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, n / 100f);
                yield return waitmin;
            }
        }
    }

    /// <summary>
    /// After a 0.1 s delay, tints the background image for wait seconds, then sets it to plain
    /// white instead of any earlier colour.
    /// </summary>
    public IEnumerator SpecialFadeBG(float wait = 1.0f)
    {
        yield return new WaitForSeconds(0.1f);
        _imgeBackGround.GetComponent<Image>().color = new Color(0.4f, 0.3f, 0.7f, 1.0f);
        yield return new WaitForSeconds(wait);
        _imgeBackGround.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// The effect is parented to GameManager's _canvasSub. It starts playing after 0.1 s and is
    /// destroyed after wait more seconds.
    /// </summary>
    public IEnumerator NomalFade(float wait = 0.2f)
    {
        var fx = Instantiate(_specialNormalfxPrefab);
        fx.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins._canvasSub.transform);
        fx.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.1f);
        fx.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(wait);
        Destroy(fx);
    }

    /// <summary>
    /// With no combo prefab configured, the coroutine ends at once with no effect. Otherwise the
    /// effect is attached to this manager's own GameObject.
    /// </summary>
    public IEnumerator ComboFade(float wait)
    {
        GameObject fx = null;
        if (_systemVariableMaster.ScreenBattle.ComboEffect.COMBO_HITFX_Prefab != null)
        {
            fx = Instantiate(_systemVariableMaster.ScreenBattle.ComboEffect.COMBO_HITFX_Prefab);
        }
        if (fx == null)
        {
            yield break;
        }
        fx.transform.SetParent(this.gameObject.transform);
        fx.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.1f);
        fx.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(wait);
        Destroy(fx);
    }
    /// <summary>
    /// Works like ComboFade but uses the unison prefab, and it ends at once when that prefab is
    /// unset.
    /// </summary>
    public IEnumerator UnisonFade(float wait)
    {
        if (_systemVariableMaster.ScreenBattle.ComboEffect.UNISON_COMBO_HITFX_Prefab == null)
        {
            yield break;
        }
        var fx = Instantiate(_systemVariableMaster.ScreenBattle.ComboEffect.UNISON_COMBO_HITFX_Prefab);
        fx.transform.SetParent(this.gameObject.transform);
        fx.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.1f);
        fx.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(wait);
        Destroy(fx);
    }
    /// <summary>
    /// Highlights one actor for wait seconds: it plays an effect, greys the floor and wall, and
    /// dims everyone who is not involved, then restores them. charaobj must be non-null because its
    /// SpriteTrail is read on the first line. SEQ marks the acting side's character and ENEMYSEQ
    /// the opposing side's target. ALL and ALLENEMY turn off dimming for each side.
    /// </summary>
    public IEnumerator SpecialFade(int SEQ, int ENEMYSEQ, bool ALL = false, bool ALLENEMY = false, float wait = 1.0f, MAGIC.EFORCETARGET eFORCETARGET = MAGIC.EFORCETARGET.NONE, MAGIC.EFADEEFFECT eFADEEFFECT = MAGIC.EFADEEFFECT.SPECIAL, GameObject charaobj = null, ECHARATYPE eCHARATYPE = ECHARATYPE.PLAYER)
    {
        charaobj.GetComponent<Trail2D.SpriteTrail>().enabled = true;
        GameObject fx = null;

        // NONE, or a case whose prefab is unset, leaves fx null, so no effect plays. Any value not
        // listed falls back to the generic _specialFadefxPrefab.
        switch (eFADEEFFECT)
        {
            case MAGIC.EFADEEFFECT.NONE:
                break;
            case MAGIC.EFADEEFFECT.NOMAL:
                if (_specialNormalfxPrefab != null)
                {
                    fx = Instantiate(_specialNormalfxPrefab);
                }
                break;
            case MAGIC.EFADEEFFECT.SPECIAL_FIRE:
                if (_specialFadefxPrefab_FIRE != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_FIRE);
                }

                break;
            case MAGIC.EFADEEFFECT.SPECIAL_ICE:
                if (_specialFadefxPrefab_ICE != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_ICE);
                }

                break;
            case MAGIC.EFADEEFFECT.SPECIAL_STAR:
                if (_specialFadefxPrefab_STAR != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_STAR);
                }

                break;
            case MAGIC.EFADEEFFECT.SPECIAL_WATER:
                if (_specialFadefxPrefab_WATER != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_WATER);
                }

                break;
            case MAGIC.EFADEEFFECT.SPECIAL_WIND:
                if (_specialFadefxPrefab_WIND != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_WIND);
                }

                break;
            case MAGIC.EFADEEFFECT.SPECIAL_SOWRD:
                if (_specialFadefxPrefab_SOWRD != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_SOWRD);
                }

                break;
            case MAGIC.EFADEEFFECT.SPECIAL_THUNDER:
                if (_specialFadefxPrefab_THUNDER != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_THUNDER);
                }
                break;
            case MAGIC.EFADEEFFECT.SPECIAL_LIGHT:
                if (_specialFadefxPrefab_LIGHT != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_LIGHT);
                }

                break;
            case MAGIC.EFADEEFFECT.SPECIAL_ENEMY:
                if (_specialFadefxPrefab_ENEMY != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_ENEMY);
                }

                break;
            case MAGIC.EFADEEFFECT.SPECIAL_ENEMY_Daiagonal:
                if (_specialFadefxPrefab_ENEMY_D != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_ENEMY_D);
                }

                break;
            case MAGIC.EFADEEFFECT.SPECIAL_ENEMY_Lav:
                if (_specialFadefxPrefab_ENEMY_Lav != null)
                {
                    fx = Instantiate(_specialFadefxPrefab_ENEMY_Lav);
                }

                break;
            default:
                if (_specialFadefxPrefab != null)
                {
                    fx = Instantiate(_specialFadefxPrefab);
                }

                break;
        }


        if (fx != null)
        {
            fx.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins._canvasSub.transform);
            fx.transform.localPosition = Vector3.zero;
            fx.GetComponent<ParticleSystem>().Play();
        }

        // The current colours are saved before tinting so the same values can be tweened back
        // after the wait.
        var backUpFloorColor = _backGroundFloor.GetComponent<Image>().color;
        var backUpWallColor = _backGroundWall.GetComponent<Image>().color;

        _backGroundFloor.GetComponent<Image>().DOColor(new Color(0.4f, 0.4f, 0.4f, 1.0f), 0.2f);
        _backGroundWall.GetComponent<Image>().DOColor(new Color(0.4f, 0.4f, 0.4f, 1.0f), 0.2f);
        // Shared by the lambdas below and reassigned for each enemy, so every recolour keeps that
        // sprite's current alpha, for example a partly faded death.
        float bkalpha = 0;

        if (eCHARATYPE == ECHARATYPE.PLAYER)
        {
            // The player side is greyed to 0.5 with full alpha, except the actor SEQ. Dead members
            // are greyed too.
            BCHARs.ForEach(c =>
            {
                if (ALL == false)
                {
                    if (c.GetComponent<BattleActionManager>().charaData.SEQ != SEQ)
                    {
                        c.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                    }
                }
            });
            BCHARENEMYs.ForEach(e =>
            {
                bkalpha = e.GetComponent<SpriteRenderer>().color.a;
                if (ALLENEMY == false)
                {
                    if (e.GetComponent<BattleActionManager>().charaData.SEQ != ENEMYSEQ && e.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
                    {
                        e.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.2f, bkalpha);
                    }
                }
                // Both force cases darken every living enemy, even the targeted one, because they
                // run after the ENEMYSEQ check.
                switch (eFORCETARGET)
                {
                    case MAGIC.EFORCETARGET.NONE:
                        break;
                    case MAGIC.EFORCETARGET.FORCEPARTYTARGET:
                        if (e.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
                        {
                            e.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.2f, bkalpha);
                        }
                        break;
                    case MAGIC.EFORCETARGET.FORCESELFTARGET:
                        if (e.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
                        {
                            e.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.2f, bkalpha);
                        }
                        break;
                    default:
                        break;
                }
            });
        }
        else
        {
            // Mirror of the player branch. The acting enemies keep their alpha, but party members
            // are darkened with a three-argument Color, so their alpha becomes 1.
            BCHARENEMYs.ForEach(c =>
            {
                bkalpha = c.GetComponent<SpriteRenderer>().color.a;
                if (ALL == false)
                {
                    if (c.GetComponent<BattleActionManager>().charaData.SEQ != SEQ)
                    {
                        c.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, bkalpha);
                    }
                }
            });
            BCHARs.ForEach(e =>
            {
                if (ALLENEMY == false)
                {
                    if (e.GetComponent<BattleActionManager>().charaData.SEQ != ENEMYSEQ && e.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
                    {
                        e.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.2f);
                    }
                }
                switch (eFORCETARGET)
                {
                    case MAGIC.EFORCETARGET.NONE:
                        break;
                    case MAGIC.EFORCETARGET.FORCEPARTYTARGET:
                        if (e.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
                        {
                            e.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.2f);
                        }
                        break;
                    case MAGIC.EFORCETARGET.FORCESELFTARGET:
                        if (e.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
                        {
                            e.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.2f);
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        // The scene stays highlighted for wait seconds of scaled time before anything is restored.
        yield return new WaitForSeconds(wait);
        charaobj.GetComponent<Trail2D.SpriteTrail>().enabled = false;

        _backGroundFloor.GetComponent<Image>().DOColor(backUpFloorColor, 0.2f);
        _backGroundWall.GetComponent<Image>().DOColor(backUpWallColor, 0.2f);

        Destroy(fx);

        // Party sprites go back to opaque white whatever their colour was before the highlight.
        BCHARs.ForEach(c =>
        {
            c.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        });
        // Only living enemies are reset. A dead enemy keeps its current colour so a running death
        // fade is not undone.
        BCHARENEMYs.ForEach(e =>
        {
            bkalpha = e.GetComponent<SpriteRenderer>().color.a;
            if (e.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
            {
                e.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, bkalpha);
            }
        });
    }
    //リザルト終了処理
    public void Lose()
    {

        // Runs the defeat sequence. It releases the input inhibit, makes the save resume in the
        // dungeon, removes the battle command UI, sets _loseFlg and starts slow motion. It then
        // resets the counters and guard state, runs CommonBattleEnd and hands off to LoseWait.
        SingletonMonoBehaviour<Common.EventSystemCheckerManager>.Ins.SetInhibit(false);
        _saveData.eRESUME_TYPE = ERESUME_TYPE.DUNGEON;
        RashGugeDestrosy();
        if (_bUiBattleCommand != null)
        {
            Destroy(_bUiBattleCommand);
        }

        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();
        if (SingletonMonoBehaviour<UtilityManager>.Ins.CheckLanternAbility())
        {
            SingletonMonoBehaviour<LANTAN.BDUILantanManager>.Ins.LantanAbilityEnable(false);
        }

        _loseFlg = true;
        StartCoroutine(WaitSlow(false, 0.1f, 0.2f, 0.0f));
        // The battle UI canvas group is made interactable and able to block raycasts again.
        SingletonMonoBehaviour<BDUIManager>.Ins.GetComponent<CanvasGroup>().interactable = true;
        SingletonMonoBehaviour<BDUIManager>.Ins.GetComponent<CanvasGroup>().blocksRaycasts = true;
        _waveCounter.GetComponent<BUIWaveCountManager>().InitCounter();
        _hitCounter.GetComponent<BUIHitCounterManager>().InitCounter();
        SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM).GetComponent<BDUIItemManager>().CloseItemBag();
        //キャラのバリアパーツを0にする
        BCHARs.ForEach(C =>
        {
            // Clears each member's block value and refreshes the icon so the status UI shows the
            // zero. Then it resets guard magic and the guard flag.
            C.GetComponent<BattleActionManager>().charaData.blockPrm.BlockValue = 0;
            C.GetComponent<BattleActionManager>().BCUIStatus.GetComponent<BDUIStatusManager>().UpdateBlockIcon();
            C.GetComponent<BattleActionManager>().charaData.GuardMagic.initializeGuardMagic();
            C.GetComponent<BattleActionManager>().charaData.GuardFlg = false;

        });

        // =======================================================
        // リザルト情報の表示などを行う
        // =======================================================
        CommonBattleEnd();

        Debug.Log("PTメンバ全滅");
        SingletonMonoBehaviour<AudioManager>.Ins.StopBGM();
        // LoseWait runs as a separate coroutine, so Lose returns before the result screen appears.
        StartCoroutine(LoseWait());
    }
    /// <summary>
    /// Gives fallen or turn-skipped members' face icons the cost-done colour, and everyone else the
    /// default colour.
    /// </summary>
    private void FaceColorReset()
    {
        foreach (GameObject i in BCHARs)
        {
            var nowaction = GetBattleActionManager(i);
            if (nowaction.charaData.DeathFlg || nowaction.charaData.TurnSkipFlg)
            {
                nowaction.BCUIStatus.GetComponent<BDUIStatusManager>().FaceColorChange(_systemVariableMaster.SystemColor.SystemColorCostDone);
                continue;
            }
            nowaction.BCUIStatus.GetComponent<BDUIStatusManager>().FaceColorChange(_systemVariableMaster.SystemColor.SystemAlphaDefult);
        }
    }
    /// <summary>
    /// Puts every face icon back to the default colour, whatever each member's state.
    /// </summary>
    private void FaceColorResetFoce()
    {
        foreach (GameObject i in BCHARs)
        {
            var nowaction = GetBattleActionManager(i);
            nowaction.BCUIStatus.GetComponent<BDUIStatusManager>().FaceColorChange(_systemVariableMaster.SystemColor.SystemAlphaDefult);

        }
    }
    public IEnumerator LoseWait()
    {
        /* 20240326撤退ボタン押下不可対応 S */
        GetObjButton(_bDUINavigate.GetComponent<NAVI.BDUINavigateManager>().GetOpenNaviButtonObject()).onClick.RemoveAllListeners();
        // The navigate button's listeners are removed first so retreat cannot be pressed during
        // the defeat sequence.
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.NONE);
        /* 20240326撤退ボタン押下不可対応 E */
        yield return new WaitForSeconds(1.0f);
        // The failure cut-in text appears only when BattleWaveCountFlg or ResultSkip is set. The
        // same test below picks a 3 s wait followed by AwayText, instead of a plain 1 s wait.
        if (_battleManager_In.BattleWaveCountFlg || _battleManager_In.ResultSkip)
        {
            // 失敗時の処理
            SingletonMonoBehaviour<UtilityManager>.Ins.SetCutinFailureText(COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_QUEST_FAILURE.ToString());

        }
        // The lose BGM plays in every case, after Lose stopped the battle BGM.
        SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(EBGM.LOSE, true);
        if (_battleManager_In.BattleWaveCountFlg || _battleManager_In.ResultSkip)
        {
            yield return new WaitForSeconds(3.0f);
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayText();
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
        }

        // Closes the battle screen with a LOSE result once the waits end. These waits use scaled
        // time, so part of them can run under the slow motion that Lose started.
        CloseBattleScreen(_battleManager_In, GameManager.EBUTTLE_RESULT.LOSE);
    }


    /// <summary>
    /// Fills the localized wave-count format with WaveCount plus offset. Example: WaveCount 2 with
    /// offset 1 fills in "3".
    /// </summary>
    public string GetNextWaveText(int offset = 0)
    {
        StringConv SC = new StringConv();
        SC.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_WAVE_COUNT);
        SC.VALUE = (this.TempBattleData.WaveCount + offset).ToString();
        return SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(SC);
    }
}
