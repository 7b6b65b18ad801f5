// Stand-in for ProCamera2D's components (not the asset's code): plain holders of the camera targets and settings the game sets; the camera is not moved.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
        public float OffsetX;
        public float OffsetY;

        /// <summary>
        /// Duration is ignored and the target gets its full influence at once, whereas ProCamera2D
        /// ramps a new target's influence up over the duration.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
        {
            var t = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            CameraTargets.Add(t);
            return t;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
            => CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);

        public void RemoveAllCameraTargets(float duration = 0f) => CameraTargets.Clear();

        public void Reset(bool centerOnTargets = true, bool resetSize = true, bool resetExtensions = true) { }
    }

    public class ProCamera2DZoomToFitTargets : MonoBehaviour
    {
        public float ZoomOutBorder = .6f;
        public float ZoomInBorder = .4f;
        public float ZoomInSmoothness = 2f;
        public float ZoomOutSmoothness = 1f;
        public float MaxZoomInAmount = 2f;
        public float MaxZoomOutAmount = 4f;
        public bool DisableWhenOneTarget = true;
    }

    public class ProCamera2DCinematics : MonoBehaviour
    {
        public bool IsPlaying { get; private set; }
        public int CurrentTarget { get; private set; }
        public void Play() { IsPlaying = true; CurrentTarget = 0; }
        public void Stop() { IsPlaying = false; }
        public void GoToNextTarget() { if (IsPlaying) CurrentTarget++; }
    }

    public class ProCamera2DTransitionsFX : MonoBehaviour
    {
        static ProCamera2DTransitionsFX _instance;
        public static ProCamera2DTransitionsFX Instance
        {
            get { if (_instance == null) _instance = FindObjectOfType<ProCamera2DTransitionsFX>(); return _instance; }
        }
        public bool IsEntered { get; private set; } = true;
        /// <summary>
        /// Only flips IsEntered; no screen transition is drawn, unlike ProCamera2D's TransitionsFX,
        /// which animates one.
        /// </summary>
        public void TransitionEnter() { IsEntered = true; }
        public void TransitionExit() { IsEntered = false; }
        void Awake() { _instance = this; }
    }

    public class MinMaxSliderAttribute : PropertyAttribute
    {
        public readonly float Min;
        public readonly float Max;
        public MinMaxSliderAttribute(float min, float max) { Min = min; Max = max; }
    }
}
