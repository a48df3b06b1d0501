// Stand-in for Unity's 2D physics, with no solver: bodies keep their settings, each physics step moves
// dynamic simulated bodies by their velocity and reports colliders that begin or stop overlapping.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints;
        public Vector2 velocity;
        public float mass = 1;
        public bool simulated = true;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (mode == ForceMode2D.Impulse ? 1 / mass : Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>
        /// A plain Collider2D takes its bounds from a renderer on itself or its children, or uses a
        /// zero-size box at its position. Unity computes the bounds from the collider's own shape.
        /// </summary>
        public virtual Bounds bounds
        {
            get
            {
                Renderer r = GetComponentInChildren<Renderer>();
                return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero);
            }
        }

        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The box is scaled but never rotated. Unity's bounds instead enclose the rotated
                // box.
                return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() { touching.Clear(); }

        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.LiveComponents<Rigidbody2D>().ToList())
            {
                // Only dynamic bodies move by their velocity in this stub, whereas Unity also
                // moves kinematic bodies by their velocity.
                if (body.bodyType != RigidbodyType2D.Dynamic || !body.simulated) continue;
                Vector2 v = body.velocity;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                body.transform.position += (Vector3)(v * Time.fixedDeltaTime);
            }
            // Sweep along x: each collider's bounds and body are read once, in the order the colliders were made.
            var colliders = Engine.LiveComponents<Collider2D>().Where(c => c.enabled)
                .Select((c, index) => (collider: c, index, bounds: c.bounds, body: c.attachedRigidbody)).OrderBy(e => e.bounds.min.x).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count && colliders[j].bounds.min.x <= colliders[i].bounds.max.x; j++)
                {
                    var first = colliders[i].index < colliders[j].index ? colliders[i] : colliders[j];
                    var second = colliders[i].index < colliders[j].index ? colliders[j] : colliders[i];
                    if (first.body == second.body || (first.body == null && second.body == null)) continue;
                    if (first.bounds.Intersects(second.bounds)) now.Add((first.collider, second.collider));
                }
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p)).ToList()) Contact(a, b, "Enter");
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)).ToList())
                if (a && b) Contact(a, b, "Exit");
            touching = now;
        }

        private static void Contact(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
            {
                if (!self || !other) continue;
                foreach (MonoBehaviour script in self.gameObject.GetComponents<MonoBehaviour>())
                {
                    // Disabled scripts get no contact messages here, unlike Unity, which sends
                    // collision and trigger events to disabled MonoBehaviours too.
                    if (!script.isActiveAndEnabled) continue;
                    if (trigger) Engine.Send(script, "OnTrigger" + phase + "2D", other);
                    else Engine.Send(script, "OnCollision" + phase + "2D", new Collision2D { collider = other });
                }
            }
        }
    }
}
