/*
 * Enumerations naming a 2D trail's emit trigger, lifetime colour, scale mode and easing curve and
 * direction; each starts at 0, its default.
 */
namespace Trail2D
{
    public enum EmitMethod
    {
        Time,
        Distance
    }

    public enum LifeColorType
    {
        Solid,
        Gradient
    }

    public enum ScaleType
    {
        Static,
        Curve
    }

    public enum EaseType
    {
        Step,
        Linear,
        Sine,
        Quadratic,
        Cubic,
        Quartic,
        Quintic,
        Elastic,
        Bounce,
        Back
    }

    public enum EaseDirection
    {
        In,
        Out
    }
}
