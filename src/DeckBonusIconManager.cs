/*
 * Fills one deck bonus icon: sets the sprite and a label made of the localized level prefix
 * followed by the level number. Active bonuses show an effect object and play a UIShiny shine;
 * inactive ones are drawn at half opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using COMDATA;
using TMPro;
using Coffee.UIExtensions;

public class DeckBonusIconManager : MonoBehaviour
{
    public class DeckBonusIcon_In
    {
        public Sprite Icon;
        public int lv;
        public bool Active;
    }

    [SerializeField] GameObject _textLevel;
    [SerializeField] GameObject _imageIcon;
    [SerializeField] GameObject _fxActive;

    public void Initialize(DeckBonusIcon_In deckBonusIcon_In)
    {
        _imageIcon.GetComponent<Image>().sprite = deckBonusIcon_In.Icon;
        _textLevel.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECK_LV) + deckBonusIcon_In.lv.ToString();
        if (deckBonusIcon_In.Active)
        {
            _fxActive.SetActive(true);
            _imageIcon.GetComponent<UIShiny>().enabled = true;
            _imageIcon.GetComponent<UIShiny>().Play();
        }
        else
        {
            _imageIcon.GetComponent<CanvasGroup>().alpha = 0.5f;
        }
    }
}
