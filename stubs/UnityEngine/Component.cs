// Stand-in for the Unity engine (not the engine itself): Component, Behaviour and MonoBehaviour
// (coroutines, Invoke, print) and WaitForSeconds.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        internal override bool Alive => !dead && !(go is null) && !go.dead;

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);

        public Renderer renderer => go.renderer;
        public Collider collider => go.collider;
        public Collider2D collider2D => go.collider2D;
        public Rigidbody rigidbody => go.rigidbody;
        public Rigidbody2D rigidbody2D => go.rigidbody2D;
        public GUIText guiText => go.guiText;

        /// <summary>Copy of a built-in component's settings for Instantiate.</summary>
        internal Component CloneBuiltin()
        {
            var c = (Component)MemberwiseClone();
            c.go = null;
            c.Fresh();
            return c;
        }
        internal virtual void Fresh() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property, which sends them.
        /// </summary>
        public bool enabled = true;
        internal bool awoken, started;
        internal override void Fresh() { awoken = started = false; }
        internal virtual void OnWake() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void OnWake() => Engine.Call(this, "Awake");
        /// <summary>
        /// Returns void here, unlike Unity, which returns a Coroutine that can be yielded to wait
        /// for it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
