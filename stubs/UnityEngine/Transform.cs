// Stand-in for UnityEngine.Transform (Unity engine), written from the calls in src/.
// Keeps the hierarchy (parent, ordered children) and local position/rotation/scale; world values are composed
// through the parents. Reparenting updates active state and life cycle through the EngineHost.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        // Local values only (the cloner and a RectTransform replacing a plain Transform).
        internal virtual void CopyFrom(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
        }

        // Takes the other's place in the hierarchy (a RectTransform replacing a plain Transform).
        internal void TakePlaceOf(Transform other)
        {
            CopyFrom(other);
            parentTransform = other.parentTransform;
            children.AddRange(other.children);
            foreach (Transform c in children) c.parentTransform = this;
            if (parentTransform != null)
            {
                int i = parentTransform.children.IndexOf(other);
                parentTransform.children[i] = this;
            }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        /// <summary>
        /// Multiplies the local scales axis by axis and ignores rotation. Unity takes lossyScale
        /// from the world matrix, so results differ for rotated children under non-uniform scale.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            // Uses only position, rotation and lossyScale, so under rotated, non-uniformly scaled
            // parents it can differ from Unity, which applies the full local-to-world matrix.
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0f ? 0f : local.x / s.x, s.y == 0f ? 0f : local.y / s.y, s.z == 0f ? 0f : local.z / s.z);
        }

        // Along the object's own axes.
        public void Translate(float x, float y, float z)
        {
            position += rotation * new Vector3(x, y, z);
        }

        // About the object's own axes (degrees).
        public void Rotate(float x, float y, float z)
        {
            localRot = localRot * Quaternion.Euler(x, y, z);
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            for (Transform t = p; t != null; t = t.parentTransform)
            {
                if (t == this) return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(ps.x == 0f ? 0f : worldScale.x / ps.x, ps.y == 0f ? 0f : worldScale.y / ps.y, ps.z == 0f ? 0f : worldScale.z / ps.z);
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive) EngineHost.HierarchyActiveChanged(gameObject, nowActive);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Path of child names separated by '/', relative to this transform.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                if (part == "..") next = t.parentTransform;
                else
                {
                    foreach (Transform c in t.children)
                    {
                        if (c.gameObject.name == part)
                        {
                            next = c;
                            break;
                        }
                    }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>
        /// Private here, while Unity's Transform makes SetSiblingIndex public.
        /// </summary>
        void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the children taken now, so reparenting during the loop does not
            // affect it. Unity's enumerator reads the live child list by index.
            return children.ToArray().GetEnumerator();
        }
    }

    public enum Space
    {
        World,
        Self
    }
}
