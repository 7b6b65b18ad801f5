/*
 * Left 0, Right 1, Up 2, Down 3, the same ordering TransitionFXSide uses.
 */
namespace Com.LuisPedroFonseca.ProCamera2D.TopDownShooter
{
    public enum DoorDirection
    {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3,
    }
}
