/*
 * Plain data records for the camera: collision flags per corner, one layer of constant shake,
 * optional numeric boundaries, and the four corner raycast origins.
 */
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public struct CameraCollisionState
    {
        public bool VTopLeft;
        public bool HTopLeft;
        public bool VTopRight;
        public bool HTopRight;
        public bool VBottomLeft;
        public bool HBottomLeft;
        public bool VBottomRight;
        public bool HBottomRight;
    }

    [Serializable]
    public struct ConstantShakeLayer
    {
        /// <summary>
        /// Range keeps each amplitude between 0 and 100 in the inspector, and Frequency is a pair
        /// whose bounds passed to MinMaxSlider are 0.001 and 10.
        /// </summary>
        [MinMaxSlider(0.001f, 10f)]
        public Vector2 Frequency;

        [Range(0f, 100f)]
        public float AmplitudeHorizontal;

        [Range(0f, 100f)]
        public float AmplitudeVertical;

        [Range(0f, 100f)]
        public float AmplitudeDepth;
    }

    public struct NumericBoundariesSettings
    {
        /// <summary>
        /// Each side pairs a Use flag with its limit value, and UseNumericBoundaries is an overall
        /// flag for all four.
        /// </summary>
        public bool UseNumericBoundaries;
        public bool UseTopBoundary;
        public float TopBoundary;
        public bool UseBottomBoundary;
        public float BottomBoundary;
        public bool UseLeftBoundary;
        public float LeftBoundary;
        public bool UseRightBoundary;
        public float RightBoundary;
    }

    public struct RaycastOrigins
    {
        public Vector3 TopRight;
        public Vector3 TopLeft;
        public Vector3 BottomRight;
        public Vector3 BottomLeft;
    }
}
