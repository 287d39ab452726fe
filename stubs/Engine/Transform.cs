// Stand-in for Unity's Transform and RectTransform (UnityEngine). Local values are stored; a child follows its
// parent's position, z rotation and scale. Every GameObject's transform is a RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        // Setting it keeps the world position, as SetParent(value) does.
        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // The direct child of that name, or null.
        public Transform FindChild(string childName) => children.Find(c => c.name == childName);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var d = Quaternion.Inverse(rotation) * (p - position);
            return Div(d, lossyScale);
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = Div(ws, p == null ? Vector3.one : p.lossyScale);
            }
            if (p != null && !p.go.inScene && go.inScene)
            {
                Engine.MakePrefab(go);
            }
            Engine.SyncTree(go);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain field here, not tied to localPosition or position; in Unity, setting
        /// anchoredPosition moves the RectTransform's local position.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
