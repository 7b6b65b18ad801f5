/*
 * Builds a language-selection panel and applies the chosen language. Setup destroys earlier
 * buttons, hides the panel, then creates one button per language in the Context. Each button gets
 * a localized label and that language's font, loaded asynchronously; the panel is shown only after
 * all fonts are set, and then shortcuts are wired and the initial language's button is selected.
 * Hovering or selecting a button stores its language in _eSELSECT. Submitting calls ChangeLang,
 * which picks a handler by which screens are currently open.
 */
using System;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine.UI;
using COMDATA;
using UniRx;
using UniRx.Triggers;
using System.Linq;
using TMPro;

namespace CALBETEC
{
    public class LanguageUIController : MonoBehaviour
    {
        /// <summary>
        /// lANGs sets both the button order and the index used to find the button for initLang.
        /// </summary>
        public class Context
        {
            public COMDATA.ELANG initLang;
            public IReadOnlyList<COMDATA.ELANG> lANGs;
        }
        [SerializeField] private TextMeshProUGUI _title;

        [SerializeField] private GameObject _buttonPrefab;
        [SerializeField] private Transform _buttonParent;
        [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField] private GameObject _okButton;
        [SerializeField] private GameObject _cancelButton;

        /// <summary>
        /// Buttons created for the current language list; Setup destroys them before building new
        /// ones.
        /// </summary>
        private List<GameObject> _commonButtons = new();

        /// <summary>
        /// Language most recently hovered or selected; it is what ChangeLang applies on submit.
        /// </summary>
        private ELANG _eSELSECT = ELANG.NONE;
        /// <summary>
        /// Handles that release loaded fonts; ReturnTitle disposes them, and each is also tied to
        /// this component's lifetime through AddTo.
        /// </summary>
        private List<IDisposable> _subscriptions = new List<IDisposable>();


        [System.Serializable]
        private class LanguageButtoneData //言語データ型名
        {
            public ELANG lang;
            public string text;
        }

        public void Setup(Context context)
        {
            // Clearing first keeps repeated Setup calls from stacking duplicate buttons.
            _commonButtons.ForEach(x => Destroy(x));
            _commonButtons.Clear();
            // The panel stays invisible and ignores input until every font has been applied in
            // SetLangePanel.
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;

            SetText();                //テキスト描画
            SetLangePanel(context);
        }

        private void ScreenControl(bool Flg)
        {
            GetComponent<CanvasGroup>().interactable = Flg;
            GetComponent<CanvasGroup>().blocksRaycasts = Flg;
        }

        /// <summary>
        /// As async void it cannot be awaited, so Setup returns before the fonts finish loading.
        /// </summary>
        public async void SetLangePanel(Context context)
        {
            var toggleGroup = _buttonParent.GetComponent<ToggleGroup>();
            // Decremented once per language after its font is set; the deferred block below waits
            // for it to reach zero.
            int taskCnt = context.lANGs.Count;

            _eSELSECT = context.initLang;

            foreach (var x in context.lANGs)
            {
                var ins = Instantiate(_buttonPrefab, _buttonParent);
                var toggle = ins.GetComponent<CALBETEC.UI.CommonButtonController>();
                string label = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, StringKey(x));

                toggle.SetText(label);
                _commonButtons.Add(ins);

                // Selecting or hovering a button only stores its language; clicking submits
                // whatever language is stored at that moment.
                GetCustomButton(ins).RemoveAllAndAddListenerOnSelect(() => { SetButton(x, ins); });
                GetButton(ins).RemoveAllAndAddListener(() => ChangeLang());
                SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(ins, (a) => SetButton(x, ins));

                // 言語ごとのフォントに変更
                Destroy(toggle.labelText.GetComponent<UnityEngine.Localization.Components.LocalizeStringEvent>());              //置き換え場所指定

                // Fonts are awaited one at a time, so the button for the next language is created
                // only after the previous font arrives.
                var font = await SingletonMonoBehaviour<FontManager>.Ins.GetFont(x);
                toggle.labelText.font = font;		//よく変更対象にしているのでがっつり確認してください
                // Every loaded font gets a matching Release, registered both in _subscriptions and
                // on this component's destruction.
                _subscriptions.Add(Disposable.Create(() => SingletonMonoBehaviour<FontManager>.Ins.Release(font)).AddTo(this));
                taskCnt--;
            }

