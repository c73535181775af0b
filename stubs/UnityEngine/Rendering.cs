// Stand-in for the Unity engine (not the engine itself): the renderer side. Renderers, materials,
// text meshes, the orthographic camera, the screen and immediate-mode GUI. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        internal Material() { name = "Default-Material"; colors["_Color"] = Color.white; }
        internal Material(Material m)
        {
            name = m.name;
            colors = new Dictionary<string, Color>(m.colors);
            floats = new Dictionary<string, float>(m.floats);
        }

        /// <summary>The "_Color" property.</summary>
        public Color color { get => GetColor("_Color"); set => colors["_Color"] = value; }
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : new Color(0, 0, 0, 0);
        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out var f) ? f : 0;
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat = new Material();

        /// <summary>This renderer's own material; assigning stores a copy.</summary>
        public Material material { get => mat; set => mat = value is null ? null : new Material(value); }

        /// <summary>Centred on the object; its size is the object's world scale.</summary>
        public Bounds bounds => new Bounds(transform.position, transform.LossyScale);

        internal override void Fresh() { if (!(mat is null)) mat = new Material(mat); }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    /// <summary>Adding one adds a MeshRenderer too when the object has no renderer.</summary>
    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public enum FontStyle { Normal = 0, Bold = 1, BoldAndItalic = 3 }

    /// <summary>Orthographic camera looking along its own z axis.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool isOrthoGraphic = true;
        public float aspect => Screen.width / (float)Screen.height;

        /// <summary>The active scene camera tagged "MainCamera", else one named "Main Camera".</summary>
        public static Camera main
        {
            get
            {
                Camera named = null;
                foreach (var c in Engine.components)
                {
                    if (!(c is Camera cam) || !cam.enabled || !cam.Alive || !cam.go.InScene || !cam.go.ActiveInHierarchy) continue;
                    if (cam.go.tag == "MainCamera") return cam;
                    if (named is null && cam.go.name == "Main Camera") named = cam;
                }
                return named;
            }
        }

        /// <summary>Pixels from the bottom-left corner; z is the distance along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographicSize, w = h * aspect;
            return new Vector3((l.x / w + 1) * 0.5f * Screen.width, (l.y / h + 1) * 0.5f * Screen.height, l.z);
        }
    }

    public static class Screen
    {
        internal static int w = 768, h = 1024;
        public static int width => w;
        public static int height => h;
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }

        /// <summary>True once after the host clicked a GUI button with this text.</summary>
        public static bool Button(Rect position, string text) => Engine.guiClicks.Remove(text);
    }
}
