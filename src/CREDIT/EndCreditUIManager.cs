/*
 * Scrolls one end-credit line upward: ShowCredit places it at local (PositionX, -400), fills the
 * title from the string table, fades it in over 0.5 s and starts CoMoveFade, which moves it to
 * local Y 600 over TotalDuration and destroys the object one second after the move ends.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CREDIT
{
    public class EndCreditUIManager : MonoBehaviour
    {
        [SerializeField] private GameObject _textTitle;

        public void ShowCredit(EndCreditViewData creditViewData)
        {

            gameObject.transform.localPosition = new Vector3(creditViewData.PositionX,-400f);

            // Set All Hide
            _textTitle.GetComponent<CanvasGroup>().alpha = 0f;
            _textTitle.GetComponent<TextMeshProUGUI>().text = "";
            _textTitle.GetComponent<TextMeshProUGUI>().fontSize = creditViewData.FontSize;


            // Fade In & Move
            _textTitle.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);

            var TitleString = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, creditViewData.CutTalk.ToString());
            _textTitle.GetComponent<TextMeshProUGUI>().text = TitleString;

            StartCoroutine(CoMoveFade(creditViewData.TotalDuration));
        }

        /// <summary>
        /// With the default TotalDuration of 10, the line travels 1000 units at 100 per second and
        /// is destroyed at 11 s.
        /// </summary>
        private System.Collections.IEnumerator CoMoveFade(float wait)
        {

            gameObject.transform.DOLocalMoveY(600f, wait);

            yield return new WaitForSeconds(wait + 1f);

            Destroy(this.gameObject);
        }
    }

    [Serializable]
    public class EndCreditViewData
    {
        public CUT.ECUTTALK CutTalk = CUT.ECUTTALK.CUTTALK_CREDIT_T_OriginalAuthor;

        public float PositionX = -200f;

        public float FontSize = 14f;
        public float TotalDuration = 10f;
        public float NextDuration = 3f;
    }
}
