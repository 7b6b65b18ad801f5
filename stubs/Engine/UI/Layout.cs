// Stand-in for UnityEngine.UI's layout, mask, scaler and raycaster components (not Unity's code): plain holders of their settings; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour { }



    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
    }






    public class GraphicRaycaster : UIBehaviour { }
}
