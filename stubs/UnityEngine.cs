// Stand-in for the Unity engine, not the engine itself: only the UnityEngine members that the
// scripts of src/ and the example call, written from those callers. Engine is the stand-in's own:
// the scene's root objects and the frame that the example runs as the engine's loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Copies a prefab with its children and components into the scene.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).Copy(original.name + "(Clone)");
            // The rotation argument is ignored here, unlike Unity, which applies it; the cast also
            // throws for a Component original, where Unity would clone that component's
            // GameObject.
            copy.transform.position = position;
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.Destroyed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(RectTransform));
            Engine.Roots.Add(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes in this stub: unlike Unity, no OnEnable or OnDisable runs, and
            // a behaviour added while inactive gets no Awake when its object is later activated.
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return Add((Component)Activator.CreateInstance(type));
        }

        Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Like the engine's default, inactive objects are left out.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Descendants().Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Descendants()
        {
            return new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Descendants()));
        }

        // Finds only objects that are active in the hierarchy.
        public static GameObject Find(string name)
        {
            return Engine.Roots.SelectMany(root => root.Descendants()).FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal GameObject Copy(string copyName)
        {
            GameObject copy = new GameObject(copyName);
            copy.active = active;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)transform).sizeDelta;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1))
            {
                copy.Add(component.Copy());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(child.name).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>().FirstOrDefault();
        }

        // A copy with the same field values, for Instantiate.
        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs a lifecycle method if the behaviour has one; like the engine, a throw is logged.
        internal void Call(string method)
        {
            try
            {
                GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// A plain field in this stub: unlike Unity's world position, it does not follow the
        /// parent, so moving a parent leaves its children's positions unchanged.
        /// </summary>
        public Vector3 position;

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Looks among the direct children, inactive ones included.
        public Transform Find(string name)
        {
            // A name containing '/' is compared whole in this stub, unlike Unity, which follows it
            // as a path through descendants.
            return children.FirstOrDefault(child => child.name == name);
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            Engine.Roots.Remove(gameObject);
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                Engine.Roots.Add(gameObject);
            }
        }

        public void SetPositionAndRotation(Vector3 newPosition, Quaternion rotation)
        {
            // The rotation is ignored in this stub, unlike Unity, which sets it.
            position = newPosition;
        }
    }

    // Every object's transform is one, as on a UI canvas.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect(sizeDelta.x, sizeDelta.y);
    }

    public static class Engine
    {
        public static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<Object> Destroyed = new List<Object>();

        public static void Reset()
        {
            Roots.Clear();
            Destroyed.Clear();
        }

        // One frame: Start once before a behaviour's first Update, then Update, each only while the
        // behaviour's object is active; then what was destroyed leaves the scene.
        public static void Frame()
        {
            MonoBehaviour[] behaviours = Roots.SelectMany(root => root.Descendants()).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.Call("Update");
            }
            // Only destroyed GameObjects leave the scene in this stub: a destroyed component stays
            // attached, and no OnDestroy runs, unlike Unity.
            foreach (GameObject destroyed in Destroyed.OfType<GameObject>())
            {
                destroyed.transform.SetParent(null);
                Roots.Remove(destroyed);
            }
            Destroyed.Clear();
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float width, height;

        public Rect(float width, float height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 1, 0);
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);

        // Hue, saturation and value, each from 0 to 1, to an opaque colour.
        public static Color HSVToRGB(float h, float s, float v)
        {
            float sector = h * 6 % 6;
            int i = (int)sector;
            float f = sector - i;
            float p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch (i)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})");
        }
    }

    public class Texture : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // The stand-in's own: makes an object built in code the prefab at that path, out of the scene.
        public static void Register(string path, GameObject prefab)
        {
            Engine.Roots.Remove(prefab);
            prefabs[path] = prefab;
        }

        public static Object Load(string path, Type type)
        {
            return prefabs.TryGetValue(path, out GameObject prefab) && type.IsInstanceOfType(prefab) ? prefab : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path).OfType<T>().ToArray();
        }

        // Reads Assets/Resources/<path> below the working directory: an image file becomes a
        // Texture, any other file a plain Object, each named after the file without its extension.
        public static Object[] LoadAll(string path)
        {
            string folder = Path.Combine("Assets/Resources", path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            return Directory.GetFiles(folder).OrderBy(file => file, StringComparer.Ordinal).Select(file =>
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                Object asset = extension == ".png" || extension == ".jpg" ? new Texture() : new Object();
                asset.name = Path.GetFileNameWithoutExtension(file);
                return asset;
            }).ToArray();
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept only in memory in this stub, so values are lost when the process ends, unlike
        /// Unity, which saves them between runs.
        /// </summary>
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static void DeleteAll()
        {
            strings.Clear();
        }

        public static void DeleteKey(string key)
        {
            strings.Remove(key);
        }

        public static void SetString(string key, string value)
        {
            strings[key] = value;
        }

        public static string GetString(string key)
        {
            return strings.TryGetValue(key, out string value) ? value : "";
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        // Raised by Quit, so that the host ends its run.
        public static event Action quitting;

        public static void Quit()
        {
            // This stub only raises the event, and the process goes on unless a handler ends it,
            // unlike a built Unity player, which also shuts down.
            quitting?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class RawImage : Component
    {
        public Texture texture;
    }
}
