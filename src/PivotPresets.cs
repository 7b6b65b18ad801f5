/*
 * Nine pivot positions numbered row times three plus column, so MiddleRight is 5.
 */
using UnityEngine;

public enum PivotPresets
{
    TopLeft,
    TopCenter,
    TopRight,

    MiddleLeft,
    MiddleCenter,
    MiddleRight,

    BottomLeft,
    BottomCenter,
    BottomRight,

}
