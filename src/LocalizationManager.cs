using Cysharp.Threading.Tasks;
using UnityEngine.Localization.Settings;
using COMDATA;
using CALBETEC;

/// <summary>
/// Holds the game's current language. The choice is kept in the system save data (LangSetting,
/// as the locale code) and applied to Unity Localization's selected locale and to the main font.
/// </summary>
public class LocalizationManager : SingletonMonoBehaviour<LocalizationManager>
{
    public ELANG CurrentLang { get; private set; } = ELANG.NONE;

    /// <summary>
    /// Takes the language from the loaded system data (Japanese when none has been chosen yet) and
    /// applies it. Needs SystemSaveDataManager.LoadSystemData to have run.
    /// </summary>
    public async UniTask InitCurrentLang()
    {
        ELANG lang = ToLang(SingletonMonoBehaviour<SystemSaveDataManager>.Ins.systemData.LangSetting);
        if (lang == ELANG.NONE)
        {
            lang = ELANG.JAPANESE;
        }
        CurrentLang = lang;
        await ApplyLang(lang);
    }

    /// <summary>
    /// Writes the current language into the system save data; it reaches the disk with the next
    /// SystemSaveDataManager.SaveSystemData.
    /// </summary>
    public void CreateLocalizationData()
    {
        SingletonMonoBehaviour<SystemSaveDataManager>.Ins.systemData.LangSetting = ToCode(CurrentLang);
    }

    /// <summary>Sets and records the language and switches the texts and the font to it.</summary>
    public async UniTask ChangeCurrentLang(ELANG lang)
    {
        SetOnlyCurrentLang(lang);
        await ApplyLang(lang);
    }

    /// <summary>
    /// Sets and records the language without switching the texts or the font; they follow at the
    /// next start (InitCurrentLang).
    /// </summary>
    public void SetOnlyCurrentLang(ELANG lang)
    {
        CurrentLang = lang;
        CreateLocalizationData();
    }

    private async UniTask ApplyLang(ELANG lang)
    {
        string code = ToCode(lang);
        var locale = LocalizationSettings.AvailableLocales.Locales.Find(l => l.Identifier.Code == code);
        if (locale != null)
        {
            LocalizationSettings.SelectedLocale = locale;
        }
        await SingletonMonoBehaviour<FontManager>.Ins.LoadFont(lang);
    }

    private static string ToCode(ELANG lang)
    {
        switch (lang)
        {
            case ELANG.JAPANESE: return "ja";
            case ELANG.ENGLISH: return "en";
            case ELANG.CHINESE_SIMPLIFIED: return "zh-Hans";
            case ELANG.CHINESE_TRADITIONAL: return "zh-Hant";
            case ELANG.FRENCH: return "fr";
            case ELANG.KOREAN: return "ko";
            case ELANG.THAI: return "th";
            default: return "";
        }
    }

    private static ELANG ToLang(string code)
    {
        switch (code)
        {
            case "ja": return ELANG.JAPANESE;
            case "en": return ELANG.ENGLISH;
            case "zh-Hans": return ELANG.CHINESE_SIMPLIFIED;
            case "zh-Hant": return ELANG.CHINESE_TRADITIONAL;
            case "fr": return ELANG.FRENCH;
            case "ko": return ELANG.KOREAN;
            case "th": return ELANG.THAI;
            default: return ELANG.NONE;
        }
    }
}
