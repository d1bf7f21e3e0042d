// Stand-in for the Unity engine (UnityEngine): not Unity. Only the members that the project's
// scripts call, doing what they do in Unity closely enough for the scripts to run outside it.
// The engine's own part of a frame (Start, Update, coroutines) and its assets live in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object other && this == other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Copies a GameObject with its components and children; references to objects of the
        /// copied hierarchy point at their copies.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            // Unlike Unity, whose Instantiate also accepts a Component (copying its GameObject and
            // returning the copied component), this cast makes any argument other than a
            // GameObject throw InvalidCastException.
            var source = (GameObject)original;
            var copy = new GameObject(source.name + "(Clone)");
            CopyInto(source, copy);
            return copy;
        }

        /// <summary>
        /// Makes target a copy of source, keeping target's name and its components of the same
        /// types; its other components and children are destroyed.
        /// </summary>
        internal static void CopyInto(GameObject source, GameObject target)
        {
            var map = new Dictionary<Object, Object>();
            var old = target.components.ToList();
            foreach (Transform child in target.transform.children.ToArray())
            {
                DestroyImmediate(child.gameObject);
            }
            Build(source, target, map);
            foreach (Component component in old.Where(c => !map.ContainsValue(c)))
            {
                DestroyImmediate(component);
            }
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
                    }
                }
            }
        }

        private static void Build(GameObject source, GameObject target, Dictionary<Object, Object> map)
        {
            map[source] = target;
            target.activeSelf = source.activeSelf;
            foreach (Component component in source.components)
            {
                map[component] = target.components.FirstOrDefault(c => c.GetType() == component.GetType() && !map.ContainsValue(c))
                    ?? target.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                var childCopy = new GameObject(child.name);
                childCopy.transform.parent = target.transform;
                Build(child.gameObject, childCopy, map);
            }
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
            {
                return copy;
            }
            return value is GUIContent || value is GUIStyle || value is RectOffset || value is Material
                ? memberwiseClone.Invoke(value, null) : value;
        }

        /// <summary>
        /// Unity destroys the object only at the end of the current frame; this stub destroys it at
        /// once, so it compares equal to null immediately.
        /// </summary>
        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    DestroyImmediate(child.gameObject);
                }
                gameObject.components.ForEach(c => c.destroyed = true);
                Host.objects.Remove(gameObject);
            }
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public void SetActive(bool value)
        {
            // Only sets the flag; Unity also calls OnEnable or OnDisable on the object's
            // behaviours, which this stub never does.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            return !includeInactive && !activeSelf ? Enumerable.Empty<T>()
                : components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.InChildren<T>(includeInactive)));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return gameObject.InChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.InChildren<T>(includeInactive).ToArray(); }
    }

    public class Transform : Component
    {
        private Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                m_parent?.children.Remove(this);
                m_parent = value;
                m_parent?.children.Add(this);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield now, then one step a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Runs the first step at once, as Unity does, but Host.Frame then advances the routine
            // once per frame whatever it yields; a yielded WaitForSeconds or nested routine does
            // not delay it here, unlike in Unity.
            if (routine.MoveNext())
            {
                Host.coroutines.Add(Tuple.Create(this, routine));
            }
        }
    }

    public class GUIText : Behaviour
    {
        public string text;
        public Material material = new Material();
    }

    public class Material
    {
        public Color color;
    }

    public class HideInInspector : Attribute
    {
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public Vector2 center { get { return new Vector2(x + width / 2, y + height / 2); } }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 min { get { return new Vector3(center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2); } }
        public Vector3 max { get { return new Vector3(center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2); } }

        public void Encapsulate(Bounds b)
        {
            Vector3 lo = new Vector3(Math.Min(min.x, b.min.x), Math.Min(min.y, b.min.y), Math.Min(min.z, b.min.z));
            Vector3 hi = new Vector3(Math.Max(max.x, b.max.x), Math.Max(max.y, b.max.y), Math.Max(max.z, b.max.z));
            center = new Vector3((lo.x + hi.x) / 2, (lo.y + hi.y) / 2, (lo.z + hi.z) / 2);
            size = new Vector3(hi.x - lo.x, hi.y - lo.y, hi.z - lo.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color green { get { return new Color(0, 1, 0); } }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class GUIContent
    {
        public string text;
    }

    public class GUIStyle
    {
        /// <summary>
        /// No font here: every character advances CharWidth and the text is one LineHeight tall.
        /// </summary>
        public const float CharWidth = 8, LineHeight = 16;

        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2((content.text ?? string.Empty).Length * CharWidth, LineHeight);
        }
    }

    public static class GUI
    {
        public static Color color = Color.white;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Debug
    {
        /// <summary>
        /// In Unity this is a read-only property; here it is a writable field, so tests can switch
        /// release behaviour on and off.
        /// </summary>
        public static bool isDebugBuild = true;
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static float Range(float min, float max)
        {
            // NextDouble is below 1, so max itself is never returned, unlike Unity's float Range,
            // which can return max.
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Host.assets.TryGetValue(path, out GameObject asset);
            return asset;
        }
    }
}
