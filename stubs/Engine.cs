// Stand-in for the Unity engine (UnityEngine): its player loop (messages, time, 2D trigger physics,
// coroutines, Destroy) and scene registry, with the calls that the host makes to run frames, and
// the static classes that the scripts in src/ call. Written from those calls; it is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>One frame of game time, before Time.timeScale.</summary>
        public const float Step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float until)> _coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly List<(GameObject obj, float at)> _destroys = new List<(GameObject, float)>();
        static readonly HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>The objects that are active in the hierarchy.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeInHierarchy);

        public static void AddScene(string name, Action build) => _scenes[name] = build;

        internal static void LoadScene(string name)
        {
            objects.ToList().ForEach(Remove);
            _scenes[name]();
        }

        /// <summary>Runs as many frames as fit in the given seconds of unscaled game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--)
            {
                Frame();
            }
        }

        static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => s.enabled && _started.Add(s)))
            {
                script.Call("Start");
            }
            if (Time.timeScale > 0f)
            {
                Send("FixedUpdate");
                Physics();
            }
            Send("Update");
            foreach (var coroutine in _coroutines.Where(c => c.until <= Time.time + 1e-4f).ToList())
            {
                _coroutines.Remove(coroutine);
                if (!coroutine.owner.gameObject.destroyed)
                {
                    Resume(coroutine.owner, coroutine.routine);
                }
            }
            foreach (var due in _destroys.Where(d => d.at <= Time.time + 1e-4f).ToList())
            {
                _destroys.Remove(due);
                Remove(due.obj);
            }
        }

        static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        static void Send(string message)
        {
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(_started.Contains))
            {
                // Checked at each call, as an earlier script may have turned this one off.
                if (script.enabled && script.gameObject.activeInHierarchy)
                {
                    script.Call(message);
                }
            }
        }

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter2D, or OnTriggerStay2D after that, to both
        /// sides of every overlapping pair of colliders.
        /// </summary>
        static void Physics()
        {
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                body.Step(Time.deltaTime);
            }
            List<CircleCollider2D> colliders = Live<CircleCollider2D>();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Vector3 apart = colliders[i].transform.position - colliders[j].transform.position;
                    if (apart.magnitude < colliders[i].WorldRadius + colliders[j].WorldRadius)
                    {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                string message = _touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Trigger(a, b, message);
                Trigger(b, a, message);
            }
            _touching = touching;
        }

        static void Trigger(Collider2D self, Collider2D other, string message)
        {
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (script.enabled && self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
                {
                    script.Call(message, other);
                }
            }
        }

        /// <summary>
        /// Runs the coroutine to its next yield and queues it to resume after the wait it asks for.
        /// </summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float wait = routine.Current is WaitForSeconds w ? w.seconds : 0f;
                _coroutines.Add((owner, routine, Time.time + wait));
            }
        }

        internal static void Destroy(GameObject obj, float seconds) => _destroys.Add((obj, Time.time + seconds));

        static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            objects.Remove(obj);
            obj.transform.SetParent(null);
            foreach (Transform child in obj.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime => Engine.Step * timeScale;

        /// <summary>Scaled seconds since the game began.</summary>
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Input
    {
        /// <summary>The pointer in screen pixels, origin bottom left; the host sets it.</summary>
        public static Vector3 mousePosition;
    }

    public enum CursorLockMode
    {
        None,
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }
}
