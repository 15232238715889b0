// Stand-in for the Unity engine's transforms: the hierarchy, local and world placement, and the UI's
// RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores only local placement and a parent link; world position and rotation are worked out on
    /// each read by walking up the parents.
    /// </summary>
    public class Transform : Component
    {
        private Transform mParent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => mParent;
            set => SetParent(value, true);
        }

        /// <summary>
        /// Unity's SetParent with worldPositionStays also keeps the world scale as far as it can,
        /// but this stub restores only position and rotation.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            mParent?.children.Remove(this);
            mParent = newParent;
            mParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            gameObject.RefreshTree();
        }

        public Vector3 position
        {
            get => mParent is null ? localPosition : mParent.TransformPoint(localPosition);
            set => localPosition = mParent is null ? value : mParent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => mParent is null ? localRotation : mParent.rotation * localRotation;
            set => localRotation = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }

        /// <summary>Degrees, read back in 0..360.</summary>
        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return mParent is null ? p : mParent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (mParent is not null)
                point = mParent.InverseTransformPoint(point);
            var p = Quaternion.Inverse(localRotation) * (point - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }

    /// <summary>anchoredPosition is kept as the local x and y; the size set is kept in sizeDelta.</summary>
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
                sizeDelta.x = size;
            else
                sizeDelta.y = size;
        }
    }
}
