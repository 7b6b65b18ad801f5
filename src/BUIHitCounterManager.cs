/*
 * Runs the battle combo display: a hit count, a total-damage figure that counts up, and optional
 * magic chain, unison and critical labels. Awake zeroes both counters, blanks the texts, fills the
 * three fixed labels through SetText and hides every child. UpdateHitcounter adds one hit and its
 * damage, makes the canvas group opaque again and reactivates the children. InitCounter starts a
 * coroutine that fades the group out over 0.8 s and then resets and hides everything. A hit that
 * arrives while that coroutine is stored cancels it and starts the count again from zero.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using COMDATA;

public class BUIHitCounterManager : MonoBehaviour
{
    /// <summary>ヒットカウンタ数</summary>
    [SerializeField] GameObject _textHitCounter;

    /// <summary>トータルカウンタ数</summary>
    [SerializeField] GameObject _textTotalDamage;

    /// <summary>マジックチェイン表示</summary>
    [SerializeField] GameObject _BUIMagicChain;

    /// <summary>ユニゾンチェイン表示</summary>
    [SerializeField] GameObject _BUIUnisonChain;

    /// <summary>クリティカル表示</summary>
    [SerializeField] GameObject _BUICritical;

    /// <summary>マジックチェイン背景表示</summary>
    [SerializeField] GameObject _BUIMagicChainBase;


    [SerializeField] TMPro.TextMeshProUGUI _textHitLabel;

    [SerializeField] TMPro.TextMeshProUGUI _textDamageLabel;

    [SerializeField] TMPro.TextMeshProUGUI _textTotal;

    /// <summary>ヒットカウンターのヒット数</summary>
    int _hitCount;

    /// <summary>ヒットカウンターのダメージ数</summary>
    int _damageCount;

    /// <summary>
    /// Set by InitCounter and cleared only by UpdateHitcounter, not when the coroutine ends, so the
    /// first hit after any InitCounter call also restarts the counts at zero.
    /// </summary>
    Coroutine _initCoroutine;

    void Awake()
    {
        _hitCount = 0;
        _damageCount = 0;
        _textHitCounter.GetComponent<TextMeshProUGUI>().text = "0";
        _textTotalDamage.GetComponent<TextMeshProUGUI>().text = "0";
        _BUIMagicChain.GetComponent<TextMeshProUGUI>().text = "";
        _BUICritical.GetComponent<TextMeshProUGUI>().text = "";
        _BUIUnisonChain.GetComponent<TextMeshProUGUI>().text = "";

        SetText();

        // The children stay hidden until the first UpdateHitcounter call turns them back on.
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(false);
        }

    }

    private void SetText()
    {
        _textDamageLabel.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BDUI_COMBO_01.ToString());
        _textHitLabel.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BDUI_COMBO_02.ToString());
        _textTotal.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BDUI_COMBO_03.ToString());

    }

    /// <summary>
    /// ヒットカウンタ
    /// </summary>
    public void InitCounter()
    {
          // A hit arriving before the fade finishes stops this coroutine, so the reset below never
          // runs for that fade.
          _initCoroutine = StartCoroutine(CoInitCounter());

    }

  
    public IEnumerator CoInitCounter()
    {
        // The fade and the wait both last 0.8 s, so the counters reset only once the display is
        // fully transparent and the numbers don't visibly jump.
        gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.8f).SetEase(Ease.InExpo);
        yield return new WaitForSeconds(0.8f);

        _hitCount = 0;
        _damageCount = 0;
        _textHitCounter.GetComponent<TextMeshProUGUI>().text = "0";
        _textTotalDamage.GetComponent<TextMeshProUGUI>().text = "0";
        _BUIMagicChain.GetComponent<TextMeshProUGUI>().text = "";
        _BUICritical.GetComponent<TextMeshProUGUI>().text = "";
        _BUIUnisonChain.GetComponent<TextMeshProUGUI>().text = "";

        foreach(Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// ヒットカウンタ更新
    /// </summary>
    public void UpdateHitcounter(int damage, bool chain = false, bool critical = false, bool Unison = false)
    {
        // This handles a fade that is still running or already finished: either way the old totals
        // are dropped, so the hit is counted as the first of a new combo.
        if (_initCoroutine != null)
        {
            StopCoroutine(_initCoroutine);
            _initCoroutine = null;
            _hitCount = 0;
            _damageCount = 0;
        }
        // Killing the tweens stops a running fade so it can't pull alpha back down after it is set
        // to 1.
        gameObject.GetComponent<CanvasGroup>().DOKill();

        gameObject.GetComponent<CanvasGroup>().alpha = 1;

        // The chain animators and texts are cleared on every hit and turned back on below only
        // when this hit's flags ask for them, so a label from an earlier hit doesn't carry over.
        _BUIMagicChain.GetComponent<TextMeshProGeometryAnimator>().enabled = false;
        _BUIMagicChain.GetComponent<TextMeshProUGUI>().text = "";

        _BUIUnisonChain.GetComponent<TextMeshProGeometryAnimator>().enabled = false;
        _BUIUnisonChain.GetComponent<TextMeshProUGUI>().text = "";

        // Every child is switched on first, and the parts this hit doesn't use are switched off
        // just below.
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(true);
        }

        _BUICritical.SetActive(false);
        _BUICritical.GetComponent<TextMeshProUGUI>().text = "";


        if (!chain)
        {
            _BUIMagicChain.SetActive(false);
            _BUIMagicChainBase.SetActive(false);

        }

        if (!Unison)
        {
            _BUIUnisonChain.SetActive(false);

        }


        // Example: with 120 damage so far and a hit of 30, the total counts up from 120 to 150
        // over 0.2 s, while the hit count changes at once.
        int damagePrev = _damageCount;

        _hitCount++;
        _damageCount += damage;

        _textHitCounter.GetComponent<TextMeshProUGUI>().text = _hitCount.ToString();

        _textTotalDamage.GetComponent<TextMeshProUGUI>().DOCounter(damagePrev, _damageCount, 0.2f).SetEase(Ease.OutCirc);


        // When Unison is also set, the block at the end of this method hides this magic-chain
        // label again and shows the unison label instead.
        if (chain)
        {
            _BUIMagicChain.SetActive(true);
            _BUIUnisonChain.SetActive(false);
            _BUIMagicChain.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAGIC_CHAIN);
            _BUIMagicChain.GetComponent<TextMeshProGeometryAnimator>().enabled = true;
        }

        if (critical)
        {
            _BUICritical.SetActive(true);

            _BUICritical.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BATTLE_MESSAGE_CRITICAL);
            _BUICritical.GetComponent<TextMeshProGeometryAnimator>().enabled = true;
        }

        if (Unison & chain)
        {
            _BUIMagicChain.SetActive(false);
            _BUIUnisonChain.SetActive(true);
            _BUIUnisonChain.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_UNISON);
            _BUIUnisonChain.GetComponent<TextMeshProGeometryAnimator>().enabled = true;
        }

    }

}
