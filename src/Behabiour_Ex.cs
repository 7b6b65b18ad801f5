using UnityEngine;

/// <summary>Extension helpers for Behaviour components.</summary>
public static class Behabiour_Ex
{
    /// <summary>Turns the component on or off (Behaviour.enabled).</summary>
    public static void SetEnable(this Behaviour behaviour, bool enable)
    {
        behaviour.enabled = enable;
    }
}
