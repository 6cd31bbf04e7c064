// Stand-in for the Unity engine: Transform (hierarchy, sibling order, position, rotation as Euler angles, scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp, le, ls = Vector3.one;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => le; set => le = value; }
        public Vector3 position
        {
            get => parentT is null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles
        {
            // World Euler angles are the parent's plus the local ones per axis, never wrapped, and
            // the setter subtracts likewise; Unity composes quaternions, so the two agree only for
            // turns about one axis.
            get => parentT is null ? le : parentT.eulerAngles + le;
            set => le = parentT is null ? value : value - parentT.eulerAngles;
        }
        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 right => TransformDirection(Vector3.right);
        public Vector3 up => TransformDirection(Vector3.up);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (!(t.parentT is null)) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentT is null ? EngineLoop.roots.IndexOf(go) : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place in this stub, unlike Unity, which also reorders root
            // objects.
            if (parentT is null) return;
            parentT.children.RemoveAll(x => ReferenceEquals(x, this));
            parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.objName == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; !(t is null); t = t.parentT)
                if (t == this) { Debug.LogError("Cannot make " + name + " a child of itself"); return; }
            if (ReferenceEquals(p, parentT)) return;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale, we = eulerAngles;
            Detach();
            parentT = p;
            if (p is null) EngineLoop.roots.Add(go); else p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                ls = p is null ? ws : Div(ws, p.lossyScale);
            }
            if (was != go.activeInHierarchy) GameObject.Activation(go, !was);
        }
        internal void Detach()
        {
            if (parentT is null) EngineLoop.roots.RemoveAll(x => ReferenceEquals(x, go)); else parentT.children.RemoveAll(x => ReferenceEquals(x, this));
            parentT = null;
        }

        /// <summary>
        /// Rotate only adds to the local Euler angles; Unity multiplies quaternions, which differs
        /// once more than one axis turns.
        /// </summary>
        public void Rotate(Vector3 eulers) => le += eulers;

        public Vector3 TransformPoint(Vector3 p)
        {
            p = lp + Rot(le, Vector3.Scale(ls, p));
            return parentT is null ? p : parentT.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!(parentT is null)) p = parentT.InverseTransformPoint(p);
            return Div(InvRot(le, p - lp), ls);
        }
        public Vector3 TransformDirection(Vector3 d)
        {
            for (var t = this; !(t is null); t = t.parentT) d = Rot(t.le, d);
            return d;
        }

        internal static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);

        // Unity applies Euler angles in the order z, x, y.
        static Vector3 Rot(Vector3 e, Vector3 v) => Axis(1, e.y, Axis(0, e.x, Axis(2, e.z, v)));
        static Vector3 InvRot(Vector3 e, Vector3 v) => Axis(2, -e.z, Axis(0, -e.x, Axis(1, -e.y, v)));
        static Vector3 Axis(int axis, float deg, Vector3 v)
        {
            if (deg == 0) return v;
            double a = deg * Math.PI / 180;
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            switch (axis)
            {
                case 0: return new Vector3(v.x, c * v.y - s * v.z, s * v.y + c * v.z);
                case 1: return new Vector3(c * v.x + s * v.z, v.y, -s * v.x + c * v.z);
                default: return new Vector3(c * v.x - s * v.y, s * v.x + c * v.y, v.z);
            }
        }
    }
}
