/*
 * Shows a description speech bubble: Awake hides it with a zero CanvasGroup alpha and an inactive
 * text object, and Init reveals it, punch-scales the bubble image and types the given string into
 * the text over 0.2 seconds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DescriptionFukidashiManager : MonoBehaviour
{
    private GameManager _gameManager;

    [SerializeField]
    GameObject _textDescription;

    [SerializeField]
    GameObject _imageFukidashi;

    void Awake()
    {
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        // 最初は見せない
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        _textDescription.SetActive(false);
    }

    public void Init(string desc)
    {
        gameObject.GetComponent<CanvasGroup>().alpha = 1;
        _imageFukidashi.transform.DOPunchScale(new Vector3(1.1f, 1.1f), 0.2f, 12, 1);
        _textDescription.SetActive(true);
        _textDescription.GetComponent<TextMeshProUGUI>().DOText(desc, 0.2f);
    }

}
