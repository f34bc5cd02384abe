// Stand-in for UnityEngine (not the real engine): Transform and RectTransform (no skew; scale per axis).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Quaternion _localRotation = Quaternion.identity;
        [SerializeField] private Vector3 _localScale = Vector3.one;
        [NonSerialized] private Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        /// <summary>
        /// Enumerates a copy of the child list, so reparenting inside a foreach does not change the
        /// loop, unlike Unity, whose enumerator reads children by index as it goes.
        /// </summary>
        public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Keeps the world position, rotation and scale if worldPositionStays, else the local ones.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }

            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            Engine.ChangeActivation(gameObject, () =>
            {
                _parent?._children.Remove(this);
                _parent = p;
                p?._children.Add(this);
            });

            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        internal void Detach()
        {
            _parent?._children.Remove(this);
            _parent = null;
        }

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(p, lossyScale);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        /// <summary>Hands place, parent and children to a replacing transform (a RectTransform added later).</summary>
        internal Transform ReplaceWith(Transform other)
        {
            other._localPosition = _localPosition;
            other._localRotation = _localRotation;
            other._localScale = _localScale;
            other._parent = _parent;
            other._children = _children;
            _children = new List<Transform>();

            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(this)] = other;
            }

            foreach (Transform child in other._children)
            {
                child._parent = other;
            }

            _parent = null;
            gameObject._components.Remove(this);
            gameObject._components.Remove(other);
            gameObject._components.Insert(0, other);
            _destroyed = true;
            return other;
        }
    }

    /// <summary>anchoredPosition is the local position's x and y (anchors at the parent's pivot); rect follows sizeDelta around the centre.</summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 _sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
        public Rect rect => new Rect(-_sizeDelta.x / 2, -_sizeDelta.y / 2, _sizeDelta.x, _sizeDelta.y);
    }
}
