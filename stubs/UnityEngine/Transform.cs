// Stand-in for Unity's UnityEngine.Transform and RectTransform: hierarchy, local/world placement, rect layout numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal virtual void MoveStateTo(Transform t)
        {
            t._parent = _parent;
            t.Children.AddRange(Children);
            foreach (var c in Children)
            {
                c._parent = t;
            }
            if (_parent != null)
            {
                _parent.Children[_parent.Children.IndexOf(this)] = t;
            }
            t._localPosition = _localPosition;
            t._localRotation = _localRotation;
            t._localScale = _localScale;
        }

        internal virtual void CopyPlacementFrom(Transform t)
        {
            _localPosition = t._localPosition;
            _localRotation = t._localRotation;
            _localScale = t._localScale;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            _parent?.Children.Remove(this);
            _parent = p;
            p?.Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineLoop.SyncTree(gameObject);
        }

        private static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => Children.Count;

        public Transform GetChild(int index) => Children[index];

        /// <summary>
        /// This iterates a copy of the child list taken at the start, so reparenting or destroying
        /// children inside a foreach still visits each of them; Unity walks the live list by index
        /// and can skip some.
        /// </summary>
        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = part == ".." ? t._parent : t?.Children.FirstOrDefault(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null)
            {
                return;
            }
            var list = _parent.Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Vector3 localPosition
        {
            get => GetLocalPosition();
            set => SetLocalPosition(value);
        }

        internal virtual Vector3 GetLocalPosition() => _localPosition;

        internal virtual void SetLocalPosition(Vector3 value) => _localPosition = value;

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        /// <summary>
        /// Scales are multiplied axis by axis with rotation ignored, while Unity derives lossyScale
        /// from the world matrix, so the results differ when a rotated child sits under a parent
        /// with a non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

    }

    public sealed partial class RectTransform : Transform
    {
        public enum Edge
        {
            Left,
            Right,
            Top,
            Bottom
        }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _anchoredPosition;
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        internal override void MoveStateTo(Transform t)
        {
            base.MoveStateTo(t);
            (t as RectTransform)?.CopyPlacementFrom(this);
        }

        internal override void CopyPlacementFrom(Transform t)
        {
            base.CopyPlacementFrom(t);
            if (t is RectTransform r)
            {
                _anchorMin = r._anchorMin;
                _anchorMax = r._anchorMax;
                _anchoredPosition = r._anchoredPosition;
                _sizeDelta = r._sizeDelta;
                _pivot = r._pivot;
            }
        }

        // The anchor reference point in the parent's space: between the anchors, interpolated by the pivot.
        private Vector2 AnchorReference
        {
            get
            {
                if (!(parent is RectTransform p))
                {
                    return Vector2.zero;
                }
                var r = p.rect;
                return r.min + Vector2.Scale(r.size, _anchorMin + Vector2.Scale(_anchorMax - _anchorMin, _pivot));
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            var p = AnchorReference + _anchoredPosition;
            return new Vector3(p.x, p.y, base.GetLocalPosition().z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            _anchoredPosition = new Vector2(value.x, value.y) - AnchorReference;
            base.SetLocalPosition(new Vector3(0f, 0f, value.z));
        }

        // Size of the parent rect (a root rect stands for the screen).
        private Vector2 ParentSize => parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);

        public Vector2 anchorMin
        {
            get => _anchorMin;
            set => _anchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => _anchorMax;
            set => _anchorMax = value;
        }

        public Vector2 anchoredPosition
        {
            get => _anchoredPosition;
            set => _anchoredPosition = value;
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        public Vector2 pivot
        {
            get => _pivot;
            set => _pivot = value;
        }

        public Rect rect
        {
            get
            {
                var size = Vector2.Scale(ParentSize, _anchorMax - _anchorMin) + _sizeDelta;
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
            set
            {
                var offset = value - offsetMin;
                _sizeDelta -= offset;
                _anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
            set
            {
                var offset = value - offsetMax;
                _sizeDelta += offset;
                _anchoredPosition += Vector2.Scale(offset, _pivot);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 min = _anchorMin, max = _anchorMax, s = _sizeDelta, p = _anchoredPosition;
            min[axis] = anchor;
            max[axis] = anchor;
            s[axis] = size;
            p[axis] = end ? -inset - size * (1f - _pivot[axis]) : inset + size * _pivot[axis];
            _anchorMin = min;
            _anchorMax = max;
            _sizeDelta = s;
            _anchoredPosition = p;
        }

        /// <summary>
        /// This is empty because rect and positions here are worked out from the fields on every
        /// read, so there is no cached layout to refresh as Unity does.
        /// </summary>
        public void ForceUpdateRectTransforms()
        {
        }
    }
}
