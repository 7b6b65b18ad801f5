// Stand-in for the TextMeshProGeometryAnimator asset component (not the asset's code): a component the game turns on and off; no text geometry is animated.
using UnityEngine;

public class TextMeshProGeometryAnimator : MonoBehaviour { }
