using UnityEngine;
using UnityEngine.UI;

/// <summary>Small helpers for UI components and objects.</summary>
public static class UIExtensions
{
    /// <summary>Sets only the alpha of the graphic's colour.</summary>
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    /// <summary>Sets the width of the rect (sizeDelta.x), keeping its height.</summary>
    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
    }

    /// <summary>Sets the height of the rect (sizeDelta.y), keeping its width.</summary>
    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
    }

    /// <summary>The CanvasGroup on the object.</summary>
    public static CanvasGroup GetCanvasGroup(this GameObject gameObject)
    {
        return gameObject.GetComponent<CanvasGroup>();
    }

    /// <summary>The height of the rect (sizeDelta.y).</summary>
    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.sizeDelta.y;
    }

    /// <summary>The Button on the object.</summary>
    public static Button GetButton(this GameObject gameObject)
    {
        return gameObject.GetComponent<Button>();
    }

    /// <summary>Removes the click listeners added at runtime.</summary>
    public static void RemoveListener(this Button button)
    {
        button.onClick.RemoveAllListeners();
    }

    /// <summary>The first descendant object with that name, or null.</summary>
    public static GameObject FindChildObject(this GameObject gameObject, string name)
    {
        foreach (Transform child in gameObject.transform)
        {
            if (child.name == name) return child.gameObject;
            var found = child.gameObject.FindChildObject(name);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>Scrolls vertically so that the target's centre sits in the middle of the viewport.</summary>
    public static void ScrollToCentering(this ScrollRect scrollRect, GameObject target)
    {
        var content = scrollRect.content;
        var viewport = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
        float hidden = content.sizeDelta.y - viewport.sizeDelta.y;
        if (hidden <= 0) return;
        float fromTop = content.InverseTransformPoint(target.transform.position).y * -1f - viewport.sizeDelta.y / 2f;
        scrollRect.verticalNormalizedPosition = 1f - Mathf.Clamp01(fromTop / hidden);
    }
}
