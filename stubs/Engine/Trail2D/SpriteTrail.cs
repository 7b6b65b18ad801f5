// Stand-in for the Trail2D asset's SpriteTrail (not the asset's code): a component with its properties, kept as set; no trail is drawn.
using UnityEngine;

namespace Trail2D
{
    [System.Serializable]
    public class TrailProperties
    {
        public bool overrideRenderer;
        public Material material;
    }

    public class SpriteTrail : MonoBehaviour
    {
        public TrailProperties properties = new TrailProperties();
    }
}
