// Stand-in for UnityEngine's Canvas, CanvasGroup and CanvasRenderer (not Unity's code): plain holders of what the game sets; nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Unity's WorldSpace mode (2) is absent here.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class CanvasRenderer : Component
    {
        public bool hasRectClipping { get; private set; }
        public Rect clipRect { get; private set; }
        public void EnableRectClipping(Rect rect) { hasRectClipping = true; clipRect = rect; }
        public void DisableRectClipping() { hasRectClipping = false; }
    }
}
