// Stand-in for the Unity engine: plain 2D physics. Bodies move by MovePosition, velocity and
// gravity in the fixed step; hinge joints pin a body's anchor to the connected body; circles that
// begin to overlap, one of them on a simulated body, send OnTriggerEnter2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool simulated = true;
        private bool sleeping;
        private Vector2? target;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void MovePosition(Vector2 position)
        {
            target = position;
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
            sleeping = false;
        }

        public void Sleep()
        {
            sleeping = true;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        internal void Step(float dt)
        {
            if (!simulated)
            {
                target = null;
                return;
            }
            if (target.HasValue)
            {
                position = target.Value;
                target = null;
                return;
            }
            if (sleeping) return;
            velocity += Physics2D.gravity * gravityScale * dt;
            if (velocity != Vector2.zero) position += velocity * dt;
            if (angularVelocity != 0f) transform.Rotate(0f, 0f, angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body) return body;
                }
                return null;
            }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }

        internal virtual void FitToSprite()
        {
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(transform.TransformPoint(offset), new Vector3(r * 2f, r * 2f, 0f));
            }
        }

        internal override void FitToSprite()
        {
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            if (!sprite || !sprite.sprite) return;
            Bounds local = sprite.sprite.bounds;
            offset = local.center;
            radius = Mathf.Max(local.extents.x, local.extents.y);
        }
    }

    public class HingeJoint2D : Behaviour
    {
        public Vector2 anchor;
        private Rigidbody2D connected;
        private Vector2 connectedAnchor;
        private bool configured;

        public Rigidbody2D connectedBody
        {
            get { return connected; }
            set
            {
                connected = value;
                configured = false;
            }
        }

        /// <summary>
        /// Solve moves the body straight onto the pinned point and sets its velocity to zero.
        /// Unity's joint solver applies constraint impulses instead.
        /// </summary>
        internal void Solve()
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (!enabled || !connected || !body)
            {
                configured = false;
                return;
            }
            Vector2 anchorWorld = transform.TransformPoint(anchor);
            if (!configured)
            {
                connectedAnchor = connected.transform.InverseTransformPoint(anchorWorld);
                configured = true;
            }
            Vector2 pinned = connected.transform.TransformPoint(connectedAnchor);
            body.position += pinned - anchorWorld;
            body.velocity = Vector2.zero;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        private static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        /// <summary>
        /// Only circle colliders are tested, and every new overlap sends OnTriggerEnter2D, even
        /// without an isTrigger flag. No Stay, Exit or OnCollisionEnter2D messages are ever sent,
        /// unlike Unity's physics messages.
        /// </summary>
        internal static void Simulate(float dt, List<Component> components)
        {
            List<CircleCollider2D> circles = new List<CircleCollider2D>();
            foreach (Component c in components)
            {
                if (c is Rigidbody2D body) body.Step(dt);
            }
            foreach (Component c in components)
            {
                if (c is HingeJoint2D joint) joint.Solve();
                else if (c is CircleCollider2D circle && circle.enabled) circles.Add(circle);
            }
            HashSet<(CircleCollider2D, CircleCollider2D)> now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < circles.Count; i++)
            {
                CircleCollider2D a = circles[i];
                Rigidbody2D bodyA = a.attachedRigidbody;
                Vector2 centerA = a.bounds.center;
                for (int j = i + 1; j < circles.Count; j++)
                {
                    CircleCollider2D b = circles[j];
                    Rigidbody2D bodyB = b.attachedRigidbody;
                    if (bodyA == bodyB && bodyA) continue;
                    if (!(bodyA && bodyA.simulated) && !(bodyB && bodyB.simulated)) continue;
                    float reach = a.WorldRadius + b.WorldRadius;
                    if ((centerA - (Vector2)b.bounds.center).magnitude > reach) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Notify(a, bodyA, b);
                    Notify(b, bodyB, a);
                }
            }
            touching = now;
        }

        private static void Notify(Collider2D collider, Rigidbody2D body, Collider2D other)
        {
            if (!collider || !other) return;
            Host.SendToObject(collider.gameObject, "OnTriggerEnter2D", other);
            if (body && body.gameObject != collider.gameObject) Host.SendToObject(body.gameObject, "OnTriggerEnter2D", other);
        }
    }
}
