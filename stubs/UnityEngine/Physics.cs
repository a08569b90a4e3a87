// Stand-in for the Unity engine, not the engine: bodies that fall and move, circle colliders that report
// when they start to overlap. There is no bounce.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        public float drag;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // A force acts over one step.
        public void AddForce(Vector2 force)
        {
            velocity += force * (Engine.Step / mass);
        }
    }

    /// <summary>
    /// Here every collider is a circle with its own radius; in Unity, Collider2D has no radius and
    /// the shape comes from subclasses such as CircleCollider2D.
    /// </summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;

        /// <summary>
        /// This stub finds only a Rigidbody2D on the collider's own object; Unity's
        /// attachedRigidbody also finds one on a parent.
        /// </summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponent<Rigidbody2D>(); }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate()
        {
            var live = Engine.Live();
            foreach (var body in live.OfType<Rigidbody2D>())
            {
                body.velocity = (body.velocity + gravity * (body.gravityScale * Engine.Step)) * (1 / (1 + body.drag * Engine.Step));
                body.position += body.velocity * Engine.Step;
            }
            var colliders = live.OfType<Collider2D>().ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    Vector2 p = a.transform.position, q = b.transform.position;
                    var reach = a.radius + b.radius;
                    if ((a.attachedRigidbody != null || b.attachedRigidbody != null) && (p.x - q.x) * (p.x - q.x) + (p.y - q.y) * (p.y - q.y) < reach * reach)
                    {
                        touching.Add((a, b));
                    }
                }
            }
            // An object already being destroyed takes no further contact this step.
            foreach (var (a, b) in touching.Where(pair => !contacts.Contains(pair)).ToList())
            {
                if (Engine.dying.Contains(a.gameObject) || Engine.dying.Contains(b.gameObject))
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    Engine.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
            contacts = touching;
        }
    }
}
