/*
 * Loads TextMeshPro font assets by language through Addressables. LoadFont replaces the single
 * main font that the rest of the game reads through currentMainFont. GetFont hands out a
 * separately loaded asset, and the caller must give it back with Release(font).
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;
using TMPro;
using UnityEngine;
using UniRx;
using Object = UnityEngine.Object;

namespace CALBETEC
{
    public class FontManager : SingletonMonoBehaviour<FontManager>
    {
        public static readonly string HI = "NotoSans-Bold";
        public static readonly string JP = "NotoSansJP-Black";
        public static readonly string KR = "NotoSansKR-Black";
        public static readonly string CN = "NotoSansSC-Black";
        public static readonly string TW = "NotoSansTC-Black";
        public static readonly string TH = "NotoSansThai-Black";
        
        private TMP_FontAsset _currentMainFont;
        public TMP_FontAsset currentMainFont => _currentMainFont;
        
        public async UniTask LoadFont(COMDATA.ELANG lang)
        {
            // The new load is started before the old main font is released. When both resolve to
            // the same asset, its Addressables reference count does not drop to zero in between.
            var assetTask = Addressables.LoadAssetAsync<TMP_FontAsset>(GetFontNameByLang(lang))
                .ToUniTask();
            Release();
            // currentMainFont still holds the released font until this await finishes.
            _currentMainFont = await assetTask;
        }

        public UniTask<TMP_FontAsset> GetFont(COMDATA.ELANG lang)
        {
            return Addressables.LoadAssetAsync<TMP_FontAsset>(GetFontNameByLang(lang))
                .ToUniTask();
        }

        public void Release(TMP_FontAsset font)
        {
            Addressables.Release(font);
        }

        private void Release()
        {
            Addressables.Release(_currentMainFont);
        }

        /// <summary>
        /// Simplified and Traditional Chinese, Korean and Thai get their own fonts, and every other
        /// language falls to the Japanese font. HI is never returned here.
        /// </summary>
        private string GetFontNameByLang(COMDATA.ELANG lang)
        {
            return lang switch
            {
                COMDATA.ELANG.CHINESE_SIMPLIFIED => CN,
                COMDATA.ELANG.CHINESE_TRADITIONAL => TW,
                COMDATA.ELANG.KOREAN => KR,
                COMDATA.ELANG.THAI => TH,
                _ => JP,
            };
        }
    }
}
