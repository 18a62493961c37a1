// Stand-in for the Unity engine: plain physics. Bodies that are not kinematic fall under gravity
// and move by their velocity; a body's box entering a still box bounces off its face and calls
// OnCollisionEnter; Raycast finds the nearest box on the masked layers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 Center(Vector3 position) => position + center;
    }

    public class CharacterController : Component
    {
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            // Move ignores colliders and always goes the full motion, while Unity stops a
            // CharacterController against colliders.
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        static (int, int) Pair(int a, int b) => a < b ? (a, b) : (b, a);

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add(Pair(layer1, layer2));
        }

        static bool Overlap(Vector3 a, Vector3 b, Vector3 half) =>
            Mathf.Abs(a.x - b.x) < half.x && Mathf.Abs(a.y - b.y) < half.y && Mathf.Abs(a.z - b.z) < half.z;

        internal static void Step(float dt)
        {
            var boxes = Engine.Live<BoxCollider>();
            foreach (Rigidbody body in Engine.Live<Rigidbody>())
            {
                if (body.isKinematic) continue;
                Vector3 before = body.transform.position;
                body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
                BoxCollider own = body.GetComponent<BoxCollider>();
                if (own == null) continue;
                foreach (BoxCollider box in boxes)
                {
                    // Boxes with a Rigidbody are skipped, so two bodies never collide in this
                    // stub, unlike Unity.
                    if (box.GetComponent<Rigidbody>() != null || ignored.Contains(Pair(body.gameObject.layer, box.gameObject.layer)))
                        continue;
                    Vector3 half = (own.size + box.size) / 2f, other = box.Center(box.transform.position);
                    if (!Overlap(own.Center(body.transform.position), other, half) || Overlap(own.Center(before), other, half))
                        continue;
                    Collide(body, own, box, before, other, half);
                }
            }
        }

        // The face crossed is the one on the axis where the body was furthest apart before.
        static void Collide(Rigidbody body, BoxCollider own, BoxCollider box, Vector3 before, Vector3 other, Vector3 half)
        {
            Vector3 gap = own.Center(before) - other;
            int axis = 0;
            for (int i = 1; i < 3; i++)
                if (Mathf.Abs(gap[i]) - half[i] > Mathf.Abs(gap[axis]) - half[axis]) axis = i;
            float side = gap[axis] >= 0f ? 1f : -1f;
            Vector3 position = body.transform.position, normal = Vector3.zero, velocity = body.velocity;
            normal[axis] = side;
            position[axis] = other[axis] + side * half[axis] - own.center[axis];
            body.transform.position = position;
            // The crossing velocity is reversed in full, while Unity's default material, with no
            // bounciness, does not rebound.
            if (velocity[axis] * side < 0f) velocity[axis] = -velocity[axis];
            body.velocity = velocity;
            Vector3 point = own.Center(position);
            for (int i = 0; i < 3; i++)
                point[i] = i == axis ? other[i] + side * box.size[i] / 2f : Mathf.Clamp(point[i], other[i] - box.size[i] / 2f, other[i] + box.size[i] / 2f);
            var contact = new[] { new ContactPoint { point = point, normal = normal } };
            // Only the moving body's scripts get OnCollisionEnter; Unity also sends it to the
            // object that was hit.
            foreach (MonoBehaviour b in body.gameObject.components.ToArray().OfType<MonoBehaviour>())
                if (b.enabled) Engine.Call(b, "OnCollisionEnter", new Collision { contacts = contact });
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            Vector3 dir = direction.normalized;
            foreach (BoxCollider box in Engine.Live<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Vector3 c = box.Center(box.transform.position), min = c - box.size / 2f, max = c + box.size / 2f;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    if (Mathf.Abs(dir[i]) < 1e-9f)
                    {
                        if (origin[i] <= min[i] || origin[i] >= max[i]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > enter) { enter = t1; axis = i; }
                    exit = Mathf.Min(exit, t2);
                }
                // A ray that starts inside a box does not hit it, as in Unity.
                if (axis < 0 || enter > exit || enter < 0f || enter > maxDistance || (found && enter >= hitInfo.distance)) continue;
                Vector3 point = origin + dir * enter;
                point[axis] = dir[axis] > 0f ? min[axis] : max[axis];
                hitInfo = new RaycastHit { point = point, distance = enter };
                found = true;
            }
            return found;
        }
    }
}
