// Stand-in for the Unity engine (not the engine itself): the player loop (Engine) and the host's
// own API (Host) to build a scene, run frames and feed mouse, key and GUI input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Clears all static state of the stand-in.</summary>
        public static void Reset()
        {
            foreach (var g in Engine.objects) g.dead = true;
            foreach (var c in Engine.components) c.dead = true;
            Engine.objects.Clear();
            Engine.components.Clear();
            Engine.destroyQueue.Clear();
            Engine.toStart.Clear();
            Engine.routines.Clear();
            Engine.invokes.Clear();
            Engine.keysUp.Clear();
            Engine.keysReleased.Clear();
            Engine.guiClicks.Clear();
            Engine.holding = false;
            Engine.quit = false;
            Engine.time = 0;
            Engine.frame = 0;
            Engine.dt = 1 / 30f;
            Resources.entries.Clear();
            PlayerPrefs.Load(null);
            LayerMask.layers.Clear();
            World2D.Reset();
            Screen.w = 768;
            Screen.h = 1024;
            Debug.isDebugBuild = false;
            Application.frameRate = -1;
            Random.rng = new System.Random(0);
        }

        /// <summary>Objects and components made from now on are held back from Awake until WakeScene.</summary>
        public static void BeginScene() => Engine.holding = true;

        /// <summary>Awake for every held component of an active scene object, in creation order.</summary>
        public static void WakeScene()
        {
            Engine.holding = false;
            foreach (var c in Engine.components.ToArray()) Engine.WakeOne(c);
        }

        /// <summary>A template outside the scene: no lifecycle, not found; only copied by Instantiate.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name) { template = true };

        public static void AddResource(string path, Object obj) => Resources.entries.Add(new KeyValuePair<string, Object>(path, obj));

        public static void RunFrame() => Engine.Frame();

        /// <summary>Runs frames for that much simulated time (stops early after Application.Quit).</summary>
        public static void Run(float seconds)
        {
            double end = Engine.time + seconds - 1e-6;
            while (Engine.time < end && !Engine.quit) Engine.Frame();
        }

        public static void MouseDown(GameObject go) => Mouse(go, "OnMouseDown");
        public static void MouseUp(GameObject go) => Mouse(go, "OnMouseUp");

        /// <summary>Only to an active scene object with an enabled Collider2D, to all its scripts.</summary>
        static void Mouse(GameObject go, string message)
        {
            // Only a Collider2D makes an object clickable here, unlike Unity, where a 3D Collider
            // also lets OnMouseDown and OnMouseUp through.
            if (!go || !go.InScene || !go.ActiveInHierarchy) return;
            var col = go.comps.Find(c => c is Collider2D c2 && c2.enabled && !c.dead);
            if (col is null) return;
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour mb && mb.Alive) Engine.Call(mb, message);
        }

        public static void ReleaseKey(KeyCode key) => Engine.keysReleased.Add(key);
        public static void ClickGuiButton(string text) => Engine.guiClicks.Add(text);
        public static void SetPrefsFile(string path) => PlayerPrefs.Load(path);
        public static void SetScreenSize(int width, int height) { Screen.w = width; Screen.h = height; }
        public static bool QuitRequested => Engine.quit;

        /// <summary>The layer collision matrix: colliders on these two layers neither touch nor trigger.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) => World2D.IgnoreLayerCollision(layer1, layer2, ignore);
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Routine> invokes = new List<Routine>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), keysReleased = new HashSet<KeyCode>();
        internal static readonly List<string> guiClicks = new List<string>();
        internal static bool holding, quit;
        internal static double time;
        internal static int frame;
        internal static float dt = 1 / 30f;

        internal sealed class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator it;
            internal string method;
            internal int frame;
            internal double due;
        }

        /// <summary>One frame: Start, 2D physics, Update, OnGUI, coroutines and Invokes, destroy, time.</summary>
        internal static void Frame()
        {
            // Time.deltaTime is a fixed step taken from the target frame rate, unlike Unity, where
            // it is the measured time of the last frame; with a rate of 60, every frame lasts
            // exactly 1/60 s.
            dt = Application.frameRate > 0 ? 1f / Application.frameRate : 1 / 30f;
            (keysUp, keysReleased) = (keysReleased, keysUp);
            keysReleased.Clear();

            for (int i = 0; i < toStart.Count; i++)
            {
                var b = toStart[i];
                if (!b.Alive || b.started) { toStart.RemoveAt(i--); continue; }
                if (!b.enabled || !b.go.InScene || !b.go.ActiveInHierarchy) continue;
                toStart.RemoveAt(i--);
                b.started = true;
                Call(b, "Start");
            }

            // Physics steps once per frame with this frame's dt and no FixedUpdate is sent, unlike
            // Unity, which runs fixed steps of a set length, zero or more per frame, each after
            // FixedUpdate.
            World2D.Step(dt);
            Broadcast("Update");
            // OnGUI is called once per frame and LateUpdate never, unlike Unity, which calls OnGUI
            // once per GUI event and LateUpdate after every Update.
            Broadcast("OnGUI");

            foreach (var r in routines.ToArray())
            {
                if (!r.owner.Alive || !r.owner.go.ActiveInHierarchy) routines.Remove(r);
                else if (frame >= r.frame && time >= r.due - 1e-6 && !Step(r)) routines.Remove(r);
            }
            foreach (var r in invokes.ToArray())
            {
                if (!r.owner.Alive) invokes.Remove(r);
                else if (frame >= r.frame && time >= r.due - 1e-6)
                {
                    invokes.Remove(r);
                    if (!Call(r.owner, r.method)) Console.Error.WriteLine("Trying to Invoke method: " + r.owner.GetType().Name + "." + r.method + " couldn't be called.");
                }
            }

            foreach (var o in destroyQueue.ToArray()) Kill(o);
            destroyQueue.Clear();
            objects.RemoveAll(g => g.dead);
            components.RemoveAll(c => !c.Alive);

            guiClicks.Clear();
            keysUp.Clear();
            time += dt;
            frame++;
        }

        static void Broadcast(string method)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour b && b.started && b.enabled && b.Alive && b.go.InScene && b.go.ActiveInHierarchy) Call(b, method);
        }

        /// <summary>
        /// Destroying sends no OnDisable or OnDestroy here, unlike Unity, which sends them to the
        /// scripts of a destroyed object.
        /// </summary>
        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                if (!(g.transform.p is null)) g.transform.p.kids.Remove(g.transform);
                g.transform.p = null;
                KillTree(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.dead = true;
                c.go?.comps.Remove(c);
            }
            else o.dead = true;
        }

        static void KillTree(GameObject g)
        {
            g.dead = true;
            foreach (var c in g.comps) c.dead = true;
            foreach (var k in g.transform.kids) KillTree(k.go);
        }

        /// <summary>Awake for the not yet awoken behaviours of an active scene object and its active children.</summary>
        internal static void Wake(GameObject g)
        {
            if (holding || !g.InScene || !g.ActiveInHierarchy) return;
            WakeTree(g);
        }

        static void WakeTree(GameObject g)
        {
            if (!g.active || g.dead) return;
            foreach (var c in g.comps.ToArray()) WakeOne(c);
            foreach (var k in g.transform.kids.ToArray()) WakeTree(k.go);
        }

        internal static void WakeOne(Component c)
        {
            if (holding || !(c is Behaviour b) || b.awoken || !b.Alive || !b.go.InScene || !b.go.ActiveInHierarchy) return;
            b.awoken = true;
            if (b is MonoBehaviour mb) toStart.Add(mb);
            b.OnWake();
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            if (Step(r)) routines.Add(r);
        }

        /// <summary>Runs a coroutine to its next yield; false when it has ended.</summary>
        static bool Step(Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            r.frame = frame + 1;
            // Any yielded value other than WaitForSeconds resumes on the next frame, while Unity
            // resumes after a WaitForEndOfFrame in the same frame.
            r.due = r.it.Current is WaitForSeconds w ? time + w.seconds : 0;
            return true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float seconds) =>
            invokes.Add(new Routine { owner = owner, method = method, frame = frame + 1, due = time + seconds });

        static readonly Dictionary<(Type, string, bool), MethodInfo[]> methodCache = new Dictionary<(Type, string, bool), MethodInfo[]>();

        /// <summary>Calls a method found by name on the class or a base class, public or not; with
        /// withArg, a one-parameter method taking the value is preferred. False if none exists.</summary>
        internal static bool Call(MonoBehaviour target, string name, object arg = null, bool withArg = false)
        {
            var key = (target.GetType(), name, withArg);
            if (!methodCache.TryGetValue(key, out var found))
            {
                MethodInfo none = null, one = null;
                for (Type t = key.Item1; t != typeof(MonoBehaviour) && one is null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && none is null) none = m;
                        if (n == 1 && withArg && one is null) one = m;
                    }
                methodCache[key] = found = new[] { one, none };
            }
            MethodInfo method = null;
            object[] args = null;
            if (!(found[0] is null))
            {
                var p = found[0].GetParameters()[0].ParameterType;
                if (arg is null ? !p.IsValueType : p.IsInstanceOfType(arg)) { method = found[0]; args = new[] { arg }; }
            }
            method ??= found[1];
            if (method is null) return false;
            try
            {
                // The return value is dropped, so a Start written as a coroutine only builds its
                // iterator and none of its body runs, unlike Unity, which runs it as a coroutine.
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
            return true;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        internal static Type FindType(string className)
        {
            if (typeCache.TryGetValue(className, out var found)) return found;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (!(t is null) && t.Name == className && typeof(Component).IsAssignableFrom(t)) return typeCache[className] = t;
            }
            throw new ArgumentException("AddComponent: no component class named " + className);
        }
    }
}
