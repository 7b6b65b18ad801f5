/*
 * Drives the cinematic conversation overlay: letterbox bars that slide in and out, left and right
 * speaker portraits with name plates, a talk line, and a separate story text mode. SetChinematic
 * opens or closes the letterbox and clears speaker state, SetTalk then shows one line at a time
 * and dims the previous speaker when the side changes, and SetStory/HideStory swap the talk panel
 * for story text. Bar positions, durations and eases come from a parameter block read in Awake,
 * and colors come from the system color table, so Awake needs GameManager to be ready.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using COMDATA;
using SYS;
using STORY;
using CUT;

namespace CINEMA
{
    public class CinematicUiManager : SingletonMonoBehaviour<CinematicUiManager>
    {

        [SerializeField] private GameObject _topBar;
        [SerializeField] private GameObject _bottomBar;
        [SerializeField] private GameObject _faceRight;
        [SerializeField] private GameObject _faceLeft;
        [SerializeField] private GameObject _textTalk;
        [SerializeField] private GameObject _textName_R;
        [SerializeField] private GameObject _textName_L;
        [SerializeField] private GameObject _textName_R_BG;
        [SerializeField] private GameObject _textName_L_BG;
        [SerializeField] private string _prevName;
        [SerializeField] private Sprite _prevSprite;
        /// <summary>
        /// Side of the last speaker shown by SetTalk; reset to NONE when the letterbox opens, so
        /// the first line of a scene dims no portrait because SetTalk's dimming switch has no NONE
        /// case.
        /// </summary>
        [SerializeField] private CINEMA_TALKPOS _prevPos;
        /// <summary>
        /// The current slide tweens for the bars, kept so a new open or close can kill the slide
        /// still running before starting its own.
        /// </summary>
        private Tweener _topTweener = null;
        private Tweener _BottomTweener = null;
        public bool SetChinematicFlg { get; set; } = false;


        /// <summary>
        /// Cached in Awake; holds the off-screen (From) and on-screen (To) bar positions plus
        /// separate durations and eases for opening and closing.
        /// </summary>
        private CinematicUiVariable _cinemaPrm = null;

        [SerializeField] private GameObject _talkBackUI;
        [SerializeField] private GameObject _textStory;

        [SerializeField] private GameObject _talkPanel;
        [SerializeField] private GameObject _next;

        [SerializeField] private GameObject _coverPanel;

        [SerializeField] private GameObject _talkBG;
        /// <summary>
        /// Per-line input for SetTalk: POS picks the side, CHARATYPE decides whether the portrait
        /// is visible, PREVIMAGETYPE decides how the other side's portrait is recolored when the
        /// speaker changes sides, and GRADIENT, PANEL_FLG and TALK_BG toggle the portrait gradient,
        /// cover panel and talk background.
        /// </summary>
        public class CinematicTalkViewData
        {
            public CINEMA_TALKPOS POS;
            public EOBJIDTYPE CHARATYPE;
            public Sprite IMAGE;
            public string NAME;
            public string TALKMSG;
            public float DURATION;
            public CINEMA_FACETYPE FACETYPE;
            public CINEMA_TALKPREVTYPE PREVIMAGETYPE;

            public bool GRADIENT;
            public bool PANEL_FLG;
            public bool TALK_BG;
        }

        /// <summary>
        /// Puts everything in its hidden starting state, with the bars parked at their From
        /// positions and deactivated, so the first SetChinematic(true) slides them in from
        /// off-screen.
        /// </summary>
        public void Awake()
        {
            _talkBG.SetActive(false);
            _coverPanel.SetActive(false);

            _textStory.SetActive(false);
            _talkBackUI.SetActive(false);

            _faceRight.SetActive(false);
            _faceLeft.SetActive(false);

            _textName_R_BG.SetActive(false);
            _textName_L_BG.SetActive(false);

            _textName_R.GetComponent<TextMeshProUGUI>().text = "";
            _textName_L.GetComponent<TextMeshProUGUI>().text = "";
            _textTalk.GetComponent<TextMeshProUGUI>().text = "";
            _textStory.GetComponent<TextMeshProUGUI>().text = "";

            _cinemaPrm = GameManager.Ins.systemVariableMaster.CinematicUiPrm;

            _topBar.GetComponent<RectTransform>().anchoredPosition = _cinemaPrm.FromTopPos;
            _bottomBar.GetComponent<RectTransform>().anchoredPosition = _cinemaPrm.FromBottomPos;
            _topBar.SetActive(false);
            _bottomBar.SetActive(false);
        }


        /// <summary>
        /// Opening makes the whole group visible, forgets the previous speaker, clears names and
        /// the talk line, and gives both portraits a zero-alpha color so nothing shows until
        /// SetTalk colors one. Closing hides talk content at once and slides the bars back; the
        /// group itself is hidden only when the slide finishes.
        /// </summary>
        public void SetChinematic(bool flg = true)
        {
            Debug.Log($"==> Call SetChinematic Flg:{flg}");

            SetChinematicFlg = flg;

            if (flg)
            {
                gameObject.GetComponent<CanvasGroup>().alpha = 1f;
                _prevName = "";
                _prevPos = CINEMA_TALKPOS.NONE;
                _textName_R_BG.SetActive(false);
                _textName_L_BG.SetActive(false);

                _textName_R.GetComponent<TextMeshProUGUI>().text = "";
                _textName_L.GetComponent<TextMeshProUGUI>().text = "";
                _textTalk.GetComponent<TextMeshProUGUI>().text = "";

                _textName_R.SetActive(true);
                _textName_L.SetActive(true);
                _textTalk.SetActive(true);

                _faceRight.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
                _faceLeft.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;

                _topBar.SetActive(true);
                _bottomBar.SetActive(true);

                // Stopping any running slide first means a quick close-then-open starts from
                // wherever the bars are now instead of two tweens driving the same
                // anchoredPosition.
                _topTweener.Kill();
                _BottomTweener.Kill();
                _topTweener = _topBar.GetComponent<RectTransform>().DOAnchorPos(_cinemaPrm.ToTopPos, _cinemaPrm.onDuration).SetEase(_cinemaPrm.onEase);
                _BottomTweener = _bottomBar.GetComponent<RectTransform>().DOAnchorPos(_cinemaPrm.ToBottomPos, _cinemaPrm.onDuration).SetEase(_cinemaPrm.onEase);
                _topTweener.Play();
                _BottomTweener.Play();
            }
            else
            {
                _talkBG.SetActive(false);

                _textName_R_BG.SetActive(false);
                _textName_L_BG.SetActive(false);
                _textName_R.GetComponent<TextMeshProUGUI>().text = "";
                _textName_L.GetComponent<TextMeshProUGUI>().text = "";
                _textTalk.GetComponent<TextMeshProUGUI>().text = "";


                _faceRight.SetActive(false);
                _faceLeft.SetActive(false);

                _topTweener.Kill();
                _BottomTweener.Kill();
                // The extra true turns on snapping, so the top bar moves in whole units on the way
                // out.
                _topTweener = _topBar.GetComponent<RectTransform>().DOAnchorPos(_cinemaPrm.FromTopPos, _cinemaPrm.offDuration, true).SetEase(_cinemaPrm.offEase);
                _BottomTweener = _bottomBar.GetComponent<RectTransform>().DOAnchorPos(_cinemaPrm.FromBottomPos, _cinemaPrm.offDuration).SetEase(_cinemaPrm.offEase);
                // Both tweens call SetDeactive on completion, so it runs twice per close; the
                // second call finds everything already hidden.
                _topTweener.Play().OnComplete(SetDeactive);
                _BottomTweener.Play().OnComplete(SetDeactive);
            }

        }
        /// <summary>
        /// Switches to story mode. The string key is the enum name of ViewData.eCUTTALK, or of
        /// overrideCuttalk when that is not CUTTALK_NONE; the looked-up format goes to
        /// StringFormattingConv with name as CHARA_NAME. The back panel fades in from zero over 0.5
        /// s and the story text over half of StoryFadeDuration, e.g. 1 s for a duration of 2.
        /// </summary>
        public void SetStory(StoryViewData ViewData, string name = "", CUT.ECUTTALK overrideCuttalk = CUT.ECUTTALK.CUTTALK_NONE)
        {
            Debug.Log($"==> Call SetStory");

            _talkBG.SetActive(false);

            GameManager.Ins.SwithcDepth(true);

            _talkBackUI.SetActive(true);
            _textStory.SetActive(true);
            _talkBackUI.GetComponent<CanvasGroup>().alpha = 0f;

            _talkBackUI.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);

            _textStory.GetComponent<TextMeshProUGUI>().text = "";
            _textStory.GetComponent<TextMeshProUGUI>().fontSize = ViewData.StoryFontSize;

            _textStory.GetComponent<CanvasGroup>().DOFade(1f, ViewData.StoryFadeDuration / 2f);

            var materEcuttalk = ViewData.eCUTTALK;
            if (overrideCuttalk != CUT.ECUTTALK.CUTTALK_NONE)
            {
                materEcuttalk = overrideCuttalk;
            }
            var Msg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, materEcuttalk.ToString());

            // 文字列
            var ret = "";
            StringConv sp = new StringConv();
            sp.format = Msg;
            sp.CHARA_NAME = name;

            ret = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sp, false);
            _textStory.GetComponent<TextMeshProUGUI>().text = ret;

            _talkPanel.GetComponent<CanvasGroup>().alpha = 0f;
            // The next indicator stays at zero alpha after HideStory; only SetTalk sets it back to
            // 1.
            _next.GetComponent<CanvasGroup>().alpha = 0f;

        }
        /// <summary>
        /// Undoes SetStory: restores depth, clears and hides the story text and back panel, and
        /// brings the talk panel back to full alpha.
        /// </summary>
        public void HideStory()
        {
            Debug.Log($"==> Call HideStory");

            GameManager.Ins.SwithcDepth(false);

            _talkBackUI.GetComponent<CanvasGroup>().alpha = 0f;
            _textStory.GetComponent<TextMeshProUGUI>().text = "";

            _talkBackUI.SetActive(false);
            _textStory.SetActive(false);

            _talkPanel.GetComponent<CanvasGroup>().alpha = 1f;
        }
        /// <summary>
        /// Shows one spoken line. Names and text are cleared first so the silent side ends with an
        /// empty name; the speaking side's portrait is activated and given its sprite, gradient and
        /// color, and its name plate shown while the other plate is hidden. Afterwards the previous
        /// side's portrait is recolored if the speaker changed sides, and POS is stored for the
        /// next call.
        /// </summary>
        public void SetTalk(CinematicTalkViewData viewData)
        {

            _talkBG.SetActive(viewData.TALK_BG);
            _coverPanel.SetActive(viewData.PANEL_FLG);
            _next.GetComponent<CanvasGroup>().alpha = 1f;

            _textName_R.GetComponent<TextMeshProUGUI>().text = "";
            _textName_L.GetComponent<TextMeshProUGUI>().text = "";
            _textTalk.GetComponent<TextMeshProUGUI>().text = "";

            // Thai gets a fixed line spacing of 40; other languages keep the spacing the text
            // already has.
            if (GameManager.Ins.LANG == ELANG.THAI)
            {
                _textTalk.GetComponent<TextMeshProUGUI>().lineSpacing = 40f;
            }

            Image charaImg;
            switch (viewData.POS)
            {
                case CINEMA_TALKPOS.RIGHT:
                    _faceRight.SetActive(true);
                    _textName_R.GetComponent<TextMeshProUGUI>().text = viewData.NAME;
                    _textName_R_BG.SetActive(true);
                    _textName_L_BG.SetActive(false);
                    charaImg = _faceRight.GetComponent<Image>();
                    break;
                case CINEMA_TALKPOS.LEFT:
                    _faceLeft.SetActive(true);
                    _textName_L.GetComponent<TextMeshProUGUI>().text = viewData.NAME;
                    _textName_L_BG.SetActive(true);
                    _textName_R_BG.SetActive(false);
                    charaImg = _faceLeft.GetComponent<Image>();
                    break;
                default: charaImg = null; break;
            }


            charaImg.GetComponent<Image>().sprite = viewData.IMAGE;
            charaImg.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
            charaImg.GetComponent<UIGradient>().SetEnable(viewData.GRADIENT);

            // Overrides the color just set: PLAYER_UNEMO and PLAYER_EARLY get zero alpha, so the
            // player speaks with an empty face slot while the name plate still shows.
            switch (viewData.CHARATYPE)
            {
                case EOBJIDTYPE.PLAYER_UNEMO:
                case EOBJIDTYPE.PLAYER_EARLY:
                    charaImg.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
                    break;
                default:

                    charaImg.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
                    break;
            }

            // 文字列
            _textTalk.GetComponent<TextMeshProUGUI>().text = viewData.TALKMSG;

            // アニメーションをリセットする
            _textTalk.SetActive(false);
            // Switching the object off and on again re-runs its enable callbacks for the new
            // message.
            _textTalk.SetActive(true);

            // 色味調整

            if (_prevPos != viewData.POS)
            {
                switch (_prevPos)
                {
                    case CINEMA_TALKPOS.RIGHT:
                        SetfaceImageChange(_faceRight.GetComponent<Image>(), viewData.PREVIMAGETYPE);
                        break;
                    case CINEMA_TALKPOS.LEFT:
                        SetfaceImageChange(_faceLeft.GetComponent<Image>(), viewData.PREVIMAGETYPE);
                        break;
                }
            }
            _prevPos = viewData.POS;
        }

        /// <summary>
        /// NONE and HARF both apply the disable color, STAY applies the enable color, other values
        /// change nothing. A portrait whose color equals the zero-alpha system color is skipped, so
        /// a hidden player portrait is not made visible by the dim color.
        /// </summary>
        public void SetfaceImageChange(Image image, CINEMA_TALKPREVTYPE type)
        {

            if (image.color == GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaZero)
            {
                return;
            }

            switch (type)
            {
                case CINEMA_TALKPREVTYPE.NONE:
                    image.color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
                    break;
                case CINEMA_TALKPREVTYPE.HARF:
                    image.color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
                    break;
                case CINEMA_TALKPREVTYPE.STAY:
                    image.color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Zeroing the group alpha hides the whole overlay until SetChinematic(true) sets it back
        /// to 1.
        /// </summary>
        public void SetDeactive()
        {
            Debug.Log($"==> Call SetDeactive");
            _topBar.SetActive(false);
            _bottomBar.SetActive(false);
            gameObject.GetComponent<CanvasGroup>().alpha = 0f;
        }

        /// <summary>
        /// Gives this object its own Canvas with override sorting at order 1000, so it draws above
        /// canvases with a lower sorting order.
        /// </summary>
        public void InitTutorialMode()
        {
            gameObject.AddComponent<Canvas>();
            gameObject.GetComponent<Canvas>().overrideSorting = true;
            gameObject.GetComponent<Canvas>().sortingOrder = 1000;
        }
        /// <summary>
        /// The null check lets this run without a prior InitTutorialMode; Destroy removes the
        /// Canvas at the end of the frame.
        /// </summary>
        public void TerminateTutorialMode()
        {
            if (gameObject.GetComponent<Canvas>() != null)
            {
                Destroy(gameObject.GetComponent<Canvas>());
            }
        }

    }
}
