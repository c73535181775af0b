// Stand-in for the Unity engine (not the engine itself): the base Object (destroyed objects equal
// null), Destroy, Instantiate (hierarchy copy) and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        internal virtual bool Alive => !dead;
        static bool IsAlive(Object o) => !(o is null) && o.Alive;

        public static bool operator ==(Object a, Object b)
        {
            if (a is null || b is null) return !IsAlive(a) && !IsAlive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && !Alive;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroyed at the end of the frame; a GameObject goes with its children.</summary>
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj) && !Engine.destroyQueue.Contains(obj)) Engine.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Does nothing in this stub; in Unity the target is kept alive through the next scene
        /// load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (var c in Engine.components)
                if (type.IsInstanceOfType(c) && c.Alive && c.go.InScene && c.go.ActiveInHierarchy) return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var c in Engine.components)
                if (c is T t && c.Alive && c.go.InScene && c.go.ActiveInHierarchy) list.Add(t);
            return list.ToArray();
        }

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is Material m) return new Material(m);
            GameObject source = original as GameObject ?? (original as Component)?.go;
            // Any Object that is not a Material, a GameObject or a Component throws here, whereas
            // Unity also clones other Objects such as ScriptableObjects.
            if (!IsAlive(source)) throw new ArgumentException("Instantiate: the original is null or destroyed");
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            root.transform.position = position ?? source.transform.position;
            root.transform.rotation = rotation ?? source.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is MonoBehaviour) CopyFields(pair.Key, pair.Value, map);
            Engine.Wake(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
            Transform st = s.transform, gt = g.transform;
            gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
            map[s] = g;
            map[st] = gt;
            foreach (var c in s.comps.ToArray())
            {
                if (c is Transform) continue;
                Component n;
                if (c is MonoBehaviour mb)
                {
                    n = (Component)Activator.CreateInstance(c.GetType(), true);
                    ((MonoBehaviour)n).enabled = mb.enabled;
                }
                else n = c.CloneBuiltin();
                g.Attach(n);
                map[c] = n;
            }
            foreach (var child in st.kids.ToArray())
            {
                var k = CopyTree(child.go, map).transform;
                k.p = gt;
                gt.kids.Add(k);
            }
            return g;
        }

        /// <summary>Copies the public fields Unity would serialize; references into the copied
        /// hierarchy point at the copies, other fields keep the new instance's initializers.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            // Only public fields are copied here; Unity also copies private fields marked with
            // SerializeField.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && Copyable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        /// <summary>
        /// A field holding an instance of a plain serializable class is not copied and keeps the
        /// new instance's initializer, whereas Unity copies such fields.
        /// </summary>
        static bool Copyable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            (t.IsArray && t.GetArrayRank() == 1 && Copyable(t.GetElementType())) ||
            (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]));

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) nl.Add(CopyValue(e, map));
                return nl;
            }
            return v;
        }
    }
}
