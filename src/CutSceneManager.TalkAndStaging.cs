/*
 * Runs the talk and staging steps of a cut scene. A Behavior record becomes a cinematic talk
 * panel, a story panel or a speech balloon placed at a character, and the scene then either
 * advances on a timer or waits for a button press. Helpers add lights, fades, post-processing
 * volumes, animator triggers, enemy-size UI scaling and camera moves. Battle UI objects can be
 * raised above the cut scene by changing their canvas sort order; the original order and active
 * state go into _bDUIPickUps, and HIDEN_BDUIP or BDUIPickUpOFF must later restore them. Credit and
 * auto-save titles are shown by instantiating the credit prefab under the sub canvas.
 */
using CALBETEC.UI;
using Cysharp.Threading.Tasks;
using CUT;
using Common;
using CAM;
using CHAR;
using System.Linq;
using DG.Tweening;
using COMDATA;
using UnityEngine.Rendering;
using System.Diagnostics;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using TUT;
using CREDIT;
using QUEST;
using UniRx;
using CINEMA;
using Object = UnityEngine.Object;

public partial class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// True only when a dungeon screen exists and save data holds a current dungeon; callers test
    /// it first so that reading _saveData.currentDungeon after it in an &amp;&amp; chain cannot
    /// reach a null dungeon.
    /// </summary>
    private bool IsDungeon() {
        if (GameManager.Ins.GetScreenDungeon() ==null||_saveData.currentDungeon==null) {
            return false;
        }
        return true;
    }

    public      void StartCinemaTalk(Behavior behavior) {
        // Sets _abyssTalkSkipFlg when in a MUGEN dungeon and the cut data ID's name contains
        // "INCOMING"; this method never clears it again.
        if (IsDungeon() && _abyssTalkSkipFlg == false 
            && CUTDATA.ID.ToString().Contains("INCOMING") && _saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN) {

            _abyssTalkSkipFlg = true;
        }
        var cinemaView = new CinematicUiManager.CinematicTalkViewData();

        string charaName = GetCharaName(behavior);
        // The message key is the talk enum name, an underscore, then the name from GetCharaName,
        // so talk value A with name B looks up "A_B" in the INPUT table.
        var talkMsgStr = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, behavior.eCUTTALK + "_" + charaName);
        Debug.Log("TALK ID:" + UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, behavior.eCUTTALK + "_" + charaName));
        cinemaView.TALKMSG = talkMsgStr;

        cinemaView.DURATION = behavior.FUKIDASHI_DURATION;
        cinemaView.FACETYPE = behavior.FACETYPE;
        // A flipped balloon setting puts the panel on the left; otherwise it goes on the right.
        cinemaView.POS = behavior.FUKIDASHI_FLIP ? CINEMA_TALKPOS.LEFT :  CINEMA_TALKPOS.RIGHT;
        cinemaView.CHARATYPE = behavior.TALK_ID.OBJIDTYPE;

        // The speaker type decides where portrait and name come from: players from the character
        // master, enemies from the enemy master (name only, no portrait is set), and any other
        // type from the OBJLISTs entry with the same BSEQ, whose ID is cast to ECHARAID.
        switch (behavior.TALK_ID.OBJIDTYPE) {
        case EOBJIDTYPE.PLAYER:
            // CH_MAIN means whichever main character the save data currently holds; any other ID
            // is mapped through GetCharaID before the master lookup.
            if (behavior.TALK_ID.CHARAID == ECHARAID.CH_MAIN) {
                    var charaData = _saveData.GetMainCharaData();
                    cinemaView.IMAGE =
                    SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(ch => ch.ID == charaData.PlayerData.eCHARAID).IMGFACE;
                cinemaView.NAME = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, charaData.PlayerData.eCHARAID.ToString());
            } else {
                cinemaView.IMAGE =
                    SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(ch => ch.ID == GetCharaID(behavior.TALK_ID.CHARAID)).IMGFACE;
                cinemaView.NAME = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, GetCharaID(behavior.TALK_ID.CHARAID).ToString());
            }
            cinemaView.GRADIENT= behavior.TALK_FACEGRADIENT;
            break;
        case EOBJIDTYPE.ENEMY:
            ENEMY.EENEMYID eENEMYID=behavior.TALK_ID.ENEMYID;
            // EN_CUT_01 is resolved to the enemy ID held by _cutSceneManager_In, so one talk entry
            // can name different enemies per scene.
            if (eENEMYID == ENEMY.EENEMYID.EN_CUT_01) {
                // 特殊ギミック
                eENEMYID = _cutSceneManager_In.CUT_ENEMYID;
            }
            var enemy = SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(ch => ch.ID == eENEMYID);
            cinemaView.NAME = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, enemy.ID.ToString());
                break;
        default:
            // 特殊ギミック
            var b=OBJLISTs.Find(ol => ol.BSEQ == behavior.BSEQ);
            var ecomchara = (ECHARAID)b.ID;
            cinemaView.IMAGE =
            SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(ch => ch.ID == ecomchara).IMGFACE;
            cinemaView.NAME = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, ecomchara.ToString());
                break;
        }
        // Applied after the switch, so the override name replaces whichever name the speaker type
        // produced.
        if (behavior.TALK_OVERRIDENAME) {
            cinemaView.NAME = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,
                ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CUT_OVERRIDENAME);
        }
        // -1 turns this off; any other value is a BSEQ whose object's CutSceneActionManager
        // supplies the character name for the VALUE slot.
        if (behavior.TALK_CHANGE_BSEQ_VALUE_NAME != -1) {
            var stringConv=new StringConv();
            stringConv.format = cinemaView.TALKMSG;
            var eCharaID = GetObj(behavior.TALK_CHANGE_BSEQ_VALUE_NAME)
                .GetComponent<CutSceneActionManager>().charaData.PlayerData.eCHARAID;
            stringConv.VALUE=UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, eCharaID.ToString());
            cinemaView.TALKMSG=UtilityManager.Ins.StringFormattingConv(stringConv);
        }
        // The substitutions run in order, each formatting the output of the one before: BSEQ
        // character into VALUE, main character into VALUE, then main character into CHARA_NAME.
        if (behavior.TALK_CHANGE_MAIN_VALUE_NAME) {
            var stringConv=new StringConv();
            stringConv.format = cinemaView.TALKMSG;
            stringConv.VALUE=UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT,_saveData.GetMainCharaData().PlayerData.eCHARAID.ToString());
            cinemaView.TALKMSG=UtilityManager.Ins.StringFormattingConv(stringConv);
        }

        // CHARA_NAME is filled on every talk whenever a main character exists, whatever the
        // behavior flags.
        if (_saveData.GetMainCharaData() != null) {
            var stringConv = new StringConv();
            stringConv.format = cinemaView.TALKMSG;
            stringConv.CHARA_NAME=UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT,_saveData.GetMainCharaData().PlayerData.eCHARAID.ToString());
            cinemaView.TALKMSG=UtilityManager.Ins.StringFormattingConv(stringConv);
        }

        SingletonMonoBehaviour<CinematicUiManager>.Ins.SetTalk(cinemaView);

        // WAITBUTTONDURATION only works as a switch: nonzero advances after FUKIDASHI_DURATION
        // seconds, zero waits for the button via Wait_buttonEvent.
        if (behavior.WAITBUTTONDURATION != 0) {
            StartCoroutine(WaitBehavior(behavior.FUKIDASHI_DURATION));
        } else {
            StartCoroutine(Wait_buttonEvent(true));
        }

        // Looked up by talk ID and BSEQ; ResetTriggers runs before SetTrigger so a trigger still
        // queued from an earlier step cannot fire together with the new one.
        var charaGameObject = GetObj(behavior.TALK_ID, behavior.BSEQ);
        if (behavior.TALK_TRIGGER != "") {
            ResetTriggers(charaGameObject.GetComponent<Animator>());
            charaGameObject.GetComponent<Animator>().SetTrigger(behavior.TALK_TRIGGER);
        }
        // Zoom needs both the behavior flag and the cut data's TALKZOOM setting.
        if (behavior.ZoomFlg && CUTDATA.TALKZOOM) { 
            _battleCamera.AddZoomCameraTargetOne(charaGameObject,behavior.TALK_PROCAMERA);
        }
    }

    /// <summary>
    /// The main character name is only looked up when the battle UI screen exists; otherwise
    /// SetStory gets an empty name.
    /// </summary>
    public      void StartStory(Behavior behavior) {
        string charaName = "";

        if (_screenBDUI != null) {
            var charaData = _saveData.GetMainCharaData();

            charaName = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, charaData.PlayerData.eCHARAID.ToString());
        }

        var slipEffectCharaNameId = CUT.ECUTTALK.CUTTALK_NONE;
        // 「ワァ～テンションが上がるときっずべりっといっちゃうだから～」 セリフ用、特定キャラのスリップ時セリフの名前のMAINをプレイヤー名を切り替える
        if (IsDungeon() && _saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.SOLO 
            && _saveData.GetMainCharaData().PlayerData.eCHARAID == ECHARAID.CH_Wendy 
            && behavior.STORY.eCUTTALK == CUT.ECUTTALK.CUTTALK_EVENT_HAPPY_SLIP_000) {
            slipEffectCharaNameId = CUT.ECUTTALK.CUTTALK_EVENT_Charles_SLIP_000;
        }
        SingletonMonoBehaviour<CinematicUiManager>.Ins.SetStory(behavior.STORY,
            charaName,
            slipEffectCharaNameId);

        // Same advance rule as talk, but timed by STORY_DURATION.
        if (behavior.WAITBUTTONDURATION != 0) {
            StartCoroutine(WaitBehavior(behavior.STORY_DURATION));
        } else {
            StartCoroutine(Wait_buttonEvent(true));
        }
    }

    /// <summary>
    /// Zero duration destroys the previous balloon at once; a nonzero duration lets the old balloon
    /// fade out over that duration while the new one appears, so two balloons can overlap briefly.
    /// </summary>
    public      void StartTalk(Behavior behavior) {
        if (behavior.FUKIDASHI_DURATION == 0) {
            EndTalk();
        } else {
            if (_activeFukidashi != null) {
                StartCoroutine(_activeFukidashi.GetComponent<FukidashiManager>().FadeAndSelfDestruct(behavior.FUKIDASHI_DURATION));
            }
        }

        // The field always points at a fresh balloon; an old one that was told to fade destroys
        // itself.
        _activeFukidashi = Instantiate(_fukidashiPrefab);
        _activeFukidashi.GetComponent<Canvas>().sortingOrder = behavior.FUKIDASHI_SORTINGORDER;

        string charaName = GetCharaName(behavior);
        var talkMsgStr = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, behavior.eCUTTALK + "_" + charaName);
        Debug.Log("TALK ID:" + UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, behavior.eCUTTALK + "_" + charaName));

        // _startTark_talkPrm is one shared field overwritten on every call rather than a new
        // object each time.
        _startTark_talkPrm.eTALK_ANIME_TYPE = behavior.FUKIDASHITYPE;
        _startTark_talkPrm.MSG = talkMsgStr;
        _startTark_talkPrm.WITE = behavior.FUKIDASHI_DURATION;
        _startTark_talkPrm.SORTINGORDER = behavior.FUKIDASHI_SORTINGORDER;

        // A nonzero duration uses TalkStart; zero uses TalkKeep, leaving the balloon up until the
        // next StartTalk or EndTalk.
        if (behavior.FUKIDASHI_DURATION != 0) {
            _activeFukidashi.GetComponent<FukidashiManager>().TalkStart(_startTark_talkPrm);
        } else {
            _activeFukidashi.GetComponent<FukidashiManager>().TalkKeep(_startTark_talkPrm);
        }

        var charaGameObject = GetObj(behavior.TALK_ID, behavior.BSEQ);
        if (behavior.TALK_TRIGGER != "") {
            ResetTriggers(charaGameObject.GetComponent<Animator>());
            charaGameObject.GetComponent<Animator>().SetTrigger(behavior.TALK_TRIGGER);
        }
        // Parenting with worldPositionStays false puts the balloon at the character's origin, the
        // offsets shift it in the character's local space, and the reparent to _maskWindow keeps
        // that world spot; e.g. an X offset of 50 lands 50 units right of the character's origin
        // before the move.
        _activeFukidashi.transform.SetParent(charaGameObject.transform, false);
        var pos = _activeFukidashi.transform.localPosition;
        pos.x += behavior.FUKIDASHIADDJUST_X;
        pos.y += behavior.FUKIDASHIADDJUST_Y;
        _activeFukidashi.transform.localPosition = pos;
        _activeFukidashi.transform.SetParent(_maskWindow.transform);
        // The rotation is reset after the reparent so any rotation picked up from the character is
        // dropped.
        _activeFukidashi.transform.localRotation = _quaternion_zero;
        _activeFukidashi.GetComponent<FukidashiManager>().FukidashiFlip(behavior.FUKIDASHI_FLIP);
        // In timed mode a nonzero duration makes the new balloon fade itself after that time; in
        // button mode it stays until replaced or ended.
        if (behavior.WAITBUTTONDURATION != 0) {
            if (behavior.FUKIDASHI_DURATION != 0) {
                StartCoroutine(_activeFukidashi.GetComponent<FukidashiManager>().FadeAndSelfDestruct(behavior.FUKIDASHI_DURATION));
            }
            StartCoroutine(WaitBehavior(behavior.FUKIDASHI_DURATION));
        } else {
            StartCoroutine(Wait_buttonEvent(true));
        }
        if (behavior.ZoomFlg && CUTDATA.TALKZOOM) { 
            _battleCamera.AddZoomCameraTargetOne(charaGameObject,behavior.TALK_PROCAMERA);
        }
    }

    /// <summary>
    /// With no active balloon this does nothing; clearing the field keeps the next StartTalk from
    /// starting a fade on a destroyed object.
    /// </summary>
    public      void EndTalk() {
        if (_activeFukidashi != null) {
            Destroy(_activeFukidashi);
            _activeFukidashi = null;
        }
    }

    /// <summary>
    /// Only acts when flip is true: the sprite is unflipped when DCHARA is left of obj and flipped
    /// otherwise, including at equal x.
    /// </summary>
    public      void FlipTalk(GameObject obj, bool flip) {
        bool flg = obj.GetComponent<SpriteRenderer>().flipX;
        if (flip) {
            if (DCHARA.transform.localPosition.x < obj.transform.localPosition.x) {
                obj.GetComponent<SpriteRenderer>().flipX = false;
            } else {
                obj.GetComponent<SpriteRenderer>().flipX = true;
            }
        }
    }
    /// <summary>
    /// Builds a child light under obj; with defaults it is a point light at the local origin with
    /// zero intensity, zero range and all-zero color, and the tag is applied only when non-empty.
    /// ForcePixel makes it always render per pixel.
    /// </summary>
    public  void SetLight(GameObject obj,Vector3 pos = new Vector3(), float inte=0, float range=0, Color color=new Color(), string tag = "", Quaternion rotation=new Quaternion(), LightType type= LightType.Point, bool riderflg= false) {
        var lightObj = new GameObject();
        if (tag != "") {
            lightObj.tag = tag;
        }
        lightObj.transform.SetParent(obj.transform);
        lightObj.transform.localPosition = pos;
        lightObj.transform.localRotation = rotation;
        lightObj.AddComponent(typeof(Light));
        lightObj.GetComponent<Light>().type = type;
        lightObj.GetComponent<Light>().renderMode = LightRenderMode.ForcePixel;
        lightObj.GetComponent<Light>().intensity = inte;
        lightObj.GetComponent<Light>().range = range;
        lightObj.GetComponent<Light>().color = color;
        lightObj.GetComponent<Light>().enabled = true;
    }
    /// <summary>
    /// After 0.3 seconds, targets the enemy with the largest local x; a tie keeps the earlier
    /// index, so x values 1, 5, 5 select index 1.
    /// </summary>
    public  IEnumerator InitTarget() {
        yield return new WaitForSeconds(0.3f);
        var xpos=0f;
        var no1seq = 0;
        var count = 0;
        BCHARENEMYs.ForEach(be => {
            if (count == 0) {
                xpos = be.transform.localPosition.x;
                no1seq = count;
            } else if (be.transform.localPosition.x > xpos) {
                xpos = be.transform.localPosition.x;
                no1seq = count;
            }

            count++;
        });
        BCHARENEMYs[no1seq].GetComponent<BattleTargetManager>().SetTarget(false);
    }
    /// <summary>
    /// Each call instantiates a new fade object, centered under this manager, and hands it the fade
    /// settings.
    /// </summary>
    public  void StartFade(FadeManager.EFADETYPE eFADETYPE, bool fadeblackflg = false, float wait = 0.2f, bool forceblack = false) {
        GameObject fadeObj = Instantiate(FadePrefab);
        fadeObj.transform.SetParent(this.gameObject.transform, false);
        fadeObj.transform.localPosition = new Vector3(0, 0);
        fadeObj.GetComponent<FadeManager>().Fade(eFADETYPE, fadeblackflg, wait,forceblack);
    }

    /// <summary>
    /// Without a profile, the volume parameter list is applied and the coroutine waits
    /// VOLUME_DURATION; with a profile, the camera volume is switched on, the profile is assigned
    /// to the main camera's Volume and depth is switched off, with no wait.
    /// </summary>
    private IEnumerator CoVolume(Behavior behavior) {
        if (behavior.VOLUME_PROFILE == null) {
            _gameManager.SetProcessing(behavior.VOLUMEPARMS);
            yield return new WaitForSeconds(behavior.VOLUME_DURATION);
        } else {
            _battleCamera.SwitchVolume(true);
            GameManager.Ins.mainCameraObject.GetComponent<Volume>().profile = behavior.VOLUME_PROFILE;
            GameManager.Ins.SwithcDepth(false);
        }
    }
    /// <summary>
    /// Applies the given parameters, then waits; 0.2 seconds by default.
    /// </summary>
    private IEnumerator CoVolume(List<VolumeParm> VOLUMEPARMS,float wait = 0.2f) {
        _gameManager.SetProcessing(VOLUMEPARMS);
        yield return new WaitForSeconds(wait);
    }

    /// <summary>
    /// Multiplies the current sizeDelta, so repeated calls compound; e.g. M turns 100×100 into
    /// 280×120. S only grows height by 1.2, L and OBJ triple the width, LL, LAV and XLL quadruple
    /// it, and XL stays unchanged. The Vector3 is converted to Vector2, so z is dropped.
    /// </summary>
    private     void SetSize(ENEMY.ESIZE size,GameObject obj) {
        switch (size) {
        case ENEMY.ESIZE.S:
            obj.GetComponent<RectTransform>().sizeDelta = new Vector3(
                x:obj.GetComponent<RectTransform>().sizeDelta.x,
                y:obj.GetComponent<RectTransform>().sizeDelta.y * 1.2f);
            break;
        case ENEMY.ESIZE.M:
            obj.GetComponent<RectTransform>().sizeDelta = new Vector3(
                x:obj.GetComponent<RectTransform>().sizeDelta.x * 2.8f,
                y:obj.GetComponent<RectTransform>().sizeDelta.y * 1.2f);
            break;
        case ENEMY.ESIZE.L:
            obj.GetComponent<RectTransform>().sizeDelta = new Vector3(
                x:obj.GetComponent<RectTransform>().sizeDelta.x * 3f,
                y:obj.GetComponent<RectTransform>().sizeDelta.y);
            break;
        case ENEMY.ESIZE.LL:
            obj.GetComponent<RectTransform>().sizeDelta = new Vector3(
                x:obj.GetComponent<RectTransform>().sizeDelta.x * 4f,
                y:obj.GetComponent<RectTransform>().sizeDelta.y);
            break;
        case ENEMY.ESIZE.OBJ:
            obj.GetComponent<RectTransform>().sizeDelta = new Vector3(
                x:obj.GetComponent<RectTransform>().sizeDelta.x * 3f,
                y:obj.GetComponent<RectTransform>().sizeDelta.y);
            break;
        case ENEMY.ESIZE.LAV:
            obj.GetComponent<RectTransform>().sizeDelta = new Vector3(
                x:obj.GetComponent<RectTransform>().sizeDelta.x * 4f,
                y:obj.GetComponent<RectTransform>().sizeDelta.y);
            break;
        case ENEMY.ESIZE.XLL:
            obj.GetComponent<RectTransform>().sizeDelta = new Vector3(
                x:obj.GetComponent<RectTransform>().sizeDelta.x * 4f,
                y:obj.GetComponent<RectTransform>().sizeDelta.y);
            break;
        case ENEMY.ESIZE.XL:
            break;
        }
    }

    /// <summary>
    /// Clears every trigger parameter on the animator, leaving bools, floats and ints as they are.
    /// </summary>
    private     void ResetTriggers(Animator self) {
        foreach (var p in self.parameters) {
            if (p.type == AnimatorControllerParameterType.Trigger) {
                self.ResetTrigger(p.name);
            }
        }
    }

    /// <summary>
    /// Clears _scrollFlg once the wait ends.
    /// </summary>
    private     IEnumerator WaitScrollTime(float wait) {
        yield return new WaitForSeconds(wait);
        _scrollFlg = false;
    }

    /// <summary>
    /// A null object ends the coroutine without waiting; an empty trigger still waits but sets
    /// nothing.
    /// </summary>
    private     IEnumerator WaitAnimate(GameObject obj,string trig ,float wait) {
        if (obj != null) {
            yield return new WaitForSeconds(wait);

            if (trig != "") {
                ResetTriggers(obj.GetComponent<Animator>());
                obj.GetComponent<Animator>().SetTrigger(trig);
            }
        }
    }

    public      IEnumerator ShowBattle(float wait = 0f, float scspeed = 0.25f, bool bgmstayloop = false) {
        yield break;
    }
    // ボタン表示と連動して操作可能にする
    public      IEnumerator Wait_buttonEvent(bool flg = true, bool shortcutclear = true) {
        BehaviorWait = true;
        yield return new WaitForSeconds(0.02f);
        _buttonEvent.SetActive(flg);
        if (flg) {
            _cutUiObjectGroup.SetActive(true);
            _cutUiObjectGroup.GetComponent<CanvasGroup>().interactable = true;
            _cutUiObjectGroup.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        if (shortcutclear) SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

        // While skipping, no shortcuts are set up at all; otherwise the talk button is registered,
        // or shortcuts are cleared when flg is false.
        if (!_skipFLG) {
            if (flg) {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonEvent, ESHORTCUTLAYOUT.TALK, "", false, true, CUTDATA.NAME);
            } else {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            }


            // Any earlier hold-to-skip icon is destroyed and a new one is made at the top right
            // and bound to the hold controller.
            if (CUTDATA.SKIP_OK) {
                Object.Destroy(_holdshortcht);
                _holdshortcht = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonNextCut,
                    ESHORTCUTLAYOUT.TOP_R,
                    UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,
                        ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SKIP.ToString()), false, false, CUTDATA.NAME, true, false, false, 1f, null, true, true);
                _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().Init(_holdshortcht);
                // The fill is elapsed over holdTime, so a 1 second hold at 0.5 seconds shows half.
                // Vibration runs while the fill is nonzero; at full it stops and the image fades
                // out over 0.2 seconds.
                _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().elapsed.Subscribe(x => {
                    _holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().fillAmount =
                        x / _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().holdTime;
                    if (_holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().fillAmount != 0f) {
                        Common.VibrationManager.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString());
                    }

                if (_holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().fillAmount == 1f) {
                    VibrationManager.Ins.StopVibration();
                    _holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().DOFade(0f, 0.2f)
                        .SetEase(Ease.OutCirc);
                }
                });
            }
        }
    }
    /// <summary>
    /// Turns clicks on or off without changing how the next-cut button looks.
    /// </summary>
    private      void SwitchNextCutButton(bool flg) {
        _buttonNextCut.GetComponent<CanvasGroup>().interactable = flg;
        _buttonNextCut.GetComponent<CanvasGroup>().blocksRaycasts = flg;
    }

    public      void AddTutorial(Tutorial tutorial) {
    }

    public      void AddTutorial(List<Tutorial> tutorials) {
        foreach (var tutorial in tutorials) {
        }
    }

    public      void SetShadow() {
    }

    /// <summary>
    /// Does nothing while skipping; PAN_ZOOM gives the whole control data to manual camera control,
    /// RESET uses only its duration, and other control types are ignored.
    /// </summary>
    public      void CoCameraControl(CameraControl c, int BSEQ) {
        if (_skipFLG) {
            return;
        }

        switch (c.ECAMERA_CONTROL) {
        case ECAMERA_CONTROL.PAN_ZOOM:
            _battleCamera.CameraManualControl(c);
                break;
        case ECAMERA_CONTROL.RESET:
            _battleCamera.CameraReset(c.DURATION);
            break;
    }
    }
    /// <summary>
    /// Only waits 0.1 seconds.
    /// </summary>
    public      IEnumerator CoPlayPAN(Behavior b) {
        yield return new WaitForSeconds(0.1f);
    }

    // ビヘイビアの終了まで継続表示、BDUIPickUpOFF()が必要 エンド時にリストクリア
    public      void DisplayBDUi(EUIOBJ eEUIOBJ) {
        // Stays raised until restored by HIDEN_BDUIP or BDUIPickUpOFF. Returns before recording
        // anything when the battle UI screen is missing.
        var pickUp = new BDUIPickUp();
        if (_screenBDUI == null) {
            Debug.Log("BDUI 未生成");
            return;
        }
        pickUp.UIOBJ = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(eEUIOBJ);
        // Active state and sort order are saved before they are changed, because the restore
        // methods put back exactly these values.
        pickUp.bk_ActiveFlg = pickUp.UIOBJ.activeSelf;
        pickUp.UIOBJ.SetActive(true);
        pickUp.bk_OrderinLayer = pickUp.UIOBJ.GetComponent<Canvas>().sortingOrder;
        // LACRIMA is sorted one above the shared pick-up order so it draws over other raised
        // objects.
        if (eEUIOBJ == EUIOBJ.LACRIMA) {
            pickUp.UIOBJ.GetComponent<Canvas>().sortingOrder = _screenCutVariable.BDUIPickUpOder+1;
        } else {
            pickUp.UIOBJ.GetComponent<Canvas>().sortingOrder = _screenCutVariable.BDUIPickUpOder;
        }

        // ITEM and MENU become clickable; this CanvasGroup change is not recorded, so the restore
        // methods do not undo it.
        if (eEUIOBJ == EUIOBJ.ITEM || eEUIOBJ == EUIOBJ.MENU) {
            GetCanvasGroup(pickUp.UIOBJ).interactable = true;
            GetCanvasGroup(pickUp.UIOBJ).blocksRaycasts = true;
        }

        Debug.Log("DisplayBDUi bk_OrderinLayer " + pickUp.bk_OrderinLayer);
        Debug.Log("DisplayBDUi " + pickUp.UIOBJ.name + " " + pickUp.UIOBJ.GetComponent<Canvas>().sortingOrder);
        _bDUIPickUps.Add(pickUp);
    }

    /// <summary>
    /// Puts back each recorded object's sort order and active state, then empties the list so the
    /// next pick-up starts fresh.
    /// </summary>
    public      void HIDEN_BDUIP() {
        if (_bDUIPickUps.Count == 0) {
            Debug.Log("PickUp中のBDUIなし");
            return;
        }
        foreach (var bd in _bDUIPickUps) {
            bd.UIOBJ.GetComponent<Canvas>().sortingOrder = bd.bk_OrderinLayer;
            Debug.Log("HIDEN_BDUIP " + bd.UIOBJ.name + " " + bd.UIOBJ.GetComponent<Canvas>().sortingOrder);
            bd.UIOBJ.SetActive(bd.bk_ActiveFlg);
        }
        _bDUIPickUps.Clear();
    }

    // 表示中を状態維持
    public      IEnumerator BDUIPickUpOFF(float wait) {
        // The list is checked after the delay, so objects raised during the wait are restored too.
        yield return new WaitForSeconds(wait);

        if (_bDUIPickUps.Count == 0) {
            Debug.Log("PickUp中のBDUIなし");
            yield break;
        }
        _bDUIPickUps.ForEach(bd => {
            Debug.Log("BDUIPickUpOFF " + bd.UIOBJ.name + " " + bd.UIOBJ.GetComponent<Canvas>().sortingOrder);
            bd.UIOBJ.GetComponent<Canvas>().sortingOrder = bd.bk_OrderinLayer;
            bd.UIOBJ.SetActive(bd.bk_ActiveFlg);
        });
        _bDUIPickUps.Clear();
    }
    // 表示中を状態維持
    public      void BDUIPickUpOFF() {
        if (_bDUIPickUps.Count == 0) {
            return;
        }
        _bDUIPickUps.ForEach(bd => {
            Debug.Log("BDUIPickUpOFF " + bd.UIOBJ.name + " " + bd.UIOBJ.GetComponent<Canvas>().sortingOrder);
            bd.UIOBJ.GetComponent<Canvas>().sortingOrder = bd.bk_OrderinLayer;
            bd.UIOBJ.SetActive(bd.bk_ActiveFlg);
        });
        _bDUIPickUps.Clear();
    }

    /// <summary>
    /// Raises, waits, then restores from local copies without touching _bDUIPickUps; unlike the
    /// other overload it gives LACRIMA no extra order and reads from the _bDUIManager field.
    /// </summary>
    public      IEnumerator DisplayBDUi(EUIOBJ eEUIOBJ, float wait) {
        if (_screenBDUI == null) {
            Debug.Log("BDUI 未生成");
            yield break;
        }

        GameObject obj = _bDUIManager.GetUIObject(eEUIOBJ);

        bool bk_activeFlg = obj.activeSelf;
        obj.SetActive(true);
        int bk_orderinlayer = obj.GetComponent<Canvas>().sortingOrder;
        obj.GetComponent<Canvas>().sortingOrder = _screenCutVariable.BDUIPickUpOder;
        Debug.Log("DisplayBDUi " + obj.name + " " + obj.GetComponent<Canvas>().sortingOrder);

        switch (eEUIOBJ) {
            case EUIOBJ.ITEM:
            case EUIOBJ.MENU:
                GetCanvasGroup(obj).interactable = true;
                GetCanvasGroup(obj).blocksRaycasts = true;
                break;
        }

        yield return new WaitForSeconds(wait);

        obj.GetComponent<Canvas>().sortingOrder = bk_orderinlayer;
        obj.SetActive(bk_activeFlg);
    }

    // AUTOセーブ表示
    public      IEnumerator ShowAuto() {
        // The hold-to-skip controller is off while the notice shows, so the notice can't be
        // skipped midway; it is switched back on after about 2.6 seconds in total.
        Behabiour_Ex.SetEnable(_buttonNextCut.GetComponent<ButtonIndicatorHoldController>(), false);

        //BGMがある場合はフェードアウトさせる
        SingletonMonoBehaviour<AudioManager>.Ins.StopBGM();
        SingletonMonoBehaviour<AudioManager>.Ins.ClearBGMClip();

        yield return new WaitForSeconds(0.6f);
        // The credit view is reused to show the auto-save title for 2 seconds, with no logo, at
        // the center of the sub canvas.
        CreditViewData creditViewData = new CreditViewData();
        creditViewData.TITLE_ECUTTALK = ECUTTALK.CUTTALK_AUTO_SAVE_001;
        creditViewData.Duration = 2.0f;
        creditViewData.TitleFontSize = 34.0f;
        creditViewData.Position = new Vector3(0f,0f);
        creditViewData.TitleFadeDuration = 0.5f;
        creditViewData.LogoFLG = false;
        var creditUI = Instantiate(_CreditUIPrefab);
        creditUI.transform.SetParent(GameManager.Ins._canvasSub.transform);
        creditUI.GetComponent<CreditUIManager>().ShowCredit(creditViewData);
        yield return new WaitForSeconds(2f);
        Behabiour_Ex.SetEnable(_buttonNextCut.GetComponent<ButtonIndicatorHoldController>(), true);
        Object.Destroy(creditUI);
    }

    public      IEnumerator ShowCredit(Behavior b) {
        // CreditSkip runs first, then one WaitForSeconds instance is reused for every entry.
        CreditSkip();

        WaitForSeconds waitmin = new WaitForSeconds(b.CREDIT_DURATION);
        foreach (var creditdata in b.CREDITs) {
            // While skipping, no credit object is created, but the wait per entry still runs;
            // created objects are kept in _creditObjs.
            if (!_skipFLG) {
                var creditUI = Instantiate(_CreditUIPrefab);
                creditUI.transform.SetParent(GameManager.Ins._canvasSub.transform);
                creditUI.GetComponent<CreditUIManager>().ShowCredit(creditdata);
                _creditObjs.Add(creditUI);
            }
            yield return waitmin;
        }
    }
}
