/*
 * Selects a transition shader by explicit value, plus direction and side options;
 * TransitionFXDirection numbers implicitly, with Horizontal at 0 and Vertical at 1.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum TransitionsFXShaders
    {
        Fade = 0,
        Circle = 1,
        Shutters = 2,
        Wipe = 3,
        Blinds = 4,
        Texture = 5
    }
    public enum TransitionFXDirection
    {
        Horizontal,
        Vertical
    }

    public enum TransitionFXSide
    {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3
    }
}
