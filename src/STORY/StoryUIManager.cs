/*
 * Shows one story caption and then removes it. ShowStory moves this object to the given position,
 * clears and resizes the text, fades it in, and types the string out; CoFade then waits Duration
 * seconds, fades the whole object out over the same span, and destroys it one second after that.
 * GameManager's depth switch is turned on at the start and off before the fade-out.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using CUT;
using CHAR;
using Cysharp.Threading.Tasks;
using System.Collections;

namespace STORY
{
    public class StoryUIManager : MonoBehaviour
    {
        [SerializeField] GameObject _textStory;

        public void ShowStory(StoryViewData ViewData)
        {
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
            gameObject.transform.position = ViewData.Position;
            _textStory.GetComponent<CanvasGroup>().alpha = 0;
            _textStory.GetComponent<TextMeshProUGUI>().text = "";
            _textStory.GetComponent<TextMeshProUGUI>().fontSize = ViewData.StoryFontSize;
            // The fade-in takes half of StoryFadeDuration. With the default 0.25 the text is fully
            // visible after 0.125 s, while typing continues until 0.25 s.
            _textStory.GetComponent<CanvasGroup>().DOFade(1, ViewData.StoryFadeDuration / 2);
            _textStory.GetComponent<TextMeshProUGUI>().DOText(ViewData.StoryString, ViewData.StoryFadeDuration);
            StartCoroutine(CoFade(ViewData.Duration));
        }
        private IEnumerator CoFade(float wait)
        {
            yield return new WaitForSeconds(wait);
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
            gameObject.GetComponent<CanvasGroup>().DOFade(0, wait);
            yield return new WaitForSeconds(wait + 1f);
            Destroy(gameObject);
        }
    }
}
