// Stand-in for the Unity engine: 2D physics queries and trigger messages (Physics2D, Collider2D, CircleCollider2D,
// BoxCollider2D, RaycastHit2D) and the 3D query the code makes (Physics.SphereCast, Collider, RaycastHit).
//
// Shapes lie in the XY plane. A collider takes part while it is enabled, not destroyed and its object is active in
// the hierarchy. Circle: centre transform.TransformPoint(offset), radius * max(|lossyScale.x|, |lossyScale.y|).
// Box: centre the same, size * |lossyScale|, axis-aligned (the object's rotation is ignored).
// Physics2D.CircleCastAll tests the circle at origin (distance 0 = overlap test), or swept along direction in steps
// of half the radius; a collider counts when (1 << gameObject.layer) & layerMask is not 0; hits in creation order.
// Triggers: each frame (Frames.BeforeUpdate) every overlapping pair where at least one collider isTrigger and that
// did not overlap in the previous frame gets OnTriggerEnter2D(other) on both objects (SendMessage, no receiver
// required). The code adds no Rigidbody2D, so Unity's "one side has a body" rule is left out.
// 3D: src declares no 3D collider type (the fish carry 2D colliders, which Unity's 3D physics does not see), so the
// 3D world is empty and Physics.SphereCast reports no hit, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static readonly List<Collider2D> s_All = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        public bool isTrigger;
        public Vector2 offset;

        protected Collider2D()
        {
            s_All.Add(this);
            Frames.BeforeUpdate -= SendTriggers; // Frames.Reset clears the event
            Frames.BeforeUpdate += SendTriggers;
        }

        // The colliders taking part now, in creation order.
        internal static List<Collider2D> Live()
        {
            s_All.RemoveAll(c => c.m_Destroyed);
            return s_All.FindAll(c => c.m_Enabled && c.m_GameObject != null && c.m_GameObject.activeInHierarchy);
        }

        internal Vector2 Centre()
        {
            return transform.TransformPoint(offset);
        }

        internal Vector2 Scale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(MathF.Abs(s.x), MathF.Abs(s.y));
        }

        // Circle radius, or 0 for a box.
        internal virtual float WorldRadius()
        {
            return 0f;
        }

        // Box half size (for a circle: unused).
        internal virtual Vector2 WorldHalfSize()
        {
            return Vector2.zero;
        }

        internal bool OverlapsCircle(Vector2 c, float r)
        {
            Vector2 p = Centre();
            float wr = WorldRadius();
            if (!(this is BoxCollider2D))
            {
                return (p - c).sqrMagnitude <= (wr + r) * (wr + r);
            }
            Vector2 h = WorldHalfSize();
            float dx = MathF.Max(MathF.Abs(c.x - p.x) - h.x, 0f);
            float dy = MathF.Max(MathF.Abs(c.y - p.y) - h.y, 0f);
            return dx * dx + dy * dy <= r * r;
        }

        internal bool Overlaps(Collider2D other)
        {
            if (!(other is BoxCollider2D))
            {
                return OverlapsCircle(other.Centre(), other.WorldRadius());
            }
            if (!(this is BoxCollider2D))
            {
                return other.OverlapsCircle(Centre(), WorldRadius());
            }
            Vector2 d = Centre() - other.Centre();
            Vector2 h = WorldHalfSize() + other.WorldHalfSize();
            return MathF.Abs(d.x) <= h.x && MathF.Abs(d.y) <= h.y;
        }

        static void SendTriggers()
        {
            List<Collider2D> live = Live();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i];
                    Collider2D b = live[j];
                    if ((a.isTrigger || b.isTrigger) && a.m_GameObject != b.m_GameObject && a.Overlaps(b))
                    {
                        now.Add((a, b));
                        if (!s_Touching.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            s_Touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                // A message may have destroyed or switched off either side.
                if (a.Taking() && b.Taking())
                {
                    a.m_GameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                }
                if (a.Taking() && b.Taking())
                {
                    b.m_GameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        bool Taking()
        {
            return !m_Destroyed && m_Enabled && m_GameObject.activeInHierarchy;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius()
        {
            Vector2 s = Scale();
            return radius * MathF.Max(s.x, s.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 WorldHalfSize()
        {
            Vector2 s = Scale();
            return new Vector2(size.x * s.x * 0.5f, size.y * s.y * 0.5f);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            float len = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 dir = len > 0f ? direction / len : Vector2.zero;
            int steps = distance > 0f && len > 0f ? (int)MathF.Ceiling(distance / MathF.Max(radius * 0.5f, 0.01f)) : 0;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Collider2D.Live())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                for (int i = 0; i <= steps; i++)
                {
                    float t = steps == 0 ? 0f : distance * i / steps;
                    if (c.OverlapsCircle(origin + dir * t, radius))
                    {
                        RaycastHit2D hit = new RaycastHit2D();
                        hit.collider = c;
                        hits.Add(hit);
                        break;
                    }
                }
            }
            return hits.ToArray();
        }
    }

    // The base of Unity's 3D colliders; src names no concrete one (see the header).
    public class Collider : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
