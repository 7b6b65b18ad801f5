/*
 * Shows one timed credit card, with an optional logo, a title and a list of names, then fades it
 * out and destroys it. ShowCredit resets every part to invisible, starts the fade, move and typing
 * tweens, and hands timing to the CoFade coroutine, which owns the object's lifetime. All text
 * comes from the string table keyed by ECUTTALK enum names.
 */
using System;
using System.Collections.Generic;
using COMDATA;
using CUT;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CREDIT
{
    public class CreditUIManager : MonoBehaviour
    {
        [SerializeField] private GameObject _imageLogo;
        [SerializeField] private GameObject _textTitle;
        [SerializeField] private GameObject _textName;

        /// <summary>
        /// With a name list, the title is typed in with DOText and the names are joined one per
        /// line, e.g. [A, B] becomes A's text, a newline, then B's text; an empty list types
        /// nothing. With a null list, the title appears at once, centered in a fixed 800 by 30 box
        /// with TitleFontSize as its auto-size cap, and the logo is turned off.
        /// </summary>
        public void ShowCredit(CreditViewData creditViewData)
        {
            this.gameObject.transform.position = creditViewData.Position;

            // Set All Hide
            _imageLogo.GetComponent<CanvasGroup>().alpha = 0f;
            _textTitle.GetComponent<CanvasGroup>().alpha = 0f;
            _textTitle.GetComponent<TextMeshProUGUI>().text = "";
            _textTitle.GetComponent<TextMeshProUGUI>().fontSize = creditViewData.TitleFontSize;
            _textName.GetComponent<CanvasGroup>().alpha = 0f;
            _textName.GetComponent<TextMeshProUGUI>().text = "";
            _textName.GetComponent<TextMeshProUGUI>().fontSize = creditViewData.NameFontSize;


            // Start
            if (creditViewData.LogoFLG)
            {
                // Fade In & Move
                _imageLogo.GetComponent<Image>().color = creditViewData.LogoColor;
                // The logo fades in over the first half of Duration while sliding to local X 55
                // over all of it.
                _imageLogo.GetComponent<CanvasGroup>().DOFade(1f, creditViewData.Duration / 2f);
                _imageLogo.transform.DOLocalMoveX(55f, creditViewData.Duration);

            }

            // Fade In
            _textTitle.GetComponent<CanvasGroup>()
                .DOFade(1f, creditViewData.TitleFadeDuration / 2f);

            var TitleString = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, creditViewData.TITLE_ECUTTALK.ToString());
            string NameString = "";
            if (creditViewData.NAME_ECUTTALKs != null)
            {
                _textTitle.GetComponent<TextMeshProUGUI>().DOText(TitleString, creditViewData.TitleFadeDuration, true);
                _textName.GetComponent<CanvasGroup>().DOFade(1f, creditViewData.NameFadeDuration / 2f);

                creditViewData.NAME_ECUTTALKs.ForEach(cr =>
                {
                    if (NameString != "")
                    {
                        NameString += Environment.NewLine;
                    }

                    NameString += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, cr.ToString());
                });


            }
            else
            {
                _textTitle.GetComponent<TextMeshProUGUI>().text = TitleString;
                _textName.GetComponent<CanvasGroup>().DOFade(1f, creditViewData.NameFadeDuration / 2f);
                _textTitle.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 30f);
                _textTitle.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.Center;
                _textTitle.GetComponent<TextMeshProUGUI>().fontSizeMax = creditViewData.TitleFontSize;
                _imageLogo.SetActive(false);

            }

            _textName.GetComponent<TextMeshProUGUI>()
                .DOText(NameString, creditViewData.NameFadeDuration, true);


            // The coroutine destroys this object, so each instance shows a single card.
            StartCoroutine(CoFade(creditViewData.Duration));
        }

        /// <summary>
        /// With Duration 3 the card stays fully shown for 3 s, fades out over the next 3 s and is
        /// destroyed 1 s after that, 7 s after ShowCredit.
        /// </summary>
        private System.Collections.IEnumerator CoFade(float wait)
        {
            yield return new WaitForSeconds(wait);

            this.gameObject.GetComponent<CanvasGroup>().DOFade(0f, wait);

            yield return new WaitForSeconds(wait + 1f);

            Destroy(this.gameObject);
        }
    }

    [Serializable]
    public class CreditViewData
    {
        public Vector3 Position;
        public bool LogoFLG;
        public Color LogoColor;
        public string TitleString;
        public ECUTTALK TITLE_ECUTTALK;
        public string NameString;
        public List<ECUTTALK> NAME_ECUTTALKs;
        public float Duration = 3f;
        public float TitleFontSize = 24f;
        public float TitleFadeDuration = 0.25f;
        public float NameFontSize = 36f;
        public float NameFadeDuration = 0.25f;
    }
}
