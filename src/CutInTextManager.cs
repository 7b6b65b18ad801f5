/*
 * Shows a cut-in banner: a background image and a text object start off-screen right at x 1500,
 * tween to the centre, hold, then tween out to x -1500, after which the whole GameObject destroys
 * itself. SetStart(string, bool) uses the serialized settings and runs CoMove, which can leave the
 * banner centred until Away is started. The two SetStart(CutInText...) overloads pick a styled
 * text object by enum and copy timings, eases, colours, effect and sound list from the record into
 * the fields before running CoCutin. The coroutines read those shared fields, so each SetStart
 * must finish writing them before its StartCoroutine call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;
using System.Linq;

public class CutInTextManager : MonoBehaviour
{

    [SerializeField] GameObject _imagePanel;
    [SerializeField] GameObject _imageBG;
    [SerializeField] GameObject _imageLogo;

    /// <summary>
    /// Object whose TextMeshProUGUI is written and tweened; the CutInText overloads reassign it to
    /// one of the style objects below, so afterwards it no longer points at the serialized one.
    /// </summary>
    [SerializeField] GameObject _Text;
    /// <summary>
    /// Fixed local Y of the text; only X is tweened.
    /// </summary>
    [SerializeField] float _adjustTextY;
    [SerializeField] float _durationBG = 0.5f;
    [SerializeField] float _durationText = 0.5f;
    /// <summary>
    /// Delay between the background starting to move and the text starting, used on entry and exit;
    /// it is also the length of the height growth when _ScalingYflg is set.
    /// </summary>
    [SerializeField] float _duration_A = 0.5f;
    /// <summary>
    /// Time the banner holds at the centre before the exit begins.
    /// </summary>
    [SerializeField] float _duration_B = 0.5f;
    /// <summary>
    /// Wait after the text exit starts before the GameObject is destroyed.
    /// </summary>
    [SerializeField] float _duration_C = 1.0f;
    [SerializeField] Ease _easeBG_In;
    [SerializeField] Ease _easeText_In;
    [SerializeField] Ease _easeBG_Out;
    [SerializeField] Ease _easeText_Out;
    [SerializeField] GameObject _fxPrefab;
    /// <summary>
    /// A Vector2 is converted to Vector3 here, so z is 0.
    /// </summary>
    [SerializeField] Vector3 _fxAdjust = new Vector2(-80f, -50f);
    [SerializeField] float _fxDuration;

    /// <summary>
    /// Delay before EffectSE plays its first sound.
    /// </summary>
    [SerializeField] float _fxsewait = 0.7f;


    /// <summary>
    /// When true, the background height is set to 0 and then grown to 80 over _duration_A.
    /// </summary>
    [SerializeField] bool _ScalingYflg;


    /// <summary>
    /// Sounds played one after another, 0.1 s apart, by EffectSE.
    /// </summary>
    [SerializeField] List<AUDIO.ESE> _EffectSEs;

    [SerializeField] GameObject _Normal;
    [SerializeField] GameObject _Excellent;
    [SerializeField] GameObject _Success;
    [SerializeField] GameObject _Average;
    [SerializeField] GameObject _Poor;
    [SerializeField] GameObject _Encount;
    [SerializeField] GameObject _HardEncount;
    [SerializeField] GameObject _FloorMasterEncount;
    [SerializeField] GameObject _BossEncount;
    [SerializeField] GameObject _LastBossEncount;
    [SerializeField] GameObject _complete;



    /// <summary>
    /// Hides the panel and the encounter and result style objects so that SetStart can switch on
    /// just the chosen one.
    /// </summary>
    void Awake()
    {
        _imagePanel.SetActive(false);
        _Encount.SetActive(false);
        _HardEncount.SetActive(false);
        _FloorMasterEncount.SetActive(false);
        _BossEncount.SetActive(false);
        _LastBossEncount.SetActive(false);
        _Excellent.SetActive(false);
        _Success.SetActive(false);
        _Average.SetActive(false);
        _Poor.SetActive(false);
        _complete.SetActive(false);
    }
    /// <summary>
    /// Writes the text, moves background and text off-screen right, shows the panel and starts
    /// CoMove; with auto false the banner stays centred until Away is run.
    /// </summary>
    public void SetStart(string text, bool auto = true)
    {
        var tmp_text = _Text.GetComponent<TextMeshProUGUI>();
        tmp_text.text = text;
        _imageBG.transform.localPosition = new Vector3(1500, 0);
        _Text.transform.localPosition = new Vector3(1500, _adjustTextY);
        _imagePanel.SetActive(true);
        StartCoroutine(CoMove(auto));
    }
    /// <summary>
    /// With the default timings: background enters at t=0, text at t=0.5; if auto, background exits
    /// at 1.0, text at 1.5, and destruction happens at 2.5 s.
    /// </summary>
    IEnumerator CoMove(bool auto)
    {
        if (_ScalingYflg)
        {
            // Height starts at 0 so that the later DOSizeDelta visibly grows it.
            _imageBG.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(_imageBG.GetComponent<RectTransform>().sizeDelta.x, 0f);
        }
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_adv_zoomin);
        _imageBG.transform.DOLocalMoveX(0f, _durationBG).SetEase(_easeBG_In);
        yield return new WaitForSeconds(_duration_A);
        if (_ScalingYflg)
        {
            _imageBG.GetComponent<RectTransform>().DOSizeDelta(new UnityEngine.Vector2(_imageBG.GetComponent<RectTransform>().sizeDelta.x, 80f), _duration_A).SetEase(_easeBG_In);
        }
        _Text.transform.DOLocalMoveX(0, _durationText).SetEase(_easeText_In);

        // The effect is spawned only while a battle screen exists; it is parented to the last hit
        // object at offset _fxAdjust, and effect sounds start only in this branch.
        if (_fxPrefab != null && SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle() != null)
        {
            GameObject fx = GameObject.Instantiate(_fxPrefab);
            fx.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.GetLastHitObj().transform);
            fx.transform.localPosition = _fxAdjust;           
            fx.GetComponent<ParticleSystem>().Play();
            StartCoroutine(EffectSE());
        }

        // Without auto, the coroutine ends here with the banner centred and the object alive.
        if (auto)
        {
            yield return new WaitForSeconds(_duration_B);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_adv_zoomout);
            _imageBG.transform.DOLocalMoveX(-1500f, _durationBG).SetEase(_easeBG_Out);
            yield return new WaitForSeconds(_duration_A);
            _Text.transform.DOLocalMoveX(-1500f, _durationText).SetEase(_easeText_Out);
            yield return new WaitForSeconds(_duration_C);
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// Example: with _fxsewait 0.7 and three sounds, they play at 0.8, 0.9 and 1.0 s after start.
    /// An empty list plays nothing; a null list throws in the foreach.
    /// </summary>
    public IEnumerator EffectSE()
    {
        yield return new WaitForSeconds(_fxsewait);
        foreach (var x in _EffectSEs)
        {
            yield return new WaitForSeconds(0.1f);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(x);
        }
    }
    /// <summary>
    /// Same exit as the auto branch of CoMove. Being an IEnumerator, it only runs when passed to
    /// StartCoroutine.
    /// </summary>
    public IEnumerator Away()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_adv_zoomout);
        _imageBG.transform.DOLocalMoveX(-1500f, _durationBG).SetEase(_easeBG_Out);
        yield return new WaitForSeconds(_duration_A);
        _Text.transform.DOLocalMoveX(-1500f, _durationText).SetEase(_easeText_Out);
        yield return new WaitForSeconds(_duration_C);
        Destroy(this.gameObject);
    }



    /// <summary>
    /// Styled entry with caller-given text. An enum value not covered by the switch leaves _Text on
    /// its previous object.
    /// </summary>
    public void SetStart(CUT.CutInText cutInText, string text)
    {
        switch (cutInText.eCUTINTEXT)
        {
            case CUT.ECUTINTEXT.NORMAL:
                _Normal.SetActive(true);
                _Text = _Normal;
                break;
            case CUT.ECUTINTEXT.ENCOUNT:
                _Encount.SetActive(true);
                _Text = _Encount;
                break;
            case CUT.ECUTINTEXT.HARDENCOUNT:
                _HardEncount.SetActive(true);
                _Text = _HardEncount;
                break;
            case CUT.ECUTINTEXT.FLOORMASTER:
                _FloorMasterEncount.SetActive(true);
                _Text = _FloorMasterEncount;
                break;
            case CUT.ECUTINTEXT.BOSSENCOUNT:
                _BossEncount.SetActive(true);
                _Text = _BossEncount;
                break;
            case CUT.ECUTINTEXT.LASTBOSS:
                _LastBossEncount.SetActive(true);
                _Text = _LastBossEncount;
                break;
            case CUT.ECUTINTEXT.EXCELLENT:
                _Excellent.SetActive(true);
                _Text = _Excellent;
                break;
            case CUT.ECUTINTEXT.SUCCESS:
                _Success.SetActive(true);
                _Text = _Success;
                break;
            case CUT.ECUTINTEXT.AVERAGE:
                _Average.SetActive(true);
                _Text = _Average;
                break;
            case CUT.ECUTINTEXT.POOR:
                _Poor.SetActive(true);
                _Text = _Poor;
                break;
            case CUT.ECUTINTEXT.COMPLETE:
                _complete.SetActive(true);
                _Text = _complete;
                break;
        }

        var tmp_text = _Text.GetComponent<TextMeshProUGUI>();
        tmp_text.text = text;
        _imageBG.transform.localPosition = new Vector3(1500, 0);
        // Height comes from the record, but with _ScalingYflg set CoCutin overwrites it with 0 and
        // then grows it to 80.
        _imageBG.GetComponent<RectTransform>().sizeDelta = new Vector3(_imageBG.GetComponent<RectTransform>().sizeDelta.x, cutInText.BGHeight);
        _Text.transform.localPosition = new Vector3(1500, _adjustTextY);
        _Text.GetComponent<TextMeshProUGUI>().color = cutInText.FONT_COLOR;
        _imageLogo.SetActive(cutInText.LOGO);
        // These overwrite the serialized timings, so the coroutine started below runs on the
        // record's values.
        _durationText = cutInText.TEXT_DURATION;
        _durationBG = cutInText.BG_DURATION;
        _duration_A = cutInText.MOVE_DURATION;
        _duration_B = cutInText.STOP_DURATION;
        _duration_C = cutInText.DESTROY_DURATION;
        // Looks up the effect by ID in the master list; with no match, _fxPrefab keeps whatever
        // value it already had.
        if (SingletonMonoBehaviour<GameManager>.Ins.cutFxMaster.CFXs.Count(c => c.ID == cutInText.FX) > 0)
        {
            _fxPrefab = SingletonMonoBehaviour<GameManager>.Ins.cutFxMaster.CFXs.Find(c => c.ID == cutInText.FX).FXOBJ;
        }
        _easeText_In = cutInText.TEXT_START_EASE;
        _easeText_Out = cutInText.TEXT_END_EASE;
        _easeBG_In = cutInText.BG_START_EASE;
        _easeBG_Out = cutInText.BG_END_EASE;
        _EffectSEs = cutInText.SEs;

        // Without a sprite the background gets the system colour from SystemAlphaZero and is still
        // tweened; with a sprite, the sprite and its tint are applied.
        if (cutInText.BG == null)
        {
            _imageBG.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;

        }
        else
        {
            _imageBG.GetComponent<Image>().sprite = cutInText.BG;
            _imageBG.GetComponent<Image>().color = cutInText.COLOR;
        }



        _imagePanel.SetActive(true);
        // STAY_TEXT makes CoCutin fade the text in place instead of sliding it.
        StartCoroutine(CoCutin(cutInText.STAY_TEXT));
    }
    /// <summary>
    /// Same as the overload above except that the text is read from the INPUT string table using
    /// the record's CUTINTEXT key.
    /// </summary>
    public void SetStart(CUT.CutInText cutInText)
    {
        switch (cutInText.eCUTINTEXT)
        {
            case CUT.ECUTINTEXT.NORMAL:
                _Normal.SetActive(true);
                _Text = _Normal;
                break;
            case CUT.ECUTINTEXT.ENCOUNT:
                _Encount.SetActive(true);
                _Text = _Encount;
                break;
            case CUT.ECUTINTEXT.HARDENCOUNT:
                _HardEncount.SetActive(true);
                _Text = _HardEncount;
                break;
            case CUT.ECUTINTEXT.FLOORMASTER:
                _FloorMasterEncount.SetActive(true);
                _Text = _FloorMasterEncount;
                break;
            case CUT.ECUTINTEXT.BOSSENCOUNT:
                _BossEncount.SetActive(true);
                _Text = _BossEncount;
                break;
            case CUT.ECUTINTEXT.LASTBOSS:
                _LastBossEncount.SetActive(true);
                _Text = _LastBossEncount;
                break;
            case CUT.ECUTINTEXT.EXCELLENT:
                _Excellent.SetActive(true);
                _Text = _Excellent;
                break;
            case CUT.ECUTINTEXT.SUCCESS:
                _Success.SetActive(true);
                _Text = _Success;
                break;
            case CUT.ECUTINTEXT.AVERAGE:
                _Average.SetActive(true);
                _Text = _Average;
                break;
            case CUT.ECUTINTEXT.POOR:
                _Poor.SetActive(true);
                _Text = _Poor;
                break;
            case CUT.ECUTINTEXT.COMPLETE:
                _complete.SetActive(true);
                _Text = _complete;
                break;
        }

        var tmp_text = _Text.GetComponent<TextMeshProUGUI>();
        tmp_text.text = SingletonMonoBehaviour<UtilityManager>
            .Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, cutInText.CUTINTEXT);
        _imageBG.transform.localPosition = new Vector3(1500, 0);
        _imageBG.GetComponent<RectTransform>().sizeDelta = new Vector3(_imageBG.GetComponent<RectTransform>().sizeDelta.x,cutInText.BGHeight);
        _Text.transform.localPosition = new Vector3(1500, _adjustTextY);
        _Text.GetComponent<TextMeshProUGUI>().color = cutInText.FONT_COLOR;
        _imageLogo.SetActive(cutInText.LOGO);
        _durationText = cutInText.TEXT_DURATION;
        _durationBG = cutInText.BG_DURATION;
        _duration_A = cutInText.MOVE_DURATION;
        _duration_B = cutInText.STOP_DURATION;
        _duration_C = cutInText.DESTROY_DURATION;
        if (SingletonMonoBehaviour<GameManager>.Ins.cutFxMaster.CFXs.Count(c => c.ID == cutInText.FX)>0)
        {
             _fxPrefab = SingletonMonoBehaviour<GameManager>.Ins.cutFxMaster.CFXs.Find(c => c.ID ==  cutInText.FX).FXOBJ;
        }
        _easeText_In = cutInText.TEXT_START_EASE;
        _easeText_Out = cutInText.TEXT_END_EASE;
        _easeBG_In = cutInText.BG_START_EASE;
        _easeBG_Out = cutInText.BG_END_EASE;
        _EffectSEs = cutInText.SEs;


        if (cutInText.BG == null)
        {
            _imageBG.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;

        }
        else
        {
            _imageBG.GetComponent<Image>().sprite = cutInText.BG;
            _imageBG.GetComponent<Image>().color = cutInText.COLOR;
        }



        _imagePanel.SetActive(true);
        StartCoroutine(CoCutin(cutInText.STAY_TEXT));
    }

    /// <summary>
    /// Timeline: background enters at 0; text at _duration_A; background exits at _duration_A +
    /// _duration_B; effect destroyed and text exit at 2·_duration_A + _duration_B; object destroyed
    /// _duration_C later.
    /// </summary>
    IEnumerator CoCutin(bool staytext = false)
    {
        if(_ScalingYflg)
        {
            _imageBG.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(_imageBG.GetComponent<RectTransform>().sizeDelta.x,0f);
        }
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_adv_zoomin);
        _imageBG.transform.DOLocalMoveX(0f, _durationBG).SetEase(_easeBG_In);
        yield return new WaitForSeconds(_duration_A);
        if (_ScalingYflg)
        {
            _imageBG.GetComponent<RectTransform>().DOSizeDelta(new UnityEngine.Vector2(_imageBG.GetComponent<RectTransform>().sizeDelta.x, 80f), _duration_A).SetEase(_easeBG_In);
        }
        // The text is snapped to the centre and its CanvasGroup alpha goes from 0 to 1, so this
        // path needs a CanvasGroup on the chosen text object.
        if (staytext)
        {
            _Text.transform.localPosition = new Vector3(0, _adjustTextY);
            _Text.GetComponent<CanvasGroup>().alpha = 0;
            _Text.GetComponent<CanvasGroup>().DOFade(1, _durationText).SetEase(_easeText_In);
        }
        else
        {
            _Text.transform.DOLocalMoveX(0, _durationText).SetEase(_easeText_In);
        }
      
        // Declared outside the branch so the exit step can destroy the spawned effect.
        GameObject fx =null;
        if (_fxPrefab != null)
        {
             fx = GameObject.Instantiate(_fxPrefab);
            // Placed at the sub canvas origin, then moved under the main canvas; SetParent keeps
            // world position by default, so it stays at that point.
            fx.transform.SetParent( SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas().transform);
            fx.transform.localPosition = new UnityEngine.Vector2(0f, 0f) ;
            fx.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins.GetMainCanvas().transform);
            fx.GetComponent<ParticleSystem>().Play();
        }
        // Unlike CoMove, effect sounds start here even when no effect prefab is set.
        StartCoroutine(EffectSE());


        yield return new WaitForSeconds(_duration_B);
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_adv_zoomout);
        _imageBG.transform.DOLocalMoveX(-1500f, _durationBG).SetEase(_easeBG_Out);
        yield return new WaitForSeconds(_duration_A);
        // The effect is removed once the background has had _duration_A to leave, before the text
        // exit begins.
        Destroy(fx);
        if (staytext)
        {
            // Position is reset before fading out, so the fade happens at the centre.
            _Text.transform.localPosition = new Vector3(0, _adjustTextY);
            _Text.GetComponent<CanvasGroup>().DOFade(0, _durationText).SetEase(_easeText_Out);
        }
        else
        {
            _Text.transform.DOLocalMoveX(-1500f, _durationText).SetEase(_easeText_Out);

        }
        yield return new WaitForSeconds(_duration_C);
        Destroy(this.gameObject);
    }


}
