/*
 * Plays background music, sound effects and controller vibration through three AudioSources,
 * taking volumes and the vibration switch from saved option data. Init must run before playback
 * because it caches the save data, the AudioSource components and the audio master that the play
 * methods look clips up in. A music request goes from a screen or a track id to a clip, and the
 * last requested id is kept in EBGM_backup so a repeat request does not restart the track. PlaySE
 * checks the cut-scene state, a one-shot cancel id and a short cooldown for some repeated effects
 * before calling PlayOneShot, then can hand over to TaskVibe. The fields _prevse, _stopse and
 * _vibeflg carry state between calls.
 */
using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using AUDIO;
using System.Linq;
using System.Threading.Tasks;
using COMDATA;
using Common;
using CALBETEC;
using QUEST;
using UnityEngine.InputSystem;

public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    [SerializeField] GameManager _gameManager = default;
    [SerializeField] GameObject _audioBGMObject = default;
    [SerializeField] GameObject _audioSEObject = default;
    [SerializeField] GameObject _audioVoiceObject = default;
    [SerializeField] AudioSource _AudioBGM = default;
    [SerializeField] AudioSource _AudioSE = default;
    [SerializeField] AudioSource _AudioVoice = default;

    private SaveData           _saveData;
    private SystemSaveData _systemSaveData;

    public enum EVIBERATION
    {
        NONE,
        LOW,
        MID,
        HIGH,
        SUPER_LOW,
    }

    /// <summary>
    /// True while TaskVibe is holding a vibration, so that overlapping calls return without
    /// starting another one.
    /// </summary>
    bool _vibeflg;

    AudioMaster _audioMaster;
    /// <summary>
    /// Id of an effect whose next PlaySE request is dropped; PlaySE resets it to NONE when it drops
    /// that request, so it suppresses only one play.
    /// </summary>
    ESE _cancelSE            = ESE.NONE;

    /// <summary>
    /// Id of the last track accepted by PlayBGM(EBGM), used to skip repeat requests; it is NONE
    /// after StopBGM or PlayBGM(NONE).
    /// </summary>
    public EBGM EBGM_backup { get; private set; }
    /// <summary>
    /// _prevse is the last effect PlaySE reached, and _stopse is true during the 0.1-second
    /// CoolDown window.
    /// </summary>
    ESE         _prevse;
    bool        _stopse;

    public void Init()
    {
        _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        _systemSaveData = SingletonMonoBehaviour<GameManager>.Ins.GetSystemSaveData();
        // Replaces the serialized BGM and SE sources with the components on the configured
        // objects; the voice source keeps its serialized value.
        _AudioBGM = _audioBGMObject.GetComponent<AudioSource>();
        _AudioSE = _audioSEObject.GetComponent<AudioSource>();
        _audioMaster = _gameManager.audioMaster;
    }

    public void SetCancelSE(ESE eSE)
    {
        _cancelSE = eSE;
    }

    public void SetBGMVolume(float value)
    {
        // Music plays at half the slider value, for example 0.8 gives 0.4; InitBGMVolume and
        // PlayBGM use the same factor.
        _AudioBGM.volume = value * 0.5f;
    }

    public void SetSEVolume(float value)
    {
        _AudioSE.volume = value;
        // The SE setting also drives the voice source.
        _AudioVoice.volume = value;
    }

    bool GetVibeFlg()
    {
        // Vibration counts as enabled when no save data or option data is loaded yet.
        bool ret = true;
        if (_systemSaveData == null) return ret;
        if (_systemSaveData.optionData == null) return ret;
        
        ret = _systemSaveData.optionData.vibration;
        
        return ret;
    }

    public float GetBGMVoluem()
    {
        // Without save or option data the full volume of 1.0 is returned, and GetSEVoluem does the
        // same.
        float ret = 1.0f;
        if (_systemSaveData == null) return ret;
        if (_systemSaveData.optionData == null) return ret;
        
        ret = _systemSaveData.optionData.BgmVolume;
        
        return ret;
    }

    public float GetSEVoluem()
    {
        float ret = 1.0f;
        if (_systemSaveData == null) return ret;
        if (_systemSaveData.optionData == null) return ret;
        
        ret = _systemSaveData.optionData.SeVolume;
        
        return ret;
    }

    public void PlayBGM(ESCREEN eSCREEN, EBGM BackUpBGM = EBGM.NONE)
    {
        if (_audioMaster == null)
        {
            return;
        }

        // When several entries match the screen, Find returns the first one; the backup track
        // plays only when the screen has no entry at all.
        int Count = _audioMaster.AUDIO.ScreenBGMs.Count(ac => ac.SCREEN == eSCREEN);

        if (Count > 0)
        {
            EBGM bgm = _audioMaster.AUDIO.ScreenBGMs.Find(ac => ac.SCREEN == eSCREEN).BGM;
            PlayBGM(bgm);
        }
        else
        {
            //バックアップがあったらBGM再開
            if (BackUpBGM != EBGM.NONE)
            {
                PlayBGM(BackUpBGM);
            }
        }
    }

    public void SetBGMVolumeCut(float vol)
    {
        // Only lowers the volume: with the current volume at 0.4, a request for 0.6 leaves it at
        // 0.4 and a request for 0.2 sets 0.2.
        if (vol < _AudioBGM.volume)
        {
            _AudioBGM.volume = vol;
        }
    }

    public void SetBGMPitchCut(float pitch)
    {
        _AudioBGM.pitch = pitch;   
    }

    public void InitBGMVolume(float wait=2.5f)
    {
        _AudioBGM.pitch = 1.0f;
        // Pitch is reset at once, while the volume tweens from its current value to the saved
        // level over wait seconds (2.5 by default).
        _AudioBGM.DOFade(GetBGMVoluem() * 0.5f, wait);
    }

    public void ClearBGMClip()
    {
        _AudioBGM.clip = null;
    }

    public void StopBGM()
    {
        _AudioBGM.Stop();
        EBGM_backup = EBGM.NONE;
    }

    public void StopSE()
    {
        _AudioSE.Stop();
    }

    public void PlayBGM(EBGM eBGM,bool once=false)
    {
        // NONE stops the music and records NONE, so any id requested next starts playing.
        if (eBGM == EBGM.NONE)
        {
            _AudioBGM.Stop();
            EBGM_backup = eBGM;
            return;
        }

        // An id with no entry in the master leaves the current track and the record untouched.
        AudioBGMClips ac = _audioMaster.AUDIO.AUDIO_BGM_CLIPs.Find(ac => ac.ID == eBGM);
        if (ac == null)
            return;

        AudioClip clip = ac.CLIP;

        //マルチバトルBGMだったらクリップ差し替え
        if (eBGM == EBGM.BATTLE_A)
        {
            // The quest type of the current dungeon decides the clip: MULTI and VERSUS use
            // BATTLE_A_MULTI, while SOLO and any other type keep the standard clip.
            EQUESTTYPE eQUESTTYPE = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.eQUESTTYPE;

            switch(eQUESTTYPE)
            {
                case EQUESTTYPE.SOLO: break;
                case EQUESTTYPE.MULTI:
                case EQUESTTYPE.VERSUS:
                    clip = _audioMaster.AUDIO.AUDIO_BGM_CLIPs.Find(ac => ac.ID == EBGM.BATTLE_A_MULTI).CLIP;
                    break;
            }

        }

        if (clip == null)
            return;

        // Requesting the track that is already recorded does nothing. StopBGM and NONE clear the
        // record, so the same id starts again after them; PlayOP leaves EBGM_backup unchanged. The
        // multi-battle swap is also decided only on the first request.
        if (EBGM_backup != eBGM)
        {
            EBGM_backup = eBGM;

            _AudioBGM.Stop();

            _AudioBGM.clip   = clip;
            _AudioBGM.loop   = true;
            // Volume is reset to the saved setting, so any earlier SetBGMVolumeCut is undone on a
            // track change.
            _AudioBGM.volume = GetBGMVoluem() * 0.5f;

            // With once set, the clip goes through PlayOneShot instead of Play, so the loop flag
            // does not repeat it.
            if (once)
                _AudioBGM.PlayOneShot(clip);
            else
            {
                // Town tracks and the guild battle tracks start after a 0.5-second delay through
                // CoPlayBGM; every other track starts at once.
                switch (eBGM)
                {
                    case EBGM.TOWN_A:
                    case EBGM.TOWN_B:
                    case EBGM.TOWN_C:
                    case EBGM.BATTLE_GUIL:
                    case EBGM.BATTLE_GUIL_LITTLE:
                        StartCoroutine(CoPlayBGM());
                        break;
                        
                    default:
                        _AudioBGM.Play();
                        break;
                }
            }
        }
    }

    public void PlayOP()
    {
        // Skips the EBGM_backup check, so the GUILD track restarts even if it is already playing.
        AudioBGMClips ac = _audioMaster.AUDIO.AUDIO_BGM_CLIPs.Find(ac => ac.ID == EBGM.GUILD);

        _AudioBGM.clip   = ac.CLIP;
        _AudioBGM.loop   = true;
        _AudioBGM.volume = GetBGMVoluem() * 0.5f;
        _AudioBGM.Play();
    }

    public IEnumerator CoPlayBGM()
    {
        yield return new WaitForSeconds(0.5f);

        _AudioBGM.Play();
    }

    public AudioClip GetSE(ESE eSE)
    {
        // Returns the clip of the first entry that matches the id.
        return _audioMaster.AUDIO.AUDIO_SE_CLIPs.Find(ac => ac.ID == eSE).CLIP;
    }

    public async Task PlaySE(ESE eSE, bool vibeflg = false, int wait=0, float volfx=1.0f)
    {
        // カットシーン再生中は再生しない
        var cutScreen = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen();
        // Nothing plays while the cut scene reports that it is resuming.
        if (cutScreen != null && cutScreen.GetComponent<CutSceneManager>().Is_CutResume())
        {
            return;
        }

        // Any exception from the lookup, the delay or playback is caught and discarded, so callers
        // awaiting this task never see one.
        try
        {
            if(SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen() != null && SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().IsMute())
                return;

            //タイトルに戻らないSEは再生しない
            if (eSE != ESE.NONE && _cancelSE == eSE)
            {
                _cancelSE = ESE.NONE;
                return;
            }

            // Reads the master through GameManager on each call instead of the field cached by
            // Init.
            AudioClip ac = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find(b => b.ID == eSE).CLIP;

            if (ac == null)
                return;
            

            // The wait is in milliseconds and comes before the throttle check, so _stopse is read
            // after the delay.
            await UniTask.Delay(wait);

            switch (eSE)
            {
                //再生間隔を空けて鳴らす
                case ESE.STATUSUP:
                case ESE.STATUSDOWN:
                case ESE.DECISION:
                    // A repeat of the same effect plays only outside the cooldown, so a second
                    // DECISION within 0.1 seconds is silent; a different effect always plays and
                    // starts a cooldown when none is running.
                    if (_prevse == eSE)
                    {
                        if (!_stopse)
                        {
                            // Loudness is the saved SE volume times volfx, for example 0.8 × 0.5 =
                            // 0.4.
                            _AudioSE.PlayOneShot(ac, GetSEVoluem() * volfx);
                            StartCoroutine(CoolDown());
                        }
                    }
                    else
                    {
                        _AudioSE.PlayOneShot(ac, GetSEVoluem() * volfx);
                        if (!_stopse)
                        {
                            StartCoroutine(CoolDown());
                        }
                    }

                    break;

                default:
                    _AudioSE.PlayOneShot(ac, GetSEVoluem() * volfx);
                    break;
            }

            // Recorded even when the throttle skipped the sound, so a later repeat is still
            // compared with this effect.
            _prevse = eSE;

            // Vibration needs both the caller's flag and the saved option; TaskVibe then checks
            // the device and its own option as well.
            if (!vibeflg)
                return;

            if (!GetVibeFlg())
                return;

            await TaskVibe(0.2f);
        }
        catch (Exception)
        {
            
        }

    }

    IEnumerator CoolDown()
    {
        _stopse = true;


        yield return new WaitForSeconds(0.1f);


        _stopse = false;
    }

    IEnumerator VibeStart()
    {
        // Runs the left motor at full speed for one second, then the right motor for one second,
        // then stops both; without a gamepad it only logs.
        Gamepad gamepad = Gamepad.current;
        if (gamepad is null)
        {
            Debug.Log("ゲームパッド未接続");
            yield break;
        }

        Debug.Log("左モーター振動");
        gamepad.SetMotorSpeeds(1.0f, 0.0f);
        yield return new WaitForSeconds(1.0f);

        Debug.Log("右モーター振動");
        gamepad.SetMotorSpeeds(0.0f, 1.0f);
        yield return new WaitForSeconds(1.0f);

        Debug.Log("モーター停止");
        gamepad.SetMotorSpeeds(0.0f, 0.0f);
    }

    public IEnumerator FadeBGM(float wait)
    {
        // Starts the current clip after the wait without changing its volume.
        yield return new WaitForSeconds(wait);

        _AudioBGM.Play();
    }

    public async void PlaySE(AudioClip ac,float adjustvol=1.0f)
    {

        if (ac == null)
            return;

        // At 1.0 the saved volume is used; any other value is subtracted from it, so a saved 0.8
        // with 0.3 plays at 0.5.
        if (adjustvol == 1.0f)
            _AudioSE.PlayOneShot(ac, GetSEVoluem());
        else
        {
            _AudioSE.PlayOneShot(ac, GetSEVoluem() - adjustvol);
        }
    }

    public async UniTask TaskVibe(float wait=0.2f,float strength=30)
    {
        var controllerIconManager = SingletonMonoBehaviour<GameControllerIconsManager>.Ins;
        string device = controllerIconManager.GetDevice();
        // Keyboard devices get no vibration.
        bool key = device.Contains("Keyboard", StringComparison.OrdinalIgnoreCase);
        if(key)
            return;

        // Reads the switch from SystemSaveDataManager, not from the _systemSaveData cached in
        // Init.
        bool vibration = SingletonMonoBehaviour<SystemSaveDataManager>.Ins.optionData.vibration;
        if(!vibration)
            return;

        // While a vibration is held for wait seconds (0.2 by default), further calls return at
        // once.
        if (!_vibeflg)
        {
            _vibeflg = true;



            // The strength is passed to VibrationManager as an EVIBERATION name string.
            SingletonMonoBehaviour<VibrationManager>.Ins.StartVibration(GetVibrationSetting(strength));

            await UniTask.Delay(TimeSpan.FromSeconds(wait));

            _vibeflg = false;
        }
    }



    string GetVibrationSetting(float strength)
    {
        string res = "";

        // Above 60 gives HIGH, 31 to 60 gives MID, above 0 up to 30 gives LOW, and 0 or less gives
        // NONE. The default strength of 30 therefore gives LOW. SUPER_LOW is never produced here.
        if (strength > 60)
            res = EVIBERATION.HIGH.ToString();
        else if (strength > 30)
            res = EVIBERATION.MID.ToString();
        else if (strength > 0)
            res = EVIBERATION.LOW.ToString();
        else
            res = EVIBERATION.NONE.ToString();

        return res;
    }

}
