// Stand-in for UnityEngine's Transform and RectTransform (not Unity's code): hierarchy, sibling order, local/world position, rotation, scale, UI rects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        internal void CopyLocal(Transform o) { localPos = o.localPos; localRot = o.localRot; localScl = o.localScl; if (this is RectTransform r && o is RectTransform s) r.CopyRect(s); }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentField == null ? localPos : parentField.TransformPoint(localPos);
            set => localPos = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRot : parentField.rotation * localRot;
            set => localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var r = localPos + localRot * Vector3.Scale(localScl, p);
            return parentField == null ? r : parentField.TransformPoint(r);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentField != null) p = parentField.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space space)
        {
            var q = Quaternion.Euler(euler);
            if (space == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        // ---- hierarchy ----
        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentField) return;
            // If the new parent is this transform or one of its descendants, SetParent returns
            // silently here. Unity logs an error in that case.
            for (var t = parent; t != null; t = t.parentField) if (t == this) return;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive) go.Activate();
            else if (wasActive && !nowActive) go.Deactivate();
        }
        internal void SetParentRaw(Transform p)
        {
            if (p == null && parentField != null) { var r = root.gameObject; go.dontDestroyOnLoad = r.dontDestroyOnLoad; go.sceneName = r.sceneName; }
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (p != null) go.dontDestroyOnLoad = false;
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                if (part == "..") found = t.parentField;
                else foreach (var c in t.children) if (!c.destroyed && c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentField == null) return;
            var l = parentField.children;
            l.Remove(this);
            index = Math.Max(0, Math.Min(index, l.Count));
            l.Insert(index, this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    }

    public sealed class RectTransform : Transform
    {

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);

        internal void CopyRect(RectTransform s) { m_AnchorMin = s.m_AnchorMin; m_AnchorMax = s.m_AnchorMax; m_SizeDelta = s.m_SizeDelta; m_Pivot = s.m_Pivot; }

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        Vector2 ParentSize => parentField is RectTransform p ? p.rect.size : Vector2.zero;
        Rect ParentRect => parentField is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

        /// <summary>Position of the pivot relative to the anchor reference point, as Unity computes it.</summary>
        public Vector2 anchoredPosition
        {
            get { var a = AnchorRef(); return new Vector2(localPosition.x - a.x, localPosition.y - a.y); }
            set { var a = AnchorRef(); localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
        }
        Vector2 AnchorRef()
        {
            var pr = ParentRect;
            var amin = new Vector2(pr.x + pr.width * m_AnchorMin.x, pr.y + pr.height * m_AnchorMin.y);
            var amax = new Vector2(pr.x + pr.width * m_AnchorMax.x, pr.y + pr.height * m_AnchorMax.y);
            return new Vector2(amin.x + (amax.x - amin.x) * m_Pivot.x, amin.y + (amax.y - amin.y) * m_Pivot.y);
        }
        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                var size = new Vector2(m_SizeDelta.x + ps.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y + ps.y * (m_AnchorMax.y - m_AnchorMin.y));
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }
}
