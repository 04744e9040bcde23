// Stand-in for the Unity engine (not Unity's code): plain box physics. A collider is an
// axis-aligned box on its transform's position, sized by localScale; bodies fall, are pushed out of
// solid boxes and get OnCollision*/OnTrigger* messages on both sides; Raycast and Linecast test
// solid boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

    public class PhysicMaterial : Object
    {
        public float bounciness;
        public PhysicMaterialCombine bounceCombine = PhysicMaterialCombine.Average;

        /// <summary>The higher combine mode of the two wins.</summary>
        internal static float Combine(PhysicMaterial a, PhysicMaterial b)
        {
            switch ((PhysicMaterialCombine)Math.Max((int)a.bounceCombine, (int)b.bounceCombine))
            {
                case PhysicMaterialCombine.Minimum: return Math.Min(a.bounciness, b.bounciness);
                case PhysicMaterialCombine.Multiply: return a.bounciness * b.bounciness;
                case PhysicMaterialCombine.Maximum: return Math.Max(a.bounciness, b.bounciness);
                default: return (a.bounciness + b.bounciness) / 2;
            }
        }
    }

    /// <summary>Mass 1: a force acts over one step, Δv = F·dt.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        internal Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;

        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void AddTorque(Vector3 torque) => angularVelocity += torque * Time.deltaTime;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material = new PhysicMaterial();

        internal override void Cloned() =>
            material = new PhysicMaterial { bounciness = material.bounciness, bounceCombine = material.bounceCombine };

        internal Vector3 half => transform.localScale / 2;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        /// <summary>Points from the other toward the receiver.</summary>
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject => collider.gameObject;
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed and private here, unlike Unity, where Physics.gravity is a public static property
        /// that can be set.
        /// </summary>
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        /// <summary>The pairs in contact after the last step, and whether each is a trigger pair.</summary>
        internal static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        static List<Collider> Colliders() =>
            Engine.scene.Where(o => o).SelectMany(o => o.components).OfType<Collider>().ToList();

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Engine.scene.Where(o => o).SelectMany(o => o.components).OfType<Rigidbody>().ToList())
            {
                if (body.useGravity) body.velocity += gravity * dt;
                body.velocity *= Math.Max(0, 1 - body.drag * dt);
                // Angular velocity only decays here and never turns the transform, unlike Unity,
                // where it rotates the body.
                body.angularVelocity *= Math.Max(0, 1 - body.angularDrag * dt);
                body.transform.position += body.velocity * dt;
            }
            List<Collider> colliders = Colliders();
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (!colliders[i].rigidbody) continue;
                for (int j = 0; j < colliders.Count; j++)
                    if (colliders[j].gameObject != colliders[i].gameObject && (j > i || !colliders[j].rigidbody))
                        Touch(colliders[i], colliders[j], now);
            }
            foreach (KeyValuePair<(Collider a, Collider b), bool> old in contacts.Where(c => !now.ContainsKey(c.Key)).ToList())
            {
                string message = old.Value ? "OnTriggerExit" : "OnCollisionExit";
                Send(old.Key.a, message, old.Key.b, Vector3.zero, Vector3.zero, Vector3.zero);
                Send(old.Key.b, message, old.Key.a, Vector3.zero, Vector3.zero, Vector3.zero);
            }
            contacts.Clear();
            foreach (KeyValuePair<(Collider, Collider), bool> c in now) contacts.Add(c.Key, c.Value);
        }

        /// <summary>a has a Rigidbody. Boxes that overlap or touch (0.01) are in contact.</summary>
        static void Touch(Collider a, Collider b, Dictionary<(Collider, Collider), bool> now)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position, size = a.half + b.half;
            float[] overlap = new float[3];
            for (int k = 0; k < 3; k++)
            {
                overlap[k] = size[k] - Math.Abs(pa[k] - pb[k]);
                if (overlap[k] < -0.01f) return;
            }
            bool trigger = a.isTrigger || b.isTrigger;
            string message = contacts.ContainsKey((a, b)) ? "Stay" : "Enter";
            now[(a, b)] = trigger;
            if (trigger)
            {
                Send(a, "OnTrigger" + message, b, Vector3.zero, Vector3.zero, Vector3.zero);
                Send(b, "OnTrigger" + message, a, Vector3.zero, Vector3.zero, Vector3.zero);
                return;
            }
            // Pushed out along the axis of least overlap; normal points from b toward a.
            int axis = overlap[0] <= overlap[1] && overlap[0] <= overlap[2] ? 0 : overlap[1] <= overlap[2] ? 1 : 2;
            float side = pa[axis] >= pb[axis] ? 1 : -1;
            Vector3 normal = new Vector3(axis == 0 ? side : 0, axis == 1 ? side : 0, axis == 2 ? side : 0);
            Rigidbody ra = a.rigidbody, rb = b.rigidbody;
            Vector3 relative = ra.velocity - (rb ? rb.velocity : Vector3.zero);
            Vector3 point = (Vector3.Max(pa - a.half, pb - b.half) + Vector3.Min(pa + a.half, pb + b.half)) / 2;
            if (overlap[axis] > 0)
            {
                float bounce = PhysicMaterial.Combine(a.material, b.material), share = rb ? 0.5f : 1;
                Push(ra, normal, overlap[axis] * share, bounce);
                if (rb) Push(rb, -normal, overlap[axis] * share, bounce);
            }
            Send(a, "OnCollision" + message, b, relative, point, normal);
            Send(b, "OnCollision" + message, a, -relative, point, -normal);
        }

        /// <summary>Moves the body out and reverses its velocity into the other times bounce.</summary>
        static void Push(Rigidbody body, Vector3 normal, float depth, float bounce)
        {
            body.transform.position += normal * depth;
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= normal * into * (1 + bounce);
        }

        static void Send(Collider receiver, string message, Collider other, Vector3 relative, Vector3 point, Vector3 normal)
        {
            if (!receiver || !receiver.gameObject) return;
            object argument = message.StartsWith("OnTrigger") ? other : new Collision
            {
                collider = other,
                relativeVelocity = relative,
                contacts = new[] { new ContactPoint { point = point, normal = normal } }
            };
            foreach (MonoBehaviour b in receiver.gameObject.components.OfType<MonoBehaviour>().ToList()) b.Send(message, argument);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) => Cast(origin, direction, distance, out _);

        /// <summary>The layer mask is not used: every box is on the Default layer.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask)
        {
            bool found = Cast(start, end - start, Vector3.Distance(start, end), out float t);
            // When nothing is hit, t stays at float.MaxValue, so the point lies far along the
            // line, unlike Unity, which leaves the hit empty on a miss.
            hit = new RaycastHit { point = start + Vector3.Normalize(end - start) * t };
            return found;
        }

        /// <summary>The nearest solid box along the ray, skipping a box that holds the origin.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, float distance, out float nearest)
        {
            Vector3 d = Vector3.Normalize(direction);
            nearest = float.MaxValue;
            foreach (Collider c in Colliders().Where(c => !c.isTrigger))
            {
                Vector3 p = c.transform.position, h = c.half;
                if (Math.Abs(origin.x - p.x) <= h.x && Math.Abs(origin.y - p.y) <= h.y && Math.Abs(origin.z - p.z) <= h.z) continue;
                float enter = 0, leave = distance;
                for (int k = 0; k < 3 && enter <= leave; k++)
                {
                    if (Math.Abs(d[k]) < 1e-8f)
                    {
                        if (Math.Abs(origin[k] - p[k]) > h[k]) leave = -1;
                        continue;
                    }
                    float t1 = (p[k] - h[k] - origin[k]) / d[k], t2 = (p[k] + h[k] - origin[k]) / d[k];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    leave = Math.Min(leave, Math.Max(t1, t2));
                }
                if (enter <= leave && enter < nearest) nearest = enter;
            }
            return nearest <= distance;
        }
    }
}
