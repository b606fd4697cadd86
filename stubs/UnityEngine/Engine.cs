// Stand-in for the Unity engine (not Unity's code): the calls that only the host makes — scenes,
// prefabs, input and the frame — and the engine's own work behind the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>(), kept = new List<GameObject>();
        internal static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Scene activeScene;
        internal static string pendingScene;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(GameObject target, float due)> doomed = new List<(GameObject, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static float clock;
        static int sceneCount;

        const float Gravity = 9.81f;

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        // An object outside every scene, to be copied by Instantiate.
        public static GameObject Prefab(string name) => new GameObject(name, false);

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, false);
            child.transform.parentTransform = parent.transform;
            parent.transform.children.Add(child.transform);
            return child;
        }

        // Clears everything, kept objects too, and loads the first scene; the same input plays the same.
        public static void Start(string sceneName)
        {
            Random.generator = new System.Random(1);
            foreach (GameObject g in kept.ToList()) Kill(g);
            doomed.Clear();
            held.Clear();
            heldBefore.Clear();
            axes.Clear();
            Load(sceneName);
        }

        public static void SetInput(IEnumerable<string> keys, IDictionary<string, float> axisValues)
        {
            held = new HashSet<string>(keys);
            axes = new Dictionary<string, float>(axisValues);
        }

        public static IEnumerable<GameObject> Objects(bool activeOnly = false) => kept.Concat(roots).ToList().SelectMany(r => Walk(r, activeOnly));

        // The first object, active or not, whose path ends with these names.
        public static GameObject Lookup(string path) => Find(path, false);

        // Start on every new behaviour, Update on every started one, the physics step, due destroys,
        // then a pending scene load.
        public static void Frame(float deltaTime)
        {
            // Awake, OnEnable, FixedUpdate and LateUpdate are never sent here, though Unity sends
            // each of them to scripts that define them.
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            List<GameObject> live = Objects(true).ToList();
            foreach (GameObject g in live)
            {
                g.awake = true;
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.enabled && !b.started).ToList())
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (GameObject g in live)
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                    if (b.enabled && b.started && g.activeInHierarchy) Send(b, "Update");
            // Physics runs once a frame, after Update, with the frame's own delta. Unity steps
            // physics at a fixed rate before Update.
            Step(deltaTime);
            foreach (var d in doomed.Where(d => d.due <= clock).ToList())
            {
                doomed.Remove(d);
                // No OnDestroy message reaches the scripts of a destroyed object, unlike Unity,
                // which sends one.
                Kill(d.target);
            }
            heldBefore = new HashSet<string>(held);
            if (pendingScene != null) Load(pendingScene);
        }

        static void Load(string sceneName)
        {
            pendingScene = null;
            foreach (GameObject g in roots.ToList()) Kill(g);
            touching.Clear();
            activeScene = new Scene { name = sceneName, handle = ++sceneCount };
            if (!builders.TryGetValue(sceneName, out Action build)) throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            build();
        }

        static IEnumerable<GameObject> Walk(GameObject g, bool activeOnly)
        {
            if (activeOnly && !g.active) yield break;
            yield return g;
            foreach (Transform child in g.transform.children.ToList())
                foreach (GameObject d in Walk(child.gameObject, activeOnly)) yield return d;
        }

        internal static GameObject Find(string path, bool activeOnly)
        {
            string[] names = path.Split('/');
            return Objects(activeOnly).FirstOrDefault(g =>
            {
                Transform t = g.transform;
                for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                    if (t == null || t.gameObject.name != names[i]) return false;
                return true;
            });
        }

        internal static IEnumerable<Collider> Colliders(bool awakeOnly) =>
            Objects(true).Where(g => g.awake || !awakeOnly).SelectMany(g => g.components.OfType<Collider>());

        internal static void Keep(GameObject g)
        {
            if (roots.Remove(g)) kept.Add(g);
        }

        internal static void Unkeep(GameObject g)
        {
            if (kept.Remove(g)) roots.Add(g);
        }

        internal static void Destroy(GameObject g, float seconds) => doomed.Add((g, clock + seconds));

        static void Kill(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToList()) Kill(child.gameObject);
            g.destroyed = true;
            g.transform.parent?.children.Remove(g.transform);
            roots.Remove(g);
            kept.Remove(g);
        }

        // Copies an object with its children and components; references inside the copied tree are
        // pointed at the copies, as Unity does.
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>()) Relink(c, map);
            roots.Add(copy);
            return copy;
        }

        static GameObject Clone(GameObject g, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject c = parent == null ? new GameObject(g.name, false) : Child(parent, g.name);
            c.tag = g.tag;
            c.layer = g.layer;
            c.active = g.active;
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            c.transform.localScale = g.transform.localScale;
            map[g] = c;
            map[g.transform] = c.transform;
            foreach (Component component in g.components)
            {
                // MemberwiseClone copies every field, private and non-serialized ones too. Unity's
                // Instantiate copies only serialized fields and leaves the rest at their initial
                // values.
                Component k = component.Copy();
                k.gameObject = c;
                if (k is MonoBehaviour m) m.started = false;
                c.components.Add(k);
                map[component] = k;
            }
            foreach (Transform child in g.transform.children) Clone(child.gameObject, c, map);
            return c;
        }

        static void Relink(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    // Every Material that a copied component holds, a script's own field included,
                    // becomes a new copy. Unity's Instantiate keeps such a field pointing at the
                    // same material.
                    if (value is Material material) f.SetValue(c, material.Copy());
                    else if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is Array array)
                    {
                        // Only arrays are remapped: references inside a List stay pointed at the
                        // originals. Unity remaps references inside serialized lists as well.
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
        }

        // Rigidbodies move by their velocity, which their drag slows, fall and stop on the ground at y = 0;
        // colliders that start to overlap, one of them with a rigidbody, are told so.
        static void Step(float deltaTime)
        {
            // Bodies stop at y = 0 whether or not any collider lies there, unlike Unity, where a
            // falling body only stops when it meets a collider.
            foreach (Rigidbody body in Objects(true).Where(g => g.awake).SelectMany(g => g.components.OfType<Rigidbody>()))
            {
                Vector3 p = body.transform.position;
                if (p.y > 0 || body.velocity.y > 0) body.velocity.y -= Gravity * deltaTime;
                body.velocity *= Math.Max(0, 1 - body.drag * deltaTime);
                p += body.velocity * deltaTime;
                if (p.y < 0)
                {
                    p.y = 0;
                    if (body.velocity.y < 0) body.velocity.y = 0;
                }
                body.transform.position = p;
            }

            // Each collider is tested as a sphere of worldRadius around its object's position.
            // Solid colliders that overlap are never pushed apart, and no Stay or Exit message is
            // sent. Unity uses each collider's shape, separates solids and sends those messages.
            List<Collider> colliders = Colliders(true).ToList();
            bool[] moves = colliders.Select(c => c.GetComponent<Rigidbody>() != null).ToArray();
            Vector3[] centres = colliders.Select(c => c.transform.position).ToArray();
            float[] radii = colliders.Select(c => c.worldRadius).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var started = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!moves[i] && !moves[j] || a.gameObject == b.gameObject || (centres[i] - centres[j]).magnitude >= radii[i] + radii[j]) continue;
                    var pair = touching.Contains((b, a)) ? (b, a) : (a, b);
                    now.Add(pair);
                    if (!touching.Contains(pair)) started.Add(pair);
                }
            touching = now;
            foreach (var (a, b) in started)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a.gameObject, "OnTriggerEnter", b);
                    SendAll(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
        }

        static void SendAll(GameObject g, string message, object argument)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, message, argument);
        }

        // Calls a script's message method, public or not; an exception is reported and the frame goes on.
        static void Send(MonoBehaviour b, string message, params object[] arguments)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
                messages[(b.GetType(), message)] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(b, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + b.GetType().Name + "." + message + ")");
            }
        }
    }
}
