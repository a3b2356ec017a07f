// Stand-in for the Unity engine's cameras and physics: orthographic cameras that look along +z,
// box colliders without rotation or scale, Physics.Raycast, and the trigger and collision
// messages sent when two boxes begin to overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            // Any camera tagged MainCamera is returned here, enabled or not, while Unity's
            // Camera.main gives only an enabled one.
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }

        public Vector3 ScreenToViewportPoint(Vector3 point) { return new Vector3(point.x / Screen.width, point.y / Screen.height, point.z); }

        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (point.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (point.y - 0.5f) * 2 * orthographicSize, c.z + point.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (position.y - c.y) / (2 * orthographicSize) + 0.5f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 point)
        {
            Vector3 origin = ViewportToWorldPoint(ScreenToViewportPoint(point));
            return new Ray(new Vector3(origin.x, origin.y, transform.position.z), Vector3.forward);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal Vector3 Min { get { return transform.position - size / 2; } }
        internal Vector3 Max { get { return transform.position + size / 2; } }

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 a = Min, b = Max, c = other.Min, d = other.Max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }
    }

    public static class Physics
    {
        private static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Reset() { touching.Clear(); }

        private static List<BoxCollider> Boxes() { return Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled).ToList(); }

        /// <summary>
        /// A ray that starts inside a box hits it here at distance 0, since enter begins at 0,
        /// whereas Unity's Physics.Raycast does not report a collider that contains the ray's
        /// origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float nearest = maxDistance;
            foreach (BoxCollider box in Boxes())
            {
                float enter = 0, exit = maxDistance;
                Vector3 min = box.Min, max = box.Max;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    if (System.Math.Abs(d[i]) < 1e-6f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) { enter = exit + 1; }
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                    exit = System.Math.Min(exit, System.Math.Max(t1, t2));
                }
                if (enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hit = new RaycastHit { point = ray.origin + ray.direction * enter, collider = box };
                }
            }
            return hit.collider != null;
        }

        /// <summary>Sends the enter messages for each pair of boxes that began to overlap.</summary>
        internal static void Step()
        {
            // Here two boxes get trigger or collision messages with no Rigidbody on either, which
            // Unity requires on at least one of the pair, and only enter messages are ever sent:
            // Unity also sends stay and exit messages.
            List<BoxCollider> boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (boxes[i].gameObject != boxes[j].gameObject && boxes[i].Overlaps(boxes[j])) { now.Add((boxes[i], boxes[j])); }
                }
            }
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject, collider = b });
                    Tell(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject, collider = a });
                }
            }
            touching = now;
        }

        private static void Tell(Collider to, string message, object argument)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awake && b.Running) { Host.Send(b, message, argument); }
            }
        }
    }
}
