// Stand-in for the Unity engine (UnityEngine): the objects, components, vectors and rotations (about
// z only, for 2D) that the scripts in src/ call, written from those calls. It is not Unity: nothing
// is drawn, and physics goes only as far as Engine.cs needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Takes the object and its children out at the end of the frame, or after t scaled seconds.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0f) => Engine.Destroy(obj, t);

        /// <summary>
        /// Clones the object with its children and its components' field values, at the scene's
        /// root; fields that point at the original's own parts point at the clone's instead.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clones = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, null, clones);
            // Copies every instance field of the clone's scripts, private and unserialized ones
            // too, while Unity copies only serialized fields; no Awake or OnEnable runs here
            // either, whereas Unity calls them on the clone's active scripts before Instantiate
            // returns.
            foreach (KeyValuePair<Object, Object> pair in clones.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), clones));
                    }
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> clones)
        {
            var copy = new GameObject { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            clones[original] = copy;
            clones[original.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
            {
                clones[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, clones);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> clones)
        {
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), clones), i);
                }
                return copy;
            }
            return value is Object original && clones.TryGetValue(original, out Object clone) ? clone : value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public string tag = "Untagged";
        public int layer;

        public GameObject()
        {
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() => Attach(new T());

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        /// <summary>
        /// Calls the named method on every script of the object, with the value where it takes one.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Also reaches inactive objects, and a method that no script has is skipped silently;
            // Unity sends no message to inactive objects and by default logs an error when nothing
            // receives it.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                script.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object[] arguments = method?.GetParameters().Length == 1 ? new[] { value } : null;
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }

    /// <summary>
    /// 2D transform: children follow their parent's position and its rotation about z.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get; private set; }

        /// <summary>Keeps the local values, as Unity's SetParent(parent, false).</summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        float ParentAngle => parent == null ? 0f : parent.rotation.angle;

        public Vector3 position
        {
            // The parent's scale is not applied, unlike Unity, where a child's world position is
            // scaled by its parents.
            get => parent == null ? localPosition : parent.position + Turn(localPosition, ParentAngle);
            set => localPosition = parent == null ? value : Turn(value - parent.position, -ParentAngle);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0f, 0f, localRotation.angle + ParentAngle);
            set => localRotation = Quaternion.Euler(0f, 0f, value.angle - ParentAngle);
        }

        public Vector3 up => Turn(new Vector3(0f, 1f, 0f), rotation.angle);

        public Vector3 right
        {
            get => Turn(new Vector3(1f, 0f, 0f), rotation.angle);
            set => rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            float sin = (float)Math.Sin(degrees / Mathf.Rad2Deg), cos = (float)Math.Cos(degrees / Mathf.Rad2Deg);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        Vector2? _moveTo;

        public float rotation { set => transform.rotation = Quaternion.Euler(0f, 0f, value); }

        public void MovePosition(Vector2 position) => _moveTo = position;

        internal void Step(float seconds)
        {
            // No gravity and no collision response: the body moves only by velocity or
            // MovePosition, unlike a Unity dynamic Rigidbody2D, which falls under its default
            // gravity scale of 1.
            transform.position = _moveTo ?? (Vector2)transform.position + linearVelocity * seconds;
            _moveTo = null;
        }
    }

    public class Collider2D : Component
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y));
    }

    /// <summary>Orthographic camera over a screen of Screen.width by Screen.height pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return transform.position + new Vector3((position.x / Screen.width * 2f - 1f) * halfWidth, (position.y / Screen.height * 2f - 1f) * orthographicSize, 0f);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600 here, unlike Unity, where Screen.width and Screen.height report the
        /// current window.
        /// </summary>
        public const int width = 800, height = 600;
    }

    public class SerializeField : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public Vector2 normalized => ((Vector3)this).normalized;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00})");
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : new Vector3();

        public void Normalize() => this = normalized;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>A rotation about z, the only one a 2D game makes.</summary>
    public struct Quaternion
    {
        internal float angle;

        public static Quaternion identity => new Quaternion();
        public Vector3 eulerAngles => new Vector3(0f, 0f, (angle % 360f + 360f) % 360f);

        /// <summary>
        /// Only z is kept and x and y are ignored, unlike Unity's Euler, which rotates about all
        /// three axes.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;

        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max) => _random.Next(min, max);
    }
}
