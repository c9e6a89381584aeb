// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine): hierarchy and 2D-friendly transforms.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentRaw;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentRaw; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            SetParentRaw(p, worldPositionStays);
            Engine.Refresh(gameObject);
        }
        internal void SetParentRaw(Transform p, bool worldStays)
        {
            if (p == parentRaw) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            parentRaw?.children.Remove(this);
            parentRaw = p;
            p?.children.Add(this);
            if (worldStays)
            {
                rotation = rot; position = pos;
                var ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentRaw == null ? q : parentRaw.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var p = parentRaw == null ? w : parentRaw.InverseTransformPoint(w);
            var v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Vector3 position
        {
            get => parentRaw == null ? localPosition : parentRaw.TransformPoint(localPosition);
            set => localPosition = parentRaw == null ? value : parentRaw.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentRaw == null ? localRotation : parentRaw.rotation * localRotation;
            set => localRotation = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Multiplies the scales component by component and ignores rotation, whereas Unity's
        /// lossyScale also takes parent rotation into account.
        /// </summary>
        public Vector3 lossyScale => parentRaw == null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public void Translate(Vector3 d) => position += rotation * d;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Built from sizeDelta and pivot only; Unity's rect also depends on the anchors and gives
        /// this result only when the anchors meet at one point.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.x, r.y));
            corners[1] = TransformPoint(new Vector3(r.x, r.y + r.height));
            corners[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height));
            corners[3] = TransformPoint(new Vector3(r.x + r.width, r.y));
        }
    }
}
