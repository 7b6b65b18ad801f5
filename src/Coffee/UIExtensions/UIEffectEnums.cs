/*
 * Option lists for UI effects, covering blur strength, color blending, effect area, effect mode
 * and shadow style. Every value is explicit, and each list's zero member is its default.
 */
namespace Coffee.UIExtensions
{
    public enum BlurMode
    {
        None = 0,
        FastBlur = 1,
        MediumBlur = 2,
        DetailBlur = 3,
    }

    public enum ColorMode
    {
        Multiply = 0,
        Fill = 1,
        Add = 2,
        Subtract = 3,
    }

    public enum EffectArea
    {
        RectTransform = 0,
        Fit = 1,
        Character = 2,
    }

    public enum EffectMode
    {
        None = 0,
        Grayscale = 1,
        Sepia = 2,
        Nega = 3,
        Pixel = 4,
    }

    public enum ShadowStyle
    {
        None = 0,
        Shadow = 1,
        Outline = 2,
        Outline8 = 3,
        Shadow3 = 4,
    }
}