            // Runs without blocking the caller and reveals the panel only once taskCnt has counted
            // down for every language.
            UniTask.Void(async () =>
            {
                await UniTask.WaitWhile(() => taskCnt > 0);

                _canvasGroup.alpha = 1;
                _canvasGroup.interactable = true;
                _canvasGroup.blocksRaycasts = true;

                // Grid navigation with three buttons per row that wraps around at the edges.
                SelectableUtility.SetGridNavigationSideToSide(_commonButtons.Select(GetButton), 3, SelectableUtility.SelectionWrapMode.Repeat);
                SetShortCut();                  //ショートカット作成
                // Indexes line up with context.lANGs because buttons were added in that order; if
                // initLang is not in the list, nothing is selected.
                int index = 0;
                foreach (COMDATA.ELANG x in context.lANGs)
                {
                    if (x == context.initLang)
                    {
                        GetButton(_commonButtons[index]).Select();
                    }
                    index++;
                }
            });
        }

        /// <summary>
        /// Selects the initLang button the same way as the deferred block, but only after a fixed
        /// one-second delay.
        /// </summary>
        private System.Collections.IEnumerator CoSelectButton(Context context)
        {
            yield return new WaitForSeconds(1.0f);

            int index = 0;
            foreach (COMDATA.ELANG x in context.lANGs)
            {
                if (x == context.initLang)
                {
                    GetButton(_commonButtons[index]).Select();
                }
                index++;
            }
        }

        private void SetButton(ELANG eLANG, GameObject button)
        {
            GetCustomButton(button).SetPointer();
            _eSELSECT = eLANG;
        }

        private bool IsScreenCheck(ESCREEN eSCREEN)
        {
            // True when the given screen is among the screens currently open.
            return GameManager.Ins.CURRENT_SCREENs.FindIndex(e => e == eSCREEN) != -1;
        }

        private ESCREENTYPE GetScreenType()
        {
            // The result is TITLE when the title is open without options and TITLE_OPTION when
            // both are open; every other case, including options without the title, gives OTHER.
            ESCREENTYPE result = ESCREENTYPE.OTHER;

            if (IsScreenCheck(ESCREEN.TITLE) && !IsScreenCheck(ESCREEN.OPTION))
            {
                result = ESCREENTYPE.TITLE;
            }

            if (IsScreenCheck(ESCREEN.TITLE) && IsScreenCheck(ESCREEN.OPTION))
            {
                result = ESCREENTYPE.TITLE_OPTION;
            }

            return result;
        }

        private void ChangeLang()
        {
            // Shortcuts are cleared before any handler runs, including the confirmation path.
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();       //現在のショートカット削除

            switch (GetScreenType())
            {
                case ESCREENTYPE.TITLE:
                    HandleTitleScreen();
                    break;

                case ESCREENTYPE.TITLE_OPTION:
                    HandleOptionScreen();
                    break;

                default:
                    HandleDungeonOrGuildScreen();
                    break;
            }
        }

        /// <summary>
        /// Title path: awaits the language switch, refreshes this panel's and the title's texts,
        /// saves system data and then closes.
        /// </summary>
        private async void HandleTitleScreen()
        {
            await LocalizationManager.Ins.ChangeCurrentLang(_eSELSECT);
            SetText();
            TitleManager.Ins.SetText();
            SystemSaveDataManager.Ins.SaveSystemData();
            LanguageSelectManager.Ins.CloseScreenTitle();
        }

