// Stand-in for the Unity engine (not the engine itself): Transform, the position/rotation/scale
// hierarchy (local pose relative to the parent, world pose through the parent chain).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();

        /// <summary>Setting the parent keeps the world pose.</summary>
        public Transform parent
        {
            get => p;
            set
            {
                if (ReferenceEquals(value, p)) return;
                for (var t = value; !(t is null); t = t.p) if (ReferenceEquals(t, this)) return;
                Vector3 wp = position, ws = LossyScale;
                Quaternion wr = rotation;
                p?.kids.Remove(this);
                p = value;
                p?.kids.Add(this);
                position = wp;
                rotation = wr;
                ls = p is null ? ws : Vector3.Div(ws, p.LossyScale);
                Engine.Wake(go);
            }
        }

        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 position
        {
            get => p is null ? lp : p.ToWorld(lp);
            set => lp = p is null ? value : p.ToLocal(value);
        }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 eulerAngles { get => rotation.ToEuler(); set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { get => lr.ToEuler(); set => lr = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 LossyScale => p is null ? ls : Vector3.Mul(p.LossyScale, ls);

        /// <summary>A point in this transform's local space to world space.</summary>
        internal Vector3 ToWorld(Vector3 v)
        {
            var w = lr * Vector3.Mul(ls, v) + lp;
            return p is null ? w : p.ToWorld(w);
        }

        internal Vector3 ToLocal(Vector3 w)
        {
            if (!(p is null)) w = p.ToLocal(w);
            return Vector3.Div(Quaternion.Inverse(lr) * (w - lp), ls);
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.magnitude > 1e-6f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }
    }
}
