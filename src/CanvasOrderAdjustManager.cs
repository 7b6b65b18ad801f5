using UnityEngine;

/// <summary>
/// Adds _adjustOrder to the sorting order of every Canvas below this object once at Start, so nested
/// canvases draw above the layers around them.
/// </summary>
public class CanvasOrderAdjustManager : MonoBehaviour
{
    [SerializeField] public int _adjustOrder;

    private void Start()
    {
        Transform[] childrenTest = GetChildrenRecursive(this.gameObject.transform, false);

        for (int i = 0; i < childrenTest.Length; i++)
        {
            if (childrenTest[i].GetComponent<Canvas>())
            {
                // This runs once per Start, so _adjustOrder is not added again while the object lives.
                childrenTest[i].GetComponent<Canvas>().sortingOrder += _adjustOrder;
            }
        }
    }


    //子の取得
    private static Transform[] GetChildrenRecursive(Transform parent, bool includeParent = true)
    {
        // Includes inactive children. GetComponentsInChildren returns the parent first, so
        // skipping index 0 drops only the parent.
        var children = parent.GetComponentsInChildren<Transform>(true);
        if (includeParent) return children;

        var removed = new Transform[children.Length - 1];
        System.Array.Copy(children, 1, removed, 0, removed.Length);
        return removed;
    }

}
