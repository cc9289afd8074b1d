// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform. Every GameObject's
// transform is a RectTransform; world position goes through the parents' positions and scales
// (rotation turns nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localScl = Vector3.one;
        Vector3 localEuler;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.position + Vector3.Scale(localPos, parentTransform.lossyScale); }
            set { localPos = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale); }
        }

        public Vector3 localEulerAngles
        {
            get { return Normalize(localEuler); }
            set { localEuler = value; }
        }

        public Vector3 eulerAngles
        {
            get { return Normalize(RawEuler()); }
            // Euler angles are added to the parents' here, where Unity composes rotations, so
            // results differ once more than one axis turns.
            set { localEuler = parentTransform == null ? value : value - parentTransform.RawEuler(); }
        }

        Vector3 RawEuler()
        {
            return parentTransform == null ? localEuler : parentTransform.RawEuler() + localEuler;
        }

        static float Normalize(float angle)
        {
            angle %= 360f;
            return angle < 0 ? angle + 360f : angle;
        }

        static Vector3 Normalize(Vector3 e)
        {
            return new Vector3(Normalize(e.x), Normalize(e.y), Normalize(e.z));
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z));
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPos = position;
            Vector3 worldScale = lossyScale;
            Vector3 worldEuler = RawEuler();
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                localScl = parentTransform == null ? worldScale : Divide(worldScale, parentTransform.lossyScale);
                eulerAngles = worldEuler;
            }
            Host.Refresh(gameObject);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A transform without a parent throws here, unlike Unity, which gives its index among
            // the scene's root objects.
            return parentTransform.children.IndexOf(this);
        }

        /// <summary>
        /// Finds a child by name, or by a path of names separated by '/'; inactive ones too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// The stand-in puts every anchor at the parent's centre, so this is the local x and y.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
