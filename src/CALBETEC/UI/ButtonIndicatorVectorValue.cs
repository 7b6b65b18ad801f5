/*
 * Passes the action's Vector2 value to the callback unchanged.
 */
using UnityEngine;

namespace CALBETEC.UI
{
    public class ButtonIndicatorVectorValue : ButtonIndicatorValueType<Vector2>
    {
    }
}
