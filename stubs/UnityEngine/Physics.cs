// Stands in for the Unity engine: 2D bodies, circle colliders and overlap queries; no collision solving.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        Vector2 force;

        /// <summary>Force acts over the next fixed step; an impulse changes the velocity at once.</summary>
        public void AddForce(Vector2 value, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += value * (1 / mass);
            else force += value;
        }

        internal void Step(float dt)
        {
            velocity += force * (dt / mass) + new Vector2(0, -9.81f) * (gravityScale * dt);
            force = new Vector2(0, 0);
            transform.position += (Vector3)(velocity * dt);
        }
    }

    /// <summary>Queries see a collider where it stood at the last fixed step or when it was activated.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Vector2 place;

        internal override void Activated() => place = transform.position;
        internal virtual float Reach => 0;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Reach => radius * Mathf.Abs(transform.localScale.x);
    }

    public static class Physics2D
    {
        /// <summary>
        /// Writes the enabled colliders of active objects that reach into the circle to
        /// results[0..n-1] and leaves the rest of the array as it was.
        /// </summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = ~4)
        {
            int count = 0;
            foreach (Collider2D c in Engine.components.OfType<Collider2D>())
            {
                if (count == results.Length) break;
                if (c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Vector2.Distance(point, c.place) <= radius + c.Reach)
                    results[count++] = c;
            }
            return count;
        }
    }

    public static class LayerMask
    {
        /// <summary>The layer names of the project's settings (Engine.LayerNames); -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName) => System.Array.IndexOf(Engine.LayerNames, layerName);
    }
}
