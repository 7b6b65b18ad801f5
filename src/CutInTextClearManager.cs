/*
 * Plays a clear cut-in. SetStart shows the panel and slides the background, then after _duration_A
 * the text, from x 1500 to the centre, and can spawn a particle effect on the dungeon screen. Away
 * slides both to x -1500 at a third of those durations, then destroys this object. Awake hides the
 * panel until SetStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using COMDATA;
using AUDIO;

public class CutInTextClearManager : MonoBehaviour
{
    [SerializeField] GameObject _imagePanel;
    [SerializeField] GameObject _imageBG;
    [SerializeField] GameObject _imageLogo;
    [SerializeField] GameObject _Text;

    [SerializeField] float _durationBG = 0.5f;
    [SerializeField] float _durationText = 0.5f;
    [SerializeField] float _duration_A = 0.5f;
    [SerializeField] float _duration_B = 0.5f;
    [SerializeField] float _duration_C = 1f;

    [SerializeField] float _adjustTextY;
    [SerializeField] Ease _easeBG_In;
    [SerializeField] Ease _easeText_In;
    [SerializeField] Ease _easeBG_Out;
    [SerializeField] Ease _easeText_Out;

    [SerializeField] GameObject _fxPrefab;
    [SerializeField] Vector3 _fxAdjust = new Vector2(-80, -50);
    [SerializeField] float _fxDuration;

    void Awake()
    {
        _imagePanel.SetActive(false);
    }
    public void SetStart(string text)
    {
        _Text.GetComponent<TextMeshProUGUI>().text = text;
        _imageBG.transform.localPosition = new Vector3(1500, 0);
        _Text.transform.localPosition = new Vector3(1500, _adjustTextY);
        _imagePanel.SetActive(true);
        StartCoroutine(CoMove());
    }

    IEnumerator CoMove()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_adv_zoomin);

        // The tweens are not awaited; only the fixed _duration_A delay staggers the text behind
        // the background.
        _imageBG.transform.DOLocalMoveX(0, _durationBG).SetEase(_easeBG_In);
        yield return new WaitForSeconds(_duration_A);
        _Text.transform.DOLocalMoveX(0, _durationText).SetEase(_easeText_In);

        if (_fxPrefab != null && SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon() != null)
        {
            // The effect is parented to the dungeon screen, not to this object, so the Destroy in
            // Away does not remove it.
            GameObject fx = Instantiate(_fxPrefab);
            fx.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon().transform);
            fx.transform.localPosition = _fxAdjust;
            fx.GetComponent<ParticleSystem>().Play();
        }
    }
    /// <summary>
    /// Must be run as a coroutine; with the default settings it waits 0.5 / 3 ≈ 0.17 s plus 1 s
    /// before destroying the object.
    /// </summary>
    public IEnumerator Away()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_adv_zoomout);
        _imageBG.transform.DOLocalMoveX(-1500, _durationBG / 3).SetEase(_easeBG_Out);
        yield return new WaitForSeconds(_duration_A / 3);
        _Text.transform.DOLocalMoveX(-1500, _durationText / 3).SetEase(_easeText_Out);

        yield return new WaitForSeconds(_duration_C);
        Destroy(gameObject);

    }

}
