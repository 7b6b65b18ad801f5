using UnityEngine ;
using UnityEngine.Serialization;

[System.Serializable]
public class OptionData
{
    /// <summary>
    /// Restores defaults. TapVibration starts false on construction but becomes true here, and
    /// eLANGUAGE is only set to JP here.
    /// </summary>
    public void Init()
    {
        //音
        SoundVolume = 0.5f;
        BgmVolume = 0.5f;
        SeVolume = 0.5f;

        //グラフィック
        Graphic_Cinematic = true;
        Graphic_BG_Scroll = true;

        //操作
        eLANGUAGE = ELANGUAGE.JP;
        TapVibration = true;

        //戦闘
        BattleVibration = true;
        BattleFukidasiFlg = true;
    }
    
    //音
    /// <summary>
    /// 全体音量
    /// 使われているところ見つからず
    /// </summary>
    public float SoundVolume = 0.5f;

    /// <summary>
    /// BGM音量
    /// </summary>
    public float BgmVolume = 0.5f;

    public float SeVolume = 0.5f;

    //グラフィック
    /// <summary>
    /// 戦闘演出 戦闘スキップ用
    /// </summary>
    public bool Graphic_Cinematic = true;

    /// <summary>
    /// 背景スクロール
    /// </summary>
    public bool Graphic_BG_Scroll = true;

    //操作
    //言語
    public ELANGUAGE eLANGUAGE;

    /// <summary>
    /// タップ時に振動
    /// </summary>
    public bool TapVibration;

    //戦闘
    public bool BattleVibration = true;

    public bool BattleFukidasiFlg = true;

    //グラフィック
    public bool graphic_classic;
    
    //未使用

    public bool graphic_cinematic = true;

    /// <summary>
    /// Range only limits the inspector slider; code can still assign values outside 0..1.
    /// </summary>
    [Range(0 , 1)]
    public float audioVolume = 0.5f;

    public bool vibration = true;

    public IllustType illust = IllustType.New;

    public bool autoCharaSelect = true;
    
    /// <summary>
    /// fps and vsync are only stored here; this class applies neither.
    /// </summary>
    public int fps = 60 ;

    public bool vsync = true ;

    public bool BattleCamera = true;



    public enum IllustType
    {
        /// <summary>
        /// 本家
        /// </summary>
        Original,

        /// <summary>
        /// 新キャラデフォルト
        /// </summary>
        New
    }
}
