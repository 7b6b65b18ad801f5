// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, Image, RawImage and Text (not Unity's code): plain holders of color, sprite, fill and text.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public virtual bool raycastTarget { get; set; } = true;
        public Vector4 raycastPadding { get; set; }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {

        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }


    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
