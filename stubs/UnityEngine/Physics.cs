// Stand-in for the Unity engine (not the engine itself): plain physics. 2D bodies, colliders and
// the hinge joint (stepped by Engine.StepPhysics2D), 3D bodies that only keep their values,
// Physics.Raycast against axis-aligned box colliders, and LayerMask names.
using System.Collections.Generic;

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

        /// <summary>A force over one frame on a body of mass 1.</summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic) velocity += force * Time.deltaTime;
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
