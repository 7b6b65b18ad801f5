/*
 * Shows one enemy's name and HP bar in the battle UI, and animates the bar toward the enemy's
 * current HP. Init stores the GameManager and CharaData, then SetStatus fills the name text and
 * the slider range from that data. Each frame, Update compares the slider with currentHp and
 * starts HPTween when they differ. It keeps the coroutine handle so that only one tween runs at a
 * time. HPTween clears the handle when it finishes, and OnDisable stops and clears it, so a later
 * mismatch can start a fresh tween.
 */
using System.Collections;
using System.Collections.Generic;
using CHAR;
using COMDATA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BUIEnemyStatusManager : MonoBehaviour
{
    /// <summary>
    /// エネミー名obj
    /// </summary>
    [SerializeField]
    private GameObject _uiName;

    /// <summary>
    /// 現在HPobj
    /// </summary>
    [SerializeField]
    private GameObject _uiCurrentHp;

    /// <summary>
    /// 最大HPobj
    /// </summary>
    [SerializeField]
    private GameObject _uiMaxHp;

    /// <summary>
    /// 現在MPobj
    /// </summary>
    [SerializeField]
    private GameObject _uiCurrentMp;

    /// <summary>
    /// エネミー攻撃re
    /// </summary>
    [SerializeField]
    private GameObject _uiMpGain;

    /// <summary>
    /// ダメージを受けたときのHP更新処理用
    /// </summary>
    int _currentHP;

    /// <summary>
    /// ダメージを受けたときのMP更新処理用
    /// </summary>
    int _currentMP;

    /// <summary>
    /// ダメージを受けたときの更新処理用
    /// </summary>
    int _currentMpGain;

    int _currentMaxHp;

    [SerializeField]
    private GameObject _imageUiFace;

    [SerializeField]
    private GameObject _imageUiFaceMask;

    /// <summary>
    /// 選択時のUiエフェクト
    /// </summary>
    [SerializeField]
    public GameObject uiSelect;

    [SerializeField]
    private GameObject _canvasBaffDebuffIcon;

    [SerializeField]
    private GameObject _buffDebuffPrefab;

    GameManager _gerameManager;

    CharaData _enemyData;

    [SerializeField]
    private Slider _uiHPSlider;
    Slider _uiMpSlider;

    /// <summary>
    /// 実行中のHPスライダー更新処理
    /// </summary>
    Coroutine _hpTweenRoutine;

    /// <summary>
    /// Must run before the first Update, because Update and HPTween read _enemyData without a null
    /// check.
    /// </summary>
    public void Init(GameManager gamemanager, CharaData enemydata)
    {
        _gerameManager = gamemanager;
        _enemyData = enemydata;
        SetStatus();
    }

    public IEnumerator UpdateSELECT_RESET()
    {
        {
            yield return null;
        }
    }

    /// <summary>
    /// ステータスをセット
    /// </summary>
    private void SetStatus()
    {
        _uiName.GetComponent<TextMeshProUGUI>().text = _enemyData.enemyData.Name;
        // maxValue is set before value so the current HP is not clamped by an older, smaller
        // slider maximum.
        _uiHPSlider.maxValue = _enemyData.Hp;
        _uiHPSlider.value = _enemyData.currentHp;
    }

    private List<BUFFDEBUFF> _currentBuffDEBuffs = new List<BUFFDEBUFF>();

    public void ShowBUFFDEBUFF()
    {

    }

    private void Update()
    {
        // Runs each frame; while the bar lags, one HPTween at a time steps the slider.
        if (_hpTweenRoutine == null && (int)_uiHPSlider.value != _enemyData.currentHp)
        {
            _hpTweenRoutine = StartCoroutine(HPTween());
        }
        // The list is checked every frame, so ShowBUFFDEBUFF is called on each frame while
        // BuffDEBuffs is non-empty.
        if (_enemyData.BuffDEBuffs.Count != 0)
        {
            ShowBUFFDEBUFF();
        }
    }

    private void OnDisable()
    {
        if (_hpTweenRoutine != null)
        {
            StopCoroutine(_hpTweenRoutine);
            // Clearing the handle lets Update start a new tween after the object is enabled again;
            // a stale handle would block that.
            _hpTweenRoutine = null;
        }
    }

    public IEnumerator BuffDebuff()
    {
        // Waits one 0.005 s step, then the coroutine ends.
        WaitForSeconds timeMin = new WaitForSeconds(0.005f);

        yield return timeMin;
    }

    /// <summary>
    /// HPスライダーの更新処理
    /// </summary>
    public IEnumerator HPTween()
    {
        // The wait object is created once and reused for every step of the loop.
        WaitForSeconds timeMin = new WaitForSeconds(0.005f);
        // currentHp is read again on every step, so damage that lands mid-tween simply retargets
        // the bar.
        while ((int)_uiHPSlider.value != _enemyData.currentHp)
        {
            if ((int)_uiHPSlider.value > _enemyData.currentHp)
            {
                // Gaps over 20 shrink by half using integer division; smaller gaps close by 1 per
                // step. Example: slider 100 and HP 40 go 100→70→55, then 54, 53 and so on down to
                // 40.
                if ((int)_uiHPSlider.value - _enemyData.currentHp > 20)
                {
                    _uiHPSlider.value -= (((int)_uiHPSlider.value - _enemyData.currentHp) / 2);
                }
                else
                {
                    _uiHPSlider.value--;
                }
            }
            else
            {
                if (_enemyData.currentHp - (int)_uiHPSlider.value > 20)
                {
                    _uiHPSlider.value += ((_enemyData.currentHp - (int)_uiHPSlider.value) / 2);
                }
                else
                {
                    _uiHPSlider.value++;
                }
            }
            yield return timeMin;
        }
        _currentHP = _enemyData.currentHp;
        // Clearing the handle here is what allows Update to start the next tween.
        _hpTweenRoutine = null;
    }

    /// <summary>
    /// MPスライダーの更新処理
    /// </summary>
    public IEnumerator MPTween()
    {
        WaitForSeconds timeMin = new WaitForSeconds(0.005f);

        yield return timeMin;
    }

    /// <summary>
    /// 詳細を表示
    /// </summary>
    public void TouchBuffDebuffIcon()
    {
    }
}
