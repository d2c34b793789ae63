// Stand-in for the Unity engine (not the real thing): colliders as axis-aligned boxes around their
// transform, trigger messages, raycasts, the character controller and navigation agents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity physics with boxes aligned to the world axes. On each fixed step,
    /// Physics.Step pairs the live colliders and sends trigger messages up their parent chains.
    /// Raycasts test the same boxes, and NavMeshAgent.StepAll walks each agent straight toward its
    /// target.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box ignores the transform's rotation, whereas Unity's bounds enclose the rotated
        /// box.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public sealed class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;

        public override Bounds bounds { get { return new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2)); } }

        /// <summary>
        /// Moves by the full motion without colliding or sliding and returns nothing, unlike Unity,
        /// which stops at colliders and returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion) { transform.position += motion; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        // Touching pairs by their instance ids (lower first), so destroyed colliders stay apart.
        static Dictionary<long, Tuple<Collider, Collider>> touching = new Dictionary<long, Tuple<Collider, Collider>>();

        static readonly HashSet<int> ignored = new HashSet<int>();

        internal static void Reset() { touching.Clear(); ignored.Clear(); }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add(layer1 * 32 + layer2);
            ignored.Add(layer2 * 32 + layer1);
        }

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider && ((Collider)c).enabled && !c.destroyed) list.Add((Collider)c);
            }
            return list;
        }

        /// <summary>
        /// The fixed step's trigger pass: pairs where exactly one collider is a trigger and the boxes
        /// overlap get Enter, then Stay, then Exit when they part or one goes away.
        /// </summary>
        internal static void Step()
        {
            List<Collider> live = Live();
            var now = new Dictionary<long, Tuple<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.isTrigger == b.isTrigger || a.transform.root == b.transform.root) continue;
                    if (ignored.Contains(a.gameObject.layer * 32 + b.gameObject.layer)) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    if (a.id > b.id) { Collider s = a; a = b; b = s; }
                    now[(long)a.id << 32 | (uint)b.id] = Tuple.Create(a, b);
                }
            }
            foreach (var pair in now)
                Send(pair.Value, touching.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching)
                if (!now.ContainsKey(pair.Key)) Send(pair.Value, "OnTriggerExit");
            touching = now;
        }

        static void Send(Tuple<Collider, Collider> pair, string message)
        {
            SendUp(pair.Item1, pair.Item2, message);
            SendUp(pair.Item2, pair.Item1, message);
        }

        // To the collider's object and its parents, as a rigidbody on the root would receive it.
        static void SendUp(Collider self, Collider other, string message)
        {
            if (self.destroyed) return;
            for (Transform t = self.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) return;
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour) Engine.Call((MonoBehaviour)c, message, other);
            }
        }

        static bool Hit(Ray ray, Bounds b, float maxDistance, out float distance)
        {
            distance = 0;
            float tmin = 0, tmax = maxDistance;
            Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
            bool inside = true;
            for (int k = 0; k < 3; k++)
            {
                if (os[k] < los[k] || os[k] > his[k]) inside = false;
                if (Math.Abs(ds[k]) < 1e-8f)
                {
                    if (os[k] < los[k] || os[k] > his[k]) return false;
                    continue;
                }
                float t1 = (los[k] - os[k]) / ds[k], t2 = (his[k] - os[k]) / ds[k];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            // As in Unity, a ray starting inside a collider does not hit it.
            distance = tmin;
            return !inside;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live())
            {
                float d;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Hit(ray, c.bounds, distance, out d))
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, distance, DefaultRaycastLayers);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public static int GetNavMeshLayerFromName(string layerName) { return layerName == "Default" ? 0 : -1; }

        /// <summary>The whole floor is walkable, so the nearest point is the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;
        bool hasDestination, stopped;
        public Vector3 velocity { get; private set; }

        /// <summary>
        /// Always succeeds without a path search, and the agent then moves in a straight line at
        /// full speed with no acceleration or stopping distance, unlike Unity's NavMeshAgent.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }
        public void Stop(bool stopUpdates) { stopped = true; velocity = Vector3.zero; }
        public void Resume() { stopped = false; }

        /// <summary>Each frame an enabled, unstopped agent walks straight at its destination and faces it.</summary>
        internal static void StepAll()
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                NavMeshAgent agent = go.GetComponent<NavMeshAgent>();
                if (agent != null) agent.Move();
            }
        }

        void Move()
        {
            if (!enabled || stopped || !hasDestination || Engine.deltaTime <= 0)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 from = transform.position;
            Vector3 target = new Vector3(destination.x, from.y, destination.z);
            Vector3 to = Vector3.MoveTowards(from, target, speed * Engine.deltaTime);
            velocity = (to - from) / Engine.deltaTime;
            transform.position = to;
            if ((target - from).sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(target - from);
        }
    }
}
