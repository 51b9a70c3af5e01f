// Stand-in for the Unity engine: UnityEngine.Transform, position, rotation and scale of an object
// in a parent/children hierarchy (world values are derived from the parents: translation,
// rotation and component-wise scale).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform parentValue;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentValue == null ? this : parentValue.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 lossyScale
        {
            // Scale is multiplied axis by axis here, and rotations are ignored. Unity takes
            // lossyScale from the world matrix, so the two give different results when a child is
            // turned relative to a parent whose scale is not the same on every axis.
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var scale = lossyScale;
            var local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float value, float by)
        {
            return by == 0 ? 0 : value / by;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue)
            {
                return;
            }
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            var scene = root.gameObject.sceneData;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                gameObject.sceneData = scene;
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.Refresh(gameObject);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetSiblingIndex(int index)
        {
            // An object with no parent is left where it is in this stub. Unity also reorders root
            // objects with SetSiblingIndex.
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
            }
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            parentValue = other.parentValue;
            children = other.children;
            if (parentValue != null)
            {
                parentValue.children[parentValue.children.IndexOf(other)] = this;
            }
            foreach (var child in children)
            {
                child.parentValue = this;
            }
        }
    }
}