        /// <summary>
        /// Title-with-options path: performs the same switch and save, then also makes the option
        /// scene refresh its texts before closing.
        /// </summary>
        private async void HandleOptionScreen()
        {
            await LocalizationManager.Ins.ChangeCurrentLang(_eSELSECT);
            SetText();
            TitleManager.Ins.SetText();
            SystemSaveDataManager.Ins.SaveSystemData();
            OptionSceneController.Ins.ResetTitle = true;
            OptionSceneController.Ins.ChangeText();
            LanguageSelectManager.Ins.CloseScreenOption();
        }

        /// <summary>
        /// Away from the title, the change is applied only after a confirmation dialog; its confirm
        /// event runs HandleDungeonOrGuildScreenend.
        /// </summary>
        private void HandleDungeonOrGuildScreen()
        {
            UtilityManager.Ins.AwayPointer();
            string areYouSureLabel = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CHANGE_LANGUAGE_MSG);
            UnityEngine.Events.UnityEvent unitys = new UnityEngine.Events.UnityEvent();
            unitys.AddListener(() => { HandleDungeonOrGuildScreenend(); });
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(areYouSureLabel, unitys, false);
        }

        private void HandleDungeonOrGuildScreenend()
        {
            OptionSceneController.Ins.SetShortCut(EUITYPE.CHECK, ESLIDER.BGM);
            // Uses SetOnlyCurrentLang rather than the awaited switch used on the title paths, then
            // saves and closes the options.
            LocalizationManager.Ins.SetOnlyCurrentLang(_eSELSECT);
            SystemSaveDataManager.Ins.SaveSystemData();
            LanguageSelectManager.Ins.CloseScreenOption();
        }

        private void SetText()
        {
            ESYSTEM_TEXT_LOCALIZATION_KEY key = ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SELECT_LANGUAGE;
            // The localization key is passed by its enum name.
            _title.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, key.ToString());
        }

        public void SetShortCut()
        {
            // キャンセル（戻る）
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();       //現在のショートカット削除
            // The cancel shortcut leaves through ReturnTitle, and the OK shortcut below submits
            // the stored language through ChangeLang; both sit in the bottom-right layout.
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(
                _cancelButton,
                CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_CANCEL.ToString()),
                false, false, "", false, false, false,
                1.0f,
                () => ReturnTitle(),
                false, false);
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(
                _okButton,
                CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SUBMIT.ToString()),
                false, false, "", false, false, false,
                1.0f,
                () => ChangeLang(),
                false, false);
        }

        private void ReturnTitle()
        {
            // Releases every loaded font before the panel is left.
            foreach (var sub in _subscriptions)
            {
                sub.Dispose();
            }

            // From the plain title the panel returns to the title screen; for any other screen
            // type it closes the option screen.
            if (GetScreenType() == ESCREENTYPE.TITLE)
            {
                LanguageSelectManager.Ins.ReturnTitleScreen();
            }
            else
            {
                LanguageSelectManager.Ins.CloseScreenOption();
            }
        }

        /// <summary>
        /// データベースに使用する為の文字列のキーを作る
        /// </summary>
        /// <param name="eLANG"></param>
        /// <returns>キー | string</returns>
        public string StringKey(ELANG eLANG)
        {
            // Builds the key from the enum name, e.g. ELANG.NONE gives SYSTEM_ELANG_NONE.
            return "SYSTEM_ELANG_" + eLANG.ToString();
        }

        /// <summary>
        /// ButtonのGetComponentをする
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>nullの場合もあります | Button</returns>
        private Button GetButton(GameObject obj)
        {
            // Returns null when obj is null or carries no Button, so callers that chain calls on
            // the result need that Button present.
            return obj?.GetComponent<Button>();
        }

        private CustomButton GetCustomButton(GameObject obj)
        {
            return obj?.GetComponent<CustomButton>();
        }
    }
}
