/*
 * Implements part of the cut-scene player: the hold-to-skip prompt, end credits inside a comic
 * frame, screen fades and dimming, camera shake, character death fades, scene termination, and the
 * bonfire actions (heal, magic selection, fire on or off). Most routines are coroutines or DOTween
 * tweens, so their effects land over later frames rather than on return. The coroutines share
 * flags on the manager: _skipFLG decides whether the skip prompt is rebuilt and whether Terminate
 * tears down the credit objects, and ShakeFLG keeps shakes from overlapping. ShowEndCredit hands
 * control back by clearing BehaviorWait and calling NextBehavior. The bonfire menus open a sub
 * screen and rely on UnityEvent callbacks to close it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using ACH;
using MAGICSELECT;
using MAGIC;
using DIFF;
using SYS;
using COMDATA;
using CHAR;
using AUDIO;
using CAM;
using QUEST;
using CUT;
using CUTOBJ;
using CALBETEC.UI;
using UniRx;
using CREDIT;
using Common; //Commonを読み込んでいないファイルなら追加しておく
public partial class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the hold-to-skip shortcut on _buttonNextCut, but only when the current cut allows
    /// skipping. The old prompt is destroyed first so only one prompt exists. Each elapsed value
    /// from the hold controller drives the progress ring as elapsed divided by holdTime. For
    /// example, 0.5 of a 2-second hold gives a fill of 0.25 and a faint vibration. A fill of
    /// exactly 1 stops the vibration and fades the ring out over 0.2 seconds.
    /// </summary>
    public void CreditSkip()
    {
        if (CUTDATA.SKIP_OK)
        {
            Destroy(_holdshortcht);
            _holdshortcht = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonNextCut, ESHORTCUTLAYOUT.TOP_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SKIP.ToString()), false, false, CUTDATA.NAME, true, false, false, 1f, null, true, true);
            // Init links the hold controller to the new prompt before the elapsed stream is
            // subscribed.
            _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().Init(_holdshortcht);
            _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().elapsed.Subscribe(x =>
            {
                _holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<UnityEngine.UI.Image>().fillAmount = x / _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().holdTime;
                if (_holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<UnityEngine.UI.Image>().fillAmount != 0)
                {
                    SingletonMonoBehaviour<Common.VibrationManager>.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString());
                }
                    if (_holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<UnityEngine.UI.Image>().fillAmount == 1)
                {
                    SingletonMonoBehaviour<Common.VibrationManager>.Ins.StopVibration();
                    _holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<UnityEngine.UI.Image>().DOFade(0, 0.2f).SetEase(Ease.OutCirc);
                }
            });
        }
    }
    /// <summary>
    /// Always destroys the previous comic frame. A new frame is created only when the behavior
    /// enables it, so a behavior without a frame leaves none on screen. The new frame starts fully
    /// transparent, is placed at the origin of the sub canvas, and fades in over one second. Its
    /// logo visibility comes from the behavior.
    /// </summary>
    public void SetComicFrame(Behavior b)
    {
        Destroy(_ComicFrame);
        if (b.FRAME_ENABLE)
        {
            _ComicFrame = Instantiate(_ComicFramePrefab);
            _ComicFrame.GetComponent<CanvasGroup>().alpha = 0;
            _ComicFrame.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins._canvasSub.transform);
            _ComicFrame.transform.localPosition = Vector3.zero;
            _ComicFrame.GetComponent<CanvasGroup>().DOFade(3, 1.0f);
            _ComicFrame.GetComponent<ComicFrameManager>().EnableLogo(b.LOGO_ENABLE);
        }
    }
    /// <summary>
    /// Plays the end credits from the behavior in order. Each entry gets its own UI object,
    /// parented under the comic frame and offset horizontally by END_CREDIT_POS_X. Every entry is
    /// given the behavior's END_CREDIT_DURATION as its total time. The next entry starts after this
    /// entry's NextDuration, so entries can overlap on screen.
    /// </summary>
    public IEnumerator ShowEndCredit(Behavior b)
    {
        // Sets up the skip prompt before the first credit appears, so the credits can be skipped
        // while they play.
        CreditSkip();
        foreach(var c in b.END_CREDITs)
        {
          var endcredit= Instantiate(_EndCreditUIPrefab);
            // With no comic frame there is nothing to attach the credit to, so the entry is passed
            // over. Its NextDuration wait is skipped as well, so the next entry follows at once.
            if (_ComicFrame == null | endcredit == null)
            {
                continue;
            }
            endcredit.transform.SetParent(_ComicFrame.transform);
            endcredit.transform.localPosition = new Vector3(b.END_CREDIT_POS_X, 0, 0);
            c.TotalDuration = b.END_CREDIT_DURATION;
            endcredit.GetComponent<EndCreditUIManager>().ShowCredit(c);
            yield return new WaitForSeconds(c.NextDuration);
        }
        // After the last entry the coroutine waits half of the credit duration before releasing
        // the behavior flow. For example, a duration of 8 holds for 4 more seconds.
        yield return new WaitForSeconds(b.END_CREDIT_DURATION / 2);
        BehaviorWait = false;
        NextBehavior();

    }
    /// <summary>
    /// Runs after a fixed 0.02-second delay, then shows or hides the event button. When showing it,
    /// the cut UI group is also re-enabled for input and raycasts. Existing shortcuts are always
    /// cleared. The talk shortcut and the hold-to-skip prompt are then added back only while no
    /// skip is in progress.
    /// </summary>
    public IEnumerator Wait_buttonEvent(bool flg,float wait)
    {
        yield return new WaitForSeconds(0.02f);
        _buttonEvent.SetActive(flg);
        if (flg)
        {
            _cutUiObjectGroup.SetActive(true);
            _cutUiObjectGroup.GetComponent<CanvasGroup>().interactable = true;
            _cutUiObjectGroup.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        if (!_skipFLG)
        {
            if (flg)
            {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonEvent, ESHORTCUTLAYOUT.TALK, "", false, true, CUTDATA.NAME);
            }
            else
            {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            }
            if (CUTDATA.SKIP_OK)
            {
                Destroy(_holdshortcht);
                _holdshortcht = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonNextCut, ESHORTCUTLAYOUT.TOP_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SKIP.ToString()), false, false, CUTDATA.NAME, true, false, false, 1f, null, true, true);
                // The handler matches the one in CreditSkip, except that a full ring fades out
                // without the vibration being stopped here.
                _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().elapsed.Subscribe(x =>
                {
                    _holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<UnityEngine.UI.Image>().fillAmount = x / _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().holdTime;
                    if (_holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<UnityEngine.UI.Image>().fillAmount != 0)
                    {
                        SingletonMonoBehaviour<Common.VibrationManager>.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString());
                    }
                    if (_holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<UnityEngine.UI.Image>().fillAmount == 1)
                    {
                        _holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<UnityEngine.UI.Image>().DOFade(0, 0.2f).SetEase(Ease.OutCirc);
                    }
                });
            }
        }
    }
    /// <summary>
    /// Companion to ShakeCamera. It clears ShakeFLG once the shake's duration has passed, which
    /// allows the next shake to start.
    /// </summary>
    public IEnumerator CancelbShakeCamera(float wait)
    {
        yield return new WaitForSeconds(wait);
        ShakeFLG = false;
    }
    /// <summary>
    /// Shakes this object's position for dur seconds, with strength str, vib vibrations and zero
    /// randomness. While a shake is running, further calls do not restart it. The controller
    /// vibration below still fires on every call, scaled by str.
    /// </summary>
    public void ShakeCamera(float dur,float str,int vib)
    {
        if (!ShakeFLG)
        {
            ShakeFLG = true;
            gameObject.transform.DOShakePosition(dur, str, vib, 0, false);
            StartCoroutine(CancelbShakeCamera(dur));
        }
        SingletonMonoBehaviour<AudioManager>.Ins.TaskVibe(0.2f, str);
    }
    /// <summary>
    /// Clears the shake flag on the BattleManager found in this object's parents, after the given
    /// delay.
    /// </summary>
    IEnumerator CancelShakeCamera(float wait)
    {
        yield return new WaitForSeconds(wait);
        gameObject.GetComponentInParent<BattleManager>().ShakeFLG = false;

    }

    public void DeathFade(GameObject C, int DURATION = 0, float DURATION_SUB = 0.2f, GameObject sh = null)
    {
        StartCoroutine(Fade(C, DURATION, DURATION_SUB, sh));
    }

    /// <summary>
    /// Fades a sprite, and optionally its shadow, from alpha 1 to 0 in 101 steps on a 50% grey
    /// tint, then deactivates C. Each present object waits DURATION_SUB per step. With both present
    /// and 0.2 seconds per step, the fade takes about 101 × 2 × 0.2 = 40.4 seconds. With C alone it
    /// takes about 20.2 seconds.
    /// </summary>
    public IEnumerator Fade(GameObject C, int DURATION = 0, float DURATION_SUB = 0.2f, GameObject sh = null)
    {


        var waitmin = new WaitForSeconds(DURATION_SUB);
        for (var i = 100; i >= 0; i--)
        {
            {
                if (C != null)
                {
                    // Switches C to the _spriteUnli material on each step before its colour is
                    // set.
                    C.GetComponent<SpriteRenderer>().material = _spriteUnli;
                    C.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, i / 100.0f);
                    yield return waitmin;
                    
                }
                if (sh != null)
                {
                    sh.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, i / 100.0f);
                    yield return waitmin;
                }

            }

        }

        C.SetActive(false);

    }

    /// <summary>
    /// Looks up the shadow object registered in OBJLISTs for an ID, matching both the type and the
    /// numeric ID. Players are matched through GetCharaID, while enemies and objects use their own
    /// enum IDs. FX and any other type return null.
    /// </summary>
    public GameObject GetObjSh(ID_DATA id)
    {
        GameObject shandow = null;

        switch (id.OBJIDTYPE)
        {
            case EOBJIDTYPE.PLAYER:
                shandow = OBJLISTs.Find(ol => ol.OBJIDTYPE == id.OBJIDTYPE && ol.ID == (int)GetCharaID(id.CHARAID)).SHADOW;
                break;
            case EOBJIDTYPE.ENEMY:
                shandow  = OBJLISTs.Find(ol => ol.OBJIDTYPE == id.OBJIDTYPE && ol.ID == (int)id.ENEMYID).SHADOW;
                break;
            case EOBJIDTYPE.OBJECT:
                shandow = OBJLISTs.Find(ol => ol.OBJIDTYPE == id.OBJIDTYPE && ol.ID == (int)id.OBJID).SHADOW;
                break;
            case EOBJIDTYPE.FX:
                Debug.Log("Fxにシャドーオブジェクトは存在しない");
                break;
        }
        return shandow;
    }


    /// <summary>
    /// Plays the event-end sound and starts the battle-in screen fade. It also fades this canvas
    /// group out over DURATION_SUB, holds for DURATION, then fades it back in. Unlike CoAnten, it
    /// does not hold the behavior flow.
    /// </summary>
    public IEnumerator CoAntenNoBehavior(float DURATION =0, float DURATION_SUB = 0)
    {
   
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.EVENT_END);
        StartFade(FadeManager.EFADETYPE.BATTLEIN);
        gameObject.GetComponent<CanvasGroup>().DOFade(0, DURATION_SUB);
        yield return new WaitForSeconds(DURATION);
        gameObject.GetComponent<CanvasGroup>().DOFade(1, DURATION_SUB);
    }
    /// <summary>
    /// Same canvas fade-out, hold and fade-in as CoAntenNoBehavior, but without the sound or the
    /// screen fade.
    /// </summary>
    public IEnumerator CoMeitenNoBehavior(float DURATION = 0, float DURATION_SUB = 0)
    {
        gameObject.GetComponent<CanvasGroup>().DOFade(0, DURATION_SUB);
        yield return new WaitForSeconds(DURATION);
        gameObject.GetComponent<CanvasGroup>().DOFade(1, DURATION_SUB);
    }
    
    /// <summary>
    /// Fades this canvas group out for DURATION, then back in. WaitBehavior holds the behavior flow only
    /// for the length of the fade.
    /// </summary>
    public IEnumerator CoAnten(float DURATION =0, float DURATION_SUB = 0)
    {
   
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.EVENT_END);
        StartFade(FadeManager.EFADETYPE.BATTLEIN);
        gameObject.GetComponent<CanvasGroup>().DOFade(0, DURATION_SUB);
        // Started as a separate coroutine, so the hold runs alongside the fade instead of delaying
        // it.
        StartCoroutine(WaitBehavior(DURATION_SUB));
        yield return new WaitForSeconds(DURATION);
        gameObject.GetComponent<CanvasGroup>().DOFade(1, DURATION_SUB);
    }
    /// <summary>
    /// Same as CoAnten without the sound or the screen fade. The behavior flow is held for
    /// DURATION_SUB while the canvas stays dark for DURATION.
    /// </summary>
    public IEnumerator CoMeiten(float DURATION = 0, float DURATION_SUB = 0)
    {
        gameObject.GetComponent<CanvasGroup>().DOFade(0, DURATION_SUB);
        StartCoroutine(WaitBehavior(DURATION_SUB));
        yield return new WaitForSeconds(DURATION);
        gameObject.GetComponent<CanvasGroup>().DOFade(1, DURATION_SUB);


    }
    /// <summary>
    /// Ends the cut scene. If a skip is in progress, it first disables the camera, destroys any
    /// remaining credit objects, stops sound effects, hides the name board and clears _skipFLG. It
    /// then plays the end sound, starts the fade, clears the shortcuts and waits TerminateWait
    /// twice before closing. For example, a wait of 0.5 closes the screen after 1 second. The clear
    /// is recorded in the between the two waits.
    /// </summary>
    public IEnumerator Terminate(bool dungenflg = false, bool gotoguild = false,bool cancelcrealcut=false)
    {
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.NONE);
        if (_skipFLG)
        {
            _battleCamera.DisabledProCamera2D();
            _creditObjs.ForEach(c => {if (c != null) { Destroy(c); } });
            SingletonMonoBehaviour<AudioManager>.Ins.StopSE();
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
            _skipFLG = false;
        }

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.EVENT_END);
        StartFade(FadeManager.EFADETYPE.BATTLEIN);
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        yield return new WaitForSeconds(_systemVariableMaster.ScreenCut.TerminateWait);
        // Unless cancelcrealcut is set, this cut is recorded as cleared in the archive record. It
        // is also added to the temporary quest data, when that data exists.
        if (!cancelcrealcut)
        {
            UpdateArchiveRecordData_in a = new UpdateArchiveRecordData_in();
            a.eCONDITION = ECONDITION.CUT_SCENE;
            a.CUTID = CUTDATA.ID;
            _saveData.archiverecord.UpdateArchiveRecordData(a);
            if (_saveData.tmpQuestData != null)
            {
                _saveData.tmpQuestData.TEMP_CLEAR_CUTIDs.Add(CUTDATA.ID);
            }
        }
        yield return new WaitForSeconds(_systemVariableMaster.ScreenCut.TerminateWait);
        if (gotoguild)
        {
            SingletonMonoBehaviour<GameManager>.Ins.OpenGuildScrean();
        }
        ScreenClose(dungenflg);
    }

    /// <summary>
    /// Assigns the animator controller from the character master entry whose ID matches this
    /// character's player ID.
    /// </summary>
    void SetAnimation(GameObject BChara, CharaData charadata)
    {
        var a = BChara.GetComponent<Animator>();
        var k = _charaMaster.Charas.Find(ch => ch.ID == charadata.PlayerData.eCHARAID);
        a.runtimeAnimatorController = k.ANIMATOR_CONTROLLER;
    }
    /// <summary>
    /// Slides the two letterbox bars in over 0.1 seconds, to y 500 and y -850. They stay there for
    /// wait seconds, then slide back out to ±2026.
    /// </summary>
    public IEnumerator NomalFade(float wait = 0.2f)
    {
        _NomalFadeUp.transform.DOLocalMove(new Vector3(0,500), 0.1f).SetEase(Ease.OutCirc);
        _NomalFadeDown.transform.DOLocalMove(new Vector3(0, -850), 0.1f).SetEase(Ease.OutCirc);
        yield return new WaitForSeconds(wait);
        _NomalFadeUp.transform.DOLocalMove(new Vector3(0, 2026), 0.1f).SetEase(Ease.InCirc);
        _NomalFadeDown.transform.DOLocalMove(new Vector3(0, -2026), 0.1f).SetEase(Ease.InCirc);
    }
    /// <summary>
    /// Letterbox effect with particles that also dims everyone who is not acting. Party members
    /// other than SEQ are greyed to half alpha unless ALL is set. Living enemies other than
    /// ENEMYSEQ are darkened unless ALLENEMY is set. After wait seconds the bars retract over 0.15
    /// seconds and the colours are reset.
    /// </summary>
    public IEnumerator SpecialFade(int SEQ,int ENEMYSEQ,bool ALL = false,bool ALLENEMY = false,float wait=1,EFORCETARGET FORCETARGETPT = EFORCETARGET.NONE)
    {
        _SpecialFadefx.GetComponent<ParticleSystem>().Play();
        _NomalFadeUp.transform.DOLocalMove(new Vector3(0, 500), 0.1f).SetEase(Ease.OutCirc);
        _NomalFadeDown.transform.DOLocalMove(new Vector3(0, -850), 0.1f).SetEase(Ease.OutCirc);
        
        BCHARs.ForEach(c => { if (!ALL && c.GetComponent<CutSceneActionManager>().charaData.SEQ != SEQ)
            { c.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f); } });
        BCHARENEMYs.ForEach(e => { if (!ALLENEMY&&e.GetComponent<CutSceneActionManager>().charaData.SEQ != ENEMYSEQ && !e.GetComponent<CutSceneActionManager>().charaData.DeathFlg)
            {e.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.2f, 1f); }

             // A forced party or self target darkens every living enemy, even the one at ENEMYSEQ
             // and even when ALLENEMY is set.
             switch (FORCETARGETPT)
            {
                case EFORCETARGET.FORCEPARTYTARGET:
                    if (!e.GetComponent<CutSceneActionManager>().charaData.DeathFlg)
                    {
                        e.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.2f, 1f);
                    }
                    break;
                case EFORCETARGET.FORCESELFTARGET:
                    if (!e.GetComponent<CutSceneActionManager>().charaData.DeathFlg)
                    {
                        e.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.2f, 1f); 
                    }
                    break;
            }
        });
        yield return new WaitForSeconds(wait);
        _SpecialFadefx.GetComponent<ParticleSystem>().Stop();
        _NomalFadeUp.transform.DOLocalMove(new Vector3(0, 2026), 0.15f).SetEase(Ease.InCirc);
        _NomalFadeDown.transform.DOLocalMove(new Vector3(0, -2026), 0.15f).SetEase(Ease.InCirc);
        BCHARs.ForEach(c => {  c.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1); });
        // Every party member is reset to white. Only living enemies are reset, so dead enemies
        // keep their current colour.
        BCHARENEMYs.ForEach(e => { if (!e.GetComponent<CutSceneActionManager>().charaData.DeathFlg)
            { e.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1); } });
      
    }

    /// <summary>
    /// Revives every saved character and adds the heal value that GetHealValue computes from the
    /// rate, the current HP and the maximum HP. When EffectFlg is set, it also plays the rest-heal
    /// sound and runs the heal volume change.
    /// </summary>
    void PlayerHeal(float healrate,bool EffectFlg)
    {
        _saveData.charaDatas.ForEach(C=> {
            C.DeathFlg = false;
            var PChealValue = SingletonMonoBehaviour<UtilityManager>.Ins.GetHealValue(false, healrate, C.currentHp, C.Hp);
            C.currentHp += PChealValue; });
        if (EffectFlg)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.REST_HEAL, true);
            StartCoroutine(CoVolume(_screenCutVariable.HEAL_VOLUMEPARMS, _screenCutVariable.HEAL_VOLUM_DURATION));
        }
       
    }
    /// <summary>
    /// Finds the bonfire object, fires its stop and fade animator triggers, and turns off its 2D
    /// light and powder effect children.
    /// </summary>
    void BonfireExtinguishing()
    {
        ID_DATA BorisID = new ID_DATA();
        BorisID.OBJIDTYPE = EOBJIDTYPE.OBJECT;
        BorisID.OBJID = EOBJID.BORNFIRE;
        var TargetObj = GetObj(BorisID);
        TargetObj.GetComponent<Animator>().SetTrigger("stop");
        TargetObj.GetComponent<Animator>().SetTrigger("fade");
        TargetObj.FindChildObject("Point Light 2D").SetActive(false);
        TargetObj.FindChildObject("fx_powder").SetActive(false);
    }

    /// <summary>
    /// Reverse of BonfireExtinguishing. It fires the start trigger and turns the light and powder
    /// children back on.
    /// </summary>
    void BonfireIgnition()
    {
        ID_DATA BorisID = new ID_DATA();
        BorisID.OBJIDTYPE = EOBJIDTYPE.OBJECT;
        BorisID.OBJID = EOBJID.BORNFIRE;
        var TargetObj = GetObj(BorisID);
        TargetObj.GetComponent<Animator>().SetTrigger("start");
        TargetObj.FindChildObject("Point Light 2D").SetActive(true);
        TargetObj.FindChildObject("fx_powder").SetActive(true);
    }

    /// <summary>
    /// Opens the magic selection screen inside the sub screen, with an enhancement that costs
    /// nothing. When the UI finishes, the sub screen is closed and then SelectMagicEnd runs, in the
    /// order the listeners were added. The behavior, if given, supplies the sub-mode, rarity and
    /// magic type filters.
    /// </summary>
    void OpenMagicSelectScreen(ESELECTMAGICMODE eSELECTMAGICMODE, Behavior behavior = null)
    {
        EnhanceData _eQUESTENHANCEDATA = new EnhanceData();

        UnityEvent EndEventUI = new UnityEvent();
        EndEventUI.AddListener(() => { SubScreenInitialize(false); });
        EndEventUI.AddListener(() => { SelectMagicEnd(); });

        SubScreenInitialize(true);
        _eQUESTENHANCEDATA.eCOSTTYPE = ECOSTTYPE.NONE;
        _eQUESTENHANCEDATA.CostNum = 0;
        _eQUESTENHANCEDATA.Value = 0;
        var In = new MagicSelectManager_In();
        In.eSELECTMAGICMODE = eSELECTMAGICMODE;
        In.EndEvent = new UnityEvent();
        In.EndEvent_UI = EndEventUI;
        In.enhanceData = _eQUESTENHANCEDATA;

        if (behavior != null)
        {
            In.eSELECTMAGICMODE_SUB = behavior.eSELECTMAGICMODE_SUB;
            In.eRARITY = behavior.eRARITY;
            In.eMAGICTYPE = behavior.eMAGICTYPE;
        }
        // In singular mode, each bonfire singular entry from system parameters is copied into a
        // new Singular object for the screen's list.
        if (eSELECTMAGICMODE == ESELECTMAGICMODE.SINGULA)
        {
            In.Singulars = new List<Singular>();
            foreach (var singular in _systemVariableMaster.SystemPrm.BornFierSingulars)
            {
                Singular single = new Singular();
                single.eSINGULAR = singular.eSINGULAR;
                single.Prob = singular.Prob;
                single.MaxExValue = singular.MaxExValue;
                single.MinExValue = singular.MinExValue;
                In.Singulars.Add(single);
            }
        }
        SingletonMonoBehaviour<GameManager>.Ins.OpenSelectMagicScreen(In);
    }



    void onSelectButton(GameObject button)
    {
        SingletonMonoBehaviour<UtilityManager>.Ins.SetPointer(button, 20, 20);
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT);
    }
    /// <summary>
    /// Bonfire version of the magic selection. The OK sound plays before the cost check, so with no
    /// SelectCost left the sound plays but nothing opens. Bonfire item input is locked while the
    /// screen is open.
    /// </summary>
    void OpenMagicSelectScreenBonfier(ESELECTMAGICMODE eSELECTMAGICMODE)
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.OK, true);
        if (_saveData.currentDungeon.SelectCost <= 0)
        {
            return;
        }
        _bDUiItem.GetComponent<CanvasGroup>().interactable = false;
        _bDUiItem.GetComponent<CanvasGroup>().blocksRaycasts = false;

        EnhanceData _eQUESTENHANCEDATA = new EnhanceData();
        UnityEvent EndEventUI = new UnityEvent();
        UnityEvent EndEvent = new UnityEvent();
        UnityEvent CancelEvent = new UnityEvent();
        EndEventUI.AddListener(() => { SelectMagicEnd(); });
        // A finished selection charges the bonfire cost first and then closes the menu.
        EndEvent.AddListener(() => { BonFireCost(); });
        EndEvent.AddListener(() => { TouchClose(); });
        // Cancelling unlocks the bonfire items. It then adds the sub-screen close to EndEventUI,
        // so the bonfire sub screen closes only when the UI ends after a cancel, and only after
        // SelectMagicEnd. Each cancel adds another listener.
        CancelEvent.AddListener(() => {
            _bDUiItem.GetComponent<CanvasGroup>().interactable = true;
            _bDUiItem.GetComponent<CanvasGroup>().blocksRaycasts = true;
            EndEventUI.AddListener(() => { SubScreenInitialize(false, COMDATA.ESCREENCUT.BONFIRE); });
        });
        SubScreenInitialize(true, COMDATA.ESCREENCUT.BONFIRE);
        _eQUESTENHANCEDATA.eCOSTTYPE = ECOSTTYPE.NONE;
        _eQUESTENHANCEDATA.CostNum = 0;
        _eQUESTENHANCEDATA.Value = 0;
        var In = new MagicSelectManager_In();
        In.eSELECTMAGICMODE = eSELECTMAGICMODE;
        In.EndEvent = EndEvent;
        In.EndEvent_UI = EndEventUI;
        In.CancelEvent = CancelEvent;
        In.enhanceData = _eQUESTENHANCEDATA;
        if (eSELECTMAGICMODE == ESELECTMAGICMODE.SINGULA)
        {
            In.Singulars = new List<Singular>();
            foreach (var singular in _systemVariableMaster.SystemPrm.BornFierSingulars)
            {
                Singular single = new Singular();
                single.eSINGULAR = singular.eSINGULAR;
                single.Prob = singular.Prob;
                single.MaxExValue = singular.MaxExValue;
                single.MinExValue = singular.MinExValue;
                In.Singulars.Add(single);
            }
        }
        SingletonMonoBehaviour<GameManager>.Ins.OpenSelectMagicScreen(In);
    }
    
    /// <summary>
    /// Shows a heal confirmation dialog whose text fills the rate in as a percentage, so 0.5
    /// becomes "50%". EndEventA has no listeners. EndEventB is passed as the dialog's second event;
    /// it closes the sub screen and then applies HealHPEnd with the same rate.
    /// </summary>
    void HealHP(float healrate)
    {
        var EndEventA = new UnityEvent();
        var EndEventB = new UnityEvent();
        EndEventB.AddListener(()=> { SubScreenInitialize(false); });
        EndEventB.AddListener(() => { HealHPEnd(healrate); });
        StringConv StrConv = new StringConv();
        StrConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HP_HEAL);
        StrConv.VALUE_F = (healrate * 100) + "%";
        string text = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(StrConv);
        SubScreenInitialize(true);
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(text, EndEventA, false, EndEventB);
    }
}
