using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One lacrima's panel on the dungeon HUD: its icon and the number held, counted up or down
/// when the number changes.
/// </summary>
public class LacrimaPanelManager : MonoBehaviour
{
    [SerializeField] GameObject _imageIcon;
    [SerializeField] GameObject _textCount;

    GameManager _gameManager;
    int _count;
    Tweener _countTweener;

    public void Initialized(Sprite sprite, int count, GameManager gameManager)
    {
        _gameManager = gameManager;
        _imageIcon.GetComponent<Image>().sprite = sprite;
        _count = count;
        _textCount.GetComponent<TextMeshProUGUI>().text = _count.ToString();
    }

    /// <summary>
    /// Counts the text from number to number + add over time. A gain is shown in the up colour,
    /// a spend (DECREMENT, or ABILITY while growing abilities) in the down colour; NONE and RESET
    /// keep the default colour. The colour stays until SetTextColor or GrowthCommit.
    /// </summary>
    public void SetCount(int number, int add, EFFECTTYPE eFFECTTYPE, float time)
    {
        SYS.SystemColor systemColor = _gameManager.systemVariableMaster.SystemColor;
        TextMeshProUGUI text = _textCount.GetComponent<TextMeshProUGUI>();
        switch (eFFECTTYPE)
        {
            case EFFECTTYPE.INCREMENT:
                text.color = systemColor.SystemColorUp;
                break;
            case EFFECTTYPE.DECREMENT:
            case EFFECTTYPE.ABILITY:
                text.color = systemColor.SystemColorDown;
                break;
            default:
                text.color = systemColor.SystemColorTextDefult;
                break;
        }
        _count = number + add;
        _countTweener = text.DOCounter(number, _count, time);
    }

    public void SetTextColor(Color color)
    {
        _textCount.GetComponent<TextMeshProUGUI>().color = color;
    }

    /// <summary>
    /// Settles the count after an ability purchase: the counting stops at the final number and the
    /// text goes back to the default colour.
    /// </summary>
    public void GrowthCommit()
    {
        if (_countTweener != null)
        {
            _countTweener.Kill();
        }
        TextMeshProUGUI text = _textCount.GetComponent<TextMeshProUGUI>();
        text.text = _count.ToString();
        text.color = _gameManager.systemVariableMaster.SystemColor.SystemColorTextDefult;
    }
}
