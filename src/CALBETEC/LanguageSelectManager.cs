/*
 * Drives the language-select screen. Initialize plays the confirm sound and fills the UI with the
 * current game language and the selectable languages held by SystemSaveDataManager. Each close
 * method plays the same sound before handing control back to the title screen or the option
 * screen.
 */
using UnityEngine;
using CALBETEC.Option;

namespace CALBETEC
{
    public class LanguageSelectManager : SingletonMonoBehaviour<LanguageSelectManager>
    {
        [SerializeField] LanguageUIController _languageUIController;
        public void Initialize()
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, false);
            var initLang = SingletonMonoBehaviour<GameManager>.Ins.LANG;
            
            _languageUIController.Setup(new LanguageUIController.Context
            {
                initLang = initLang,
                lANGs = SingletonMonoBehaviour<SystemSaveDataManager>.Ins.eLANGs
            });
        }

        public void CloseScreenTitle()
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, false);
            // Title selection is resumed before GameManager closes the language screen, and no
            // callback is passed.
            SingletonMonoBehaviour<TitleManager>.Ins.CoSelectTitle();
            SingletonMonoBehaviour<GameManager>.Ins.CloseLanguageSelect(null);
        }

        public void CloseScreenOption()
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, false);
            // Option shortcuts are rebuilt right away, but the option screen regains input only in
            // the callback that GameManager runs when the language screen has closed.
            SingletonMonoBehaviour<OptionSceneController>.Ins.SetShortCut();
            SingletonMonoBehaviour<GameManager>.Ins.CloseLanguageSelect(() =>
            {
                SingletonMonoBehaviour<OptionSceneController>.Ins.ScreenControlReturnScreen();
            });
        }

        public void ReturnTitleScreen()
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, false);
            SingletonMonoBehaviour<GameManager>.Ins.ReturnTitle();
        }
    }
}
