// Stand-in for EnhancedScroller (not the asset's code): ReloadData asks the delegate for the cells and puts each under the ScrollRect's content; cell views are recycled by identifier. Nothing is laid out or culled.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI
{
    /// <summary>A growable array with an indexer, as EnhancedScroller keeps its lists.</summary>
    public class SmallList<T>
    {
        public T[] data;
        public int Count;

        public T this[int i] { get => data[i]; set => data[i] = value; }

        public void Add(T item)
        {
            if (data == null) data = new T[64];
            else if (Count == data.Length) Array.Resize(ref data, data.Length << 1);
            data[Count++] = item;
        }

        public void Clear() { if (data != null) Array.Clear(data, 0, data.Length); Count = 0; }
        public T First() => Count > 0 ? data[0] : default;



    }
}

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        [NonSerialized] public int cellIndex;
        [NonSerialized] public int dataIndex;
        [NonSerialized] public bool active;
    }

    public class EnhancedScroller : MonoBehaviour
    {
        readonly List<EnhancedScrollerCellView> m_Active = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> m_Recycled = new List<EnhancedScrollerCellView>();
        RectTransform m_Container;

        public IEnhancedScrollerDelegate Delegate { get; set; }
        public RectTransform Container => GetContainer();

        RectTransform GetContainer()
        {
            if (m_Container != null) return m_Container;
            var sr = GetComponent<ScrollRect>();
            if (sr != null && sr.content != null) return m_Container = sr.content;
            var go = new GameObject();
            go.name = "Container";
            m_Container = go.AddComponent<RectTransform>();
            m_Container.SetParent(sr != null && sr.viewport != null ? sr.viewport : transform, false);
            if (sr != null) sr.content = m_Container;
            return m_Container;
        }

        /// <summary>A recycled cell view with the prefab's identifier, or a new copy of the prefab, under the container.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView cell = null;
            for (int i = 0; i < m_Recycled.Count; i++)
            {
                if (m_Recycled[i] != null && m_Recycled[i].cellIdentifier == cellPrefab.cellIdentifier)
                {
                    cell = m_Recycled[i];
                    m_Recycled.RemoveAt(i);
                    break;
                }
            }
            if (cell == null)
            {
                var go = Instantiate(cellPrefab.gameObject, GetContainer());
                cell = go.GetComponent<EnhancedScrollerCellView>();
            }
            cell.transform.SetParent(GetContainer(), false);
            cell.gameObject.SetActive(true);
            return cell;
        }

        /// <summary>Recycles the shown cells and asks the delegate for every cell again (for none while the scroller is hidden: no cell is in view).</summary>
        public void ReloadData(float scrollPositionFactor = 0f)
        {
            foreach (var c in m_Active)
            {
                if (c == null) continue;
                c.active = false;
                c.gameObject.SetActive(false);
                m_Recycled.Add(c);
            }
            m_Active.Clear();
            // The scrollPositionFactor argument is ignored in this stub, unlike EnhancedScroller,
            // which uses it to set the scroll position after reloading.
            if (Delegate == null || !gameObject.activeInHierarchy) return;
            int n = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < n; i++)
            {
                // The size returned here is discarded in this stub, so each cell keeps its
                // prefab's size, unlike EnhancedScroller, which uses these sizes to size and place
                // the cells.
                Delegate.GetCellViewSize(this, i);
                var cell = Delegate.GetCellView(this, i, i);
                if (cell == null) continue;
                cell.cellIndex = i;
                cell.dataIndex = i;
                cell.active = true;
                cell.transform.SetParent(GetContainer(), false);
                cell.transform.SetSiblingIndex(m_Active.Count);
                m_Active.Add(cell);
            }
        }


        public EnhancedScrollerCellView GetCellViewAtDataIndex(int dataIndex)
        {
            foreach (var c in m_Active) if (c != null && c.dataIndex == dataIndex) return c;
            return null;
        }

    }
}
