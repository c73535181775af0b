// Stand-in for the Unity engine (not the engine itself): GameObject (components, activation,
// tags and layers, Find, SendMessage and the Unity 4 component shortcuts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true;
        internal bool template;
        /// <summary>
        /// Any string can be set here, unlike Unity, which throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        /// <summary>
        /// Activation only wakes scripts, and OnEnable and OnDisable are never sent, unlike Unity,
        /// which sends them on activation and deactivation.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Engine.Wake(this);
        }

        internal bool ActiveInHierarchy
        {
            get
            {
                for (var t = transform; !(t is null); t = t.p) if (!t.go.active) return false;
                return true;
            }
        }

        /// <summary>In the scene: alive and its root is not a prefab template.</summary>
        internal bool InScene
        {
            get
            {
                var t = transform;
                while (!(t.p is null)) t = t.p;
                return !dead && !t.go.template;
            }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.components.Add(c);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in comps) if (c is T t && !c.dead) return t;
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        /// <summary>Adds the component class with that name (from any loaded assembly).</summary>
        public Component AddComponent(string className) => Add(Engine.FindType(className));

        Component Add(Type type)
        {
            if (type == typeof(TextMesh) && GetComponent<Renderer>() is null) Add(typeof(MeshRenderer));
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.WakeOne(c);
            return c;
        }

        /// <summary>Calls the named method on every script of this active object.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!Alive || !ActiveInHierarchy) return;
            bool received = false;
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && c.Alive) received |= Engine.Call(mb, methodName, value, true);
            if (!received) Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only exact names match here, unlike Unity, where a name with slashes is a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var g in Engine.objects)
                if (g.name == name && g.InScene && g.ActiveInHierarchy) return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var g in Engine.objects)
                if (g.tag == tag && g.InScene && g.ActiveInHierarchy) list.Add(g);
            return list.ToArray();
        }

        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Collider2D collider2D => GetComponent<Collider2D>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
        public GUIText guiText => GetComponent<GUIText>();
    }
}
