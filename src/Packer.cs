/*
 * Packs two to four values into one integer stored in a float. Each value is clamped to 0..1 and
 * floored to 6 bits when four are given, 8 bits for three, or 12 bits for two.
 */
using UnityEngine;

public static class Packer
{
    public static float ToFloat(float x, float y, float z, float w)
    {
        x = x < 0 ? 0 : (1 < x ? 1 : x);
        y = y < 0 ? 0 : (1 < y ? 1 : y);
        z = z < 0 ? 0 : (1 < z ? 1 : z);
        w = w < 0 ? 0 : (1 < w ? 1 : w);
        // With x=1 x gives 63, and with w=0.5 w gives floor(31.5)=31, shifted left 18 to make
        // 8126464. The total stays at most 2^24-1, so the float holds it exactly.
        return (Mathf.FloorToInt(w*0x3F)<<18) + (Mathf.FloorToInt(z*0x3F)<<12) + (Mathf.FloorToInt(y*0x3F)<<6) + Mathf.FloorToInt(x*0x3F);
    }

    public static float ToFloat(Vector4 factor)
    {
        return ToFloat(
            Mathf.Clamp01(factor.x),
            Mathf.Clamp01(factor.y),
            Mathf.Clamp01(factor.z),
            Mathf.Clamp01(factor.w)
        );
    }
    
    public static float ToFloat(float x, float y, float z)
    {
        x = x < 0 ? 0 : (1 < x ? 1 : x);
        y = y < 0 ? 0 : (1 < y ? 1 : y);
        z = z < 0 ? 0 : (1 < z ? 1 : z);
        return (Mathf.FloorToInt(z*0xFF)<<16) + (Mathf.FloorToInt(y*0xFF)<<8) + Mathf.FloorToInt(x*0xFF);
    }
    
    public static float ToFloat(float x, float y)
    {
        x = x < 0 ? 0 : (1 < x ? 1 : x);
        y = y < 0 ? 0 : (1 < y ? 1 : y);
        return (Mathf.FloorToInt(y*0xFFF)<<12) + Mathf.FloorToInt(x*0xFFF);
    }
}
