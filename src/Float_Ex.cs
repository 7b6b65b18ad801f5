using System;

/// <summary>Helpers for float values.</summary>
public static class Float_Ex
{
    /// <summary>Rounds value to digits decimals with the given midpoint rule.</summary>
    public static float Round(float value, int digits, MidpointRounding mode)
    {
        return MathF.Round(value, digits, mode);
    }
}
