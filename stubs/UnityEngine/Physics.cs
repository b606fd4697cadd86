// Stand-in for the Unity engine (not Unity's code): rigidbodies, sphere colliders and the queries
// that the game's scripts make. The engine's frame moves and collides them (Engine.Step).
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once in this stub, and Force is scaled by Time.deltaTime. Unity
            // instead gathers added forces and applies them in its next physics step over the
            // fixed timestep, so there velocity read right after this call still shows the old
            // value.
            velocity += mode switch
            {
                ForceMode.Force => force * Time.deltaTime / mass,
                ForceMode.Acceleration => force * Time.deltaTime,
                ForceMode.Impulse => force / mass,
                _ => force,
            };
        }
    }

    // Every collider is a sphere around its object's position, its radius scaled with the object.
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;

        internal float worldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        static bool InMask(Collider c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Engine.Colliders(false).Where(c => InMask(c, layerMask) && (c.transform.position - position).magnitude < radius + c.worldRadius).ToArray();

        // The nearest sphere that the ray enters within maxDistance; spheres that hold its origin are not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (Collider c in Engine.Colliders(false).Where(c => InMask(c, layerMask)))
            {
                Vector3 fromCentre = ray.origin - c.transform.position;
                float r = c.worldRadius, b = Vector3.Dot(fromCentre, ray.direction), inside = fromCentre.sqrMagnitude - r * r;
                if (inside <= 0 || b * b - inside < 0) continue;
                float distance = -b - MathF.Sqrt(b * b - inside);
                if (distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.transform = c.transform;
                }
            }
            return hitInfo.transform != null;
        }
    }
}
