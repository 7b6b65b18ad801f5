/*
 * Hook contracts for camera movement and zoom: pre- and post-move callbacks, delta and size-delta
 * changers, and position and size overriders. Each takes a deltaTime, and the changers and
 * overriders return a replacement for the value passed in. Every interface also carries a settable
 * integer order property.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public interface IPositionDeltaChanger
    {
        Vector3 AdjustDelta(float deltaTime, Vector3 originalDelta);

        int PDCOrder { get; set; }
    }

    public interface IPositionOverrider
    {
        Vector3 OverridePosition(float deltaTime, Vector3 originalPosition);

        int POOrder { get; set; }
    }

    public interface IPostMover
    {
        void PostMove(float deltaTime);

        int PMOrder { get; set; }
    }

    public interface IPreMover
    {
        void PreMove(float deltaTime);

        int PrMOrder { get; set; }
    }

    public interface ISizeDeltaChanger
    {
        float AdjustSize(float deltaTime, float originalDelta);

        int SDCOrder { get; set; }
    }

    public interface ISizeOverrider
    {
        float OverrideSize(float deltaTime, float originalSize);

        int SOOrder { get; set; }
    }
}
