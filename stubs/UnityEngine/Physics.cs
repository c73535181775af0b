// Stand-in for the Unity engine (not the engine itself): plain physics. 2D bodies, circle contacts,
// trigger events and the hinge joint (stepped by World2D), 3D bodies that only keep their values,
// Physics.Raycast against axis-aligned box colliders, and LayerMask names.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>Degrees per second, counter-clockwise positive.</summary>
        public float angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        internal Vector2 force;

        /// <summary>A force on a body of mass 1, applied over the next physics step.</summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic) this.force += force;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
    }

    /// <summary>A joint to the world at anchor (a point in the body's local space).</summary>
    public class HingeJoint2D : Behaviour
    {
        public Vector2 anchor;
        public bool useMotor;
        public JointMotor2D motor;
    }

    /// <summary>The 2D world, stepped once a frame before Update in substeps: hinged bodies turn about
    /// their anchor (a joint to the world), free bodies fall; circle colliders of different bodies
    /// push apart and lose their approach speed; trigger enter and exit calls; ignored layer pairs.</summary>
    internal static class World2D
    {
        const int Substeps = 10, Iterations = 4;
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            System.Array.Clear(ignored, 0, ignored.Length);
            touching.Clear();
        }

        internal static void IgnoreLayerCollision(int a, int b, bool ignore) => ignored[a, b] = ignored[b, a] = ignore;

        static bool Live(Component c) => c.Alive && c.go.InScene && c.go.ActiveInHierarchy;

        /// <summary>The collider's own body, else the nearest parent's; null for a static collider.</summary>
        static Rigidbody2D BodyOf(Component c)
        {
            for (var t = c.transform; !(t is null); t = t.p)
                if (t.go.GetComponent<Rigidbody2D>() is Rigidbody2D rb && Live(rb)) return rb;
            return null;
        }

        static HingeJoint2D Hinge(Rigidbody2D rb) => rb.GetComponent<HingeJoint2D>() is HingeJoint2D h && h.enabled ? h : null;
        static bool Movable(Rigidbody2D rb) => !(rb is null) && !rb.isKinematic && !(Hinge(rb) is HingeJoint2D h && h.useMotor);
        static float Damp(float drag, float h) => System.Math.Max(0, 1 - h * drag);
        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
        static Vector2 Perp(Vector2 v) => new Vector2(-v.y, v.x);
        static float Radius(CircleCollider2D c) => c.radius * System.Math.Abs(c.transform.LossyScale.x);

        internal static void Step(float dt)
        {
            var bodies = Engine.components.OfType<Rigidbody2D>().Where(rb => !rb.isKinematic && Live(rb)).ToList();
            var circles = Engine.components.OfType<CircleCollider2D>().Where(c => c.enabled && Live(c)).Select(c => (c, body: BodyOf(c))).ToList();
            var pairs = new List<(CircleCollider2D, Rigidbody2D, CircleCollider2D, Rigidbody2D)>();
            var solid = circles.Where(x => !x.c.isTrigger).ToList();
            for (int i = 0; i < solid.Count; i++)
                for (int j = i + 1; j < solid.Count; j++)
                {
                    var (a, ba) = solid[i];
                    var (b, bb) = solid[j];
                    if (ba != bb && !ignored[a.go.layer, b.go.layer] && (Movable(ba) || Movable(bb))) pairs.Add((a, ba, b, bb));
                }
            float h = dt / Substeps;
            for (int s = 0; s < Substeps; s++)
            {
                foreach (var rb in bodies) Move(rb, h);
                // only pairs that are near at the start of the substep can touch during it
                var near = pairs.Where(x => ((Vector2)(x.Item1.transform.position - x.Item3.transform.position)).magnitude < Radius(x.Item1) + Radius(x.Item3) + 0.5f).ToList();
                for (int i = 0; i < Iterations; i++)
                    foreach (var (a, ba, b, bb) in near) Contact(a, ba, b, bb);
            }
            foreach (var rb in bodies) rb.force = Vector2.zero;
            Triggers(circles);
        }

        static void Move(Rigidbody2D rb, float h)
        {
            var t = rb.transform;
            var hinge = Hinge(rb);
            if (hinge is null)
            {
                rb.velocity += (rb.force + new Vector2(0, -9.81f)) * h;
                rb.velocity *= Damp(rb.drag, h);
                rb.angularVelocity *= Damp(rb.angularDrag, h);
                t.position += (Vector3)(rb.velocity * h);
                if (rb.angularVelocity != 0) t.RotateAround(t.position, Vector3.forward, rb.angularVelocity * h);
                return;
            }
            Vector2 anchor = t.ToWorld(hinge.anchor), r = (Vector2)t.position - anchor;
            float r2 = Vector2.Dot(r, r);
            if (hinge.useMotor) rb.angularVelocity = -hinge.motor.motorSpeed;
            else
            {
                // the tangential part of the force turns a point mass 1 about the anchor
                if (r2 > 1e-6f) rb.angularVelocity += Cross(r, rb.force) / r2 * Mathf.Rad2Deg * h;
                rb.angularVelocity *= Damp(rb.drag, h) * Damp(rb.angularDrag, h);
            }
            t.RotateAround(anchor, Vector3.forward, rb.angularVelocity * h);
            rb.velocity = Perp((Vector2)t.position - anchor) * (rb.angularVelocity * Mathf.Deg2Rad);
        }

        /// <summary>How far a unit impulse along n moves the point p of the body, and its lever arm.</summary>
        static float Weight(Rigidbody2D rb, Vector2 p, Vector2 n, out Vector2 r)
        {
            r = Vector2.zero;
            if (!Movable(rb)) return 0;
            var hinge = Hinge(rb);
            if (hinge is null) return 1;
            r = p - (Vector2)rb.transform.ToWorld(hinge.anchor);
            float c = Cross(r, n), r2 = Vector2.Dot(r, r);
            return r2 > 1e-6f ? c * c / r2 : 0;
        }

        static Vector2 PointVelocity(Rigidbody2D rb, Vector2 p)
        {
            if (rb is null || rb.isKinematic) return Vector2.zero;
            var hinge = Hinge(rb);
            return hinge is null ? rb.velocity : Perp(p - (Vector2)rb.transform.ToWorld(hinge.anchor)) * (rb.angularVelocity * Mathf.Deg2Rad);
        }

        /// <summary>An impulse j (mass 1) at lever r, or a position shift when move is set.</summary>
        static void Push(Rigidbody2D rb, Vector2 r, Vector2 j, bool move)
        {
            if (!Movable(rb)) return;
            var t = rb.transform;
            var hinge = Hinge(rb);
            if (hinge is null)
            {
                if (move) t.position += (Vector3)j;
                else rb.velocity += j;
                return;
            }
            float turn = Cross(r, j) / Vector2.Dot(r, r) * Mathf.Rad2Deg;
            if (move) t.RotateAround(t.ToWorld(hinge.anchor), Vector3.forward, turn);
            else rb.angularVelocity += turn;
        }

        static void Contact(CircleCollider2D a, Rigidbody2D ba, CircleCollider2D b, Rigidbody2D bb)
        {
            Vector2 pa = a.transform.position, pb = b.transform.position, d = pb - pa;
            float dist = d.magnitude, overlap = Radius(a) + Radius(b) - dist;
            if (overlap <= 0 || dist < 1e-6f) return;
            Vector2 n = d / dist;
            float wa = Weight(ba, pa, n, out Vector2 ra), wb = Weight(bb, pb, n, out Vector2 rb), w = wa + wb;
            if (w < 1e-6f) return;
            Push(ba, ra, n * (-overlap / w), true);
            Push(bb, rb, n * (overlap / w), true);
            float approach = Vector2.Dot(PointVelocity(bb, pb) - PointVelocity(ba, pa), n);
            if (approach >= 0) return;
            Push(ba, ra, n * (approach / w), false);
            Push(bb, rb, n * (-approach / w), false);
        }

        /// <summary>OnTriggerEnter2D / OnTriggerExit2D on both sides, with the other collider.</summary>
        static void Triggers(List<(CircleCollider2D c, Rigidbody2D body)> circles)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var (t, bt) in circles.Where(x => x.c.isTrigger))
                foreach (var (c, bc) in circles.Where(x => !x.c.isTrigger))
                    if ((bt is null || bt != bc) && !ignored[t.go.layer, c.go.layer]
                        && ((Vector2)(c.transform.position - t.transform.position)).magnitude < Radius(t) + Radius(c)) now.Add((t, c));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Tell(pair, "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Tell(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Tell((Collider2D, Collider2D) pair, string message)
        {
            var (t, c) = pair;
            foreach (var (self, other) in new[] { (t, c), (c, t) })
                if (self.Alive)
                    foreach (var mb in self.go.comps.OfType<MonoBehaviour>().ToList()) Engine.Call(mb, message, other, true);
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    /// <summary>Keeps velocity and angular velocity (mass and inertia 1); nothing moves.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;

        static Vector3 Change(Vector3 v, ForceMode mode) => mode == ForceMode.Impulse ? v : v * Time.deltaTime;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += Change(torque, mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled BoxCollider of an active scene object on a layer in the mask,
        /// as an axis-aligned box at its position, sized by size times world scale.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Engine.components)
            {
                if (!(c is BoxCollider box) || !box.enabled || !box.Alive || ((layerMask >> box.go.layer) & 1) == 0) continue;
                if (!box.go.InScene || !box.go.ActiveInHierarchy) continue;
                Vector3 half = Vector3.Mul(box.size, box.transform.LossyScale) * 0.5f, center = box.transform.position;
                float t0 = 0, t1 = maxDistance;
                float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
                float[] lo = { center.x - System.Math.Abs(half.x), center.y - System.Math.Abs(half.y), center.z - System.Math.Abs(half.z) };
                float[] hi = { center.x + System.Math.Abs(half.x), center.y + System.Math.Abs(half.y), center.z + System.Math.Abs(half.z) };
                for (int i = 0; i < 3 && t0 <= t1; i++)
                {
                    if (System.Math.Abs(dir[i]) < 1e-9f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) t0 = float.MaxValue;
                        continue;
                    }
                    float a = (lo[i] - o[i]) / dir[i], b = (hi[i] - o[i]) / dir[i];
                    if (a > b) (a, b) = (b, a);
                    if (a > t0) t0 = a;
                    if (b < t1) t1 = b;
                }
                if (t0 <= t1 && t0 < best)
                {
                    best = t0;
                    hitInfo.transform = box.transform;
                }
            }
            return best != float.MaxValue;
        }
    }

    public static class LayerMask
    {
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

        /// <summary>Each new name gets the next free user layer (8, 9, ...) on first request.</summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.TryGetValue(layerName, out int n)) layers[layerName] = n = 8 + layers.Count;
            return n;
        }
    }
}
