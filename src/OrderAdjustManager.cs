using System;
using UnityEngine;

/// <summary>
/// レイヤーを調整する
/// </summary>
public class OrderAdjustManager : MonoBehaviour
{
    [SerializeField]
    public int _adjustOrder;
    
    // Start is called before the first frame update
    private void Start()
    {
        // The root is left out, so only descendant SpriteRenderers are raised. Inactive children
        // count too.
        Transform[] child = GetChildrenRecursive(gameObject.transform, false);
        for (int i = 0; i < child.Length; i++)
        {
            if (child[i].GetComponent<SpriteRenderer>())
            {
                var spRender = child[i].GetComponent<SpriteRenderer>();
                // Each run adds _adjustOrder again, so starting this twice raises the order twice.
                spRender.sortingOrder += _adjustOrder;
            }
        }
    }
    
    private static Transform[] GetChildrenRecursive(Transform parent, bool includeParent = true)
    {
        // GetComponentsInChildren returns the parent itself at index 0, so skipping the first
        // element removes only the parent.
        Transform[] children = parent.GetComponentsInChildren<Transform>(true);

        if (includeParent)
        {
            return children;
        }

        // 親自身を除くため、長さを一つ減らし配列作成
        Transform[] removedParentList = new Transform[children.Length - 1];

        // 配列children[1]以降を
        // removedParentList[0]以降へコピー
        Array.Copy(
            children, 1, removedParentList, 0, // 0はremovedParentListの開始位置
            removedParentList.Length);

        return removedParentList;
    }
}
