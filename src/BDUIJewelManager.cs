/*
 * Mirrors the saved jewel count into a TextMeshPro label. Whenever Update sees the saved value
 * differ from the last shown one, it tweens the label from that value to the new one. Awake finds
 * the GameManager and shows the starting count.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class BDUIJewelManager : MonoBehaviour
{
    [SerializeField] GameObject _textJEWEL;
    GameManager _gameManager;
    int _currentJewwle = 0;
    SaveData _saveData;

    private void Update()
    {
        //クリスタルのカウントアップ
        if(_currentJewwle != _saveData.JEWEL)
        {
            UpdateJewwleText();
        }
    }


    private void Awake()
    {
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _saveData = _gameManager.GetSaveData();
        UpdateJewwleText();
    }

    private void UpdateJewwleText()
    {
        _textJEWEL.GetComponent<TextMeshProUGUI>().DOCounter(_currentJewwle,_saveData.JEWEL,0.3f);
        // Storing the target right away stops Update from restarting the tween on every frame
        // while it plays.
        _currentJewwle = _saveData.JEWEL; 
    }
}
