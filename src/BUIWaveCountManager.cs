/*
 * Shows wave progress on the battle screen. Awake and InitCounter both set the three texts to "0"
 * and hide every child. UpdateWavecounter shows the children again and rewrites only the
 * current-wave text.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using TMPro;

using COMDATA;

public class BUIWaveCountManager : MonoBehaviour
{
    /// <summary>現在のウェーブ数</summary>
    [SerializeField] GameObject _textCurrentWave;
    /// <summary>全てのウェーブ数</summary>
    [SerializeField] GameObject _textAllWave;
    /// <summary>現在のターン</summary>
    [SerializeField] GameObject _textCurrentTrun;

    void Awake()
    {
        _textCurrentWave.GetComponent<TextMeshProUGUI>().text = "0";
        _textAllWave.GetComponent<TextMeshProUGUI>().text = "0";
        _textCurrentTrun.GetComponent<TextMeshProUGUI>().text = "0";
        

        // The children stay hidden until UpdateWavecounter first runs.
        foreach(Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ウェーブ数
    /// </summary>
    public void InitCounter()
    {
        _textCurrentWave.GetComponent<TextMeshProUGUI>().text = "0";
        _textAllWave.GetComponent<TextMeshProUGUI>().text = "0";
        _textCurrentTrun.GetComponent<TextMeshProUGUI>().text = "0";

        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ウェーブ数
    /// </summary>
    public void UpdateWavecounter(int allwave, int currentwave,int Trun)
    {
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(true);
        }

        // The text is the string from GetNextWaveText(0), then a slash, then allwave. For example,
        // with allwave 5 the text ends in "/5". The other two texts keep whatever they were last
        // set to.
        _textCurrentWave.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<BattleManager>.Ins.GetNextWaveText(0) + "/" + allwave;

    }

}
