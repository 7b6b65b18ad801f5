/*
 * Camera setting enums with explicit values, covering pixel auto-scaling, content fitting, easing,
 * follow axes, movement plane, trigger rails, trigger shape and update timing. Because the numbers
 * are explicit, each value stays fixed even if members are reordered.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum AutoScaleMode
    {
        None = 0,
        Floor = 1,
        Ceil = 2,
        Round = 3,
    }

    public enum ContentFitterMode
    {
        AspectRatio = 0,
        FixedWidth = 1,
        FixedHeight = 2,
    }

    public enum EaseType
    {
        EaseInOut = 0,
        EaseOut = 1,
        EaseIn = 2,
        Linear = 3,
    }

    public enum FollowMode
    {
        BothAxis = 0,
        HorizontalAxis = 1,
        VerticalAxis = 2,
    }

    public enum MovementAxis
    {
        XY = 0,
        XZ = 1,
        YZ = 2,
    }

    public enum TriggerRailsMode
    {
        Disable = 0,
        Enable = 1,
    }

    public enum TriggerShape
    {
        CIRCLE = 0,
        RECTANGLE = 1,
    }

    public enum UpdateType
    {
        LateUpdate = 0,
        FixedUpdate = 1,
        ManualUpdate = 2,
    }
}
