/*
 * Lists the choices for cinema talk popups: preview type, speaker side and facial expression.
 */
namespace CINEMA
{
    //カメラシーンの説明や敵キャラの説明(ポップアップしてくるやつ)で使うタイプ
    public enum CINEMA_TALKPREVTYPE
    {
        /// <summary>
        /// The values are implicit, so NONE is 0 and the default.
        /// </summary>
        NONE,
        HARF,
        STAY
    }
    /// <summary>
    /// シネマの誰が話てるのかを決めるポジション
    /// </summary>
    public enum CINEMA_TALKPOS
    {
        NONE,
        RIGHT,
        LEFT
    }

    /// <summary>
    /// シネマで使う表情
    /// </summary>
    public enum CINEMA_FACETYPE
    {
        NONE,
        JOY,
        ANGER,
        SURPRISE,
        SUSPICIOUS
    }
}
