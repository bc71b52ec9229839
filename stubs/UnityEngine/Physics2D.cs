// Stand-in for Unity's 2D physics: colliders as world-space shapes, Physics2D.Raycast as a point query
// (the zero-direction form the game uses), and Rigidbody2D spinning its object under torque and drag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>Whether the world point lies in the shape.</summary>
        internal abstract bool Contains(Vector2 local, Vector3 scale);

        internal bool ContainsWorld(Vector2 p)
        {
            Vector2 local = transform.InverseTransformPoint(p);
            return Contains(local - offset, transform.lossyScale);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override bool Contains(Vector2 l, Vector3 s) => Mathf.Abs(l.x) <= size.x / 2 && Mathf.Abs(l.y) <= size.y / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Contains(Vector2 l, Vector3 s) => new Vector2(l.x * s.x, l.y * s.y).magnitude <= radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override bool Contains(Vector2 l, Vector3 s)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
                if ((points[i].y > l.y) != (points[j].y > l.y) &&
                    l.x < (points[j].x - points[i].x) * (l.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
                    inside = !inside;
            return inside;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public float edgeRadius;
        internal override bool Contains(Vector2 l, Vector3 s)
        {
            Vector2 p = new Vector2(l.x * s.x, l.y * s.y);
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 a = new Vector2(points[i].x * s.x, points[i].y * s.y), b = new Vector2(points[i + 1].x * s.x, points[i + 1].y * s.y);
                Vector2 ab = b - a;
                float t = ab.magnitude < 1e-6f ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / Vector2.Dot(ab, ab));
                if (Vector2.Distance(p, a + ab * t) <= edgeRadius) return true;
            }
            return false;
        }
    }

    public class Rigidbody2D : Component
    {
        public float angularVelocity;
        public float angularDrag = 0.05f;
        public float inertia = 1;
        float still;

        /// <summary>As in Unity, a force wakes a sleeping body.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            still = 0;
            angularVelocity += torque / inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        }

        /// <summary>One physics step: drag as Box2D applies it, the turn, and sleep below 2 degrees a second.</summary>
        internal void Step(float dt)
        {
            angularVelocity *= 1f / (1f + dt * angularDrag);
            transform.rotation = transform.rotation * Quaternion.Euler(0, 0, angularVelocity * dt);
            still = Mathf.Abs(angularVelocity) < 2f ? still + dt : 0;
            if (still >= 0.5f) angularVelocity = 0;
        }
    }

    public class Collision2D
    {
        public Vector2 relativeVelocity;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>The first enabled collider on a layer in the mask that holds the origin: nearest in z, then topmost in the scene.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var hits = Scene.Walk(false).Reverse().SelectMany(g => g.components.OfType<Collider2D>())
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.ContainsWorld(origin))
                .OrderBy(c => c.transform.position.z);
            return new RaycastHit2D { collider = hits.FirstOrDefault() };
        }
    }
}
