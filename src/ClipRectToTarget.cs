/*
 * Clips this object's CanvasRenderer to the rectangle of a target RectTransform, measured in
 * root-canvas space. The rectangle is set on enable and in the Target setter, recomputed in Update
 * whenever the target's world position changes, and clipping is turned off on disable.
 */
using UnityEngine;

public class ClipRectToTarget : MonoBehaviour
{
    [SerializeField]
    public RectTransform target;

    private CanvasRenderer canvasRenderer;

    private Vector2 lastPos;
    private Vector2 currentPos;


    public RectTransform Target
    {
        get { return target; }
        private set
        {
            target = value;

            if (this.enabled)
            {
                SetTargetClippingRect();
                currentPos = lastPos = target.position;
            }
        }
    }

    private void Awake()
    {
        canvasRenderer = GetComponent<CanvasRenderer>();
		if( target != null )
			currentPos = lastPos = target.position;
    }

    void Update()
    {
        if (target == null)
            return;
        currentPos = target.position;

        if (currentPos != lastPos)
        {
            SetTargetClippingRect();
        }
        lastPos = currentPos;
    }

    void OnEnable()
    {
        if (target != null)
        {
            SetTargetClippingRect();
        }
    }

    void OnDisable()
    {
        canvasRenderer.DisableRectClipping();
    }

    /// <summary>
    /// Shifts the target's local rect by the sum of target.localPosition and each ancestor's
    /// localPosition below the root canvas. For example, a target at (10,0) under a panel at (5,5)
    /// gives an offset of (15,5).
    /// </summary>
    private void SetTargetClippingRect()
    {
        Rect clippingRect = target.rect;

        Vector2 offset = target.localPosition;

        Transform parent = target.parent;

        while (parent.GetComponent<Canvas>() == null || !parent.GetComponent<Canvas>().isRootCanvas)
        {
            offset += (Vector2)parent.localPosition;
            parent = parent.parent;
        }
        
        clippingRect.x += offset.x;
        clippingRect.y += offset.y;

        canvasRenderer.EnableRectClipping(clippingRect);
    }
}
