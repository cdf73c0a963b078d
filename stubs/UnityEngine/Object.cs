// Stand-in for Unity's UnityEngine: Object, GameObject, Component and MonoBehaviour. Components are
// looked up by type, messages (OnValidate, Awake, Start, FixedUpdate, Update) are found by name as
// Unity does, and Instantiate clones a whole object tree with its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";

        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>False for null and for destroyed objects.</summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>Removes the object at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.DestroyAtEndOfFrame(obj);

        /// <summary>The clone sits at the original's world pose, at the root.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            Transform source = TransformOf(original);
            return Clone(original, source.position, source.rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, position, rotation, parent);

        /// <summary>
        /// Only a GameObject or a Component can be cloned here; any other Object, such as a
        /// Material or a Mesh, throws, where Unity's Instantiate clones it as well.
        /// </summary>
        static Transform TransformOf(Object original) => original switch
        {
            GameObject go => go.transform,
            Component c => c.transform,
            _ => throw new NotSupportedException("Instantiate takes a GameObject or a Component.")
        };

        static T Clone<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = TransformOf(original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && pair.Key is not Transform)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.Attach(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.Awaken(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => c is not Transform))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneTree(source.transform.GetChild(i).gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: the public fields of a script, or every field of an engine
        /// component. References into the cloned tree point at the clones.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A script's non-public fields are never copied, even those Unity serializes
                    // through [SerializeField]; public readonly fields are copied, though Unity's
                    // serializer skips them.
                    if (engineType || (f.IsPublic && !f.IsNotSerialized))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value != null && IsScriptData(value.GetType()))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
                }
                return copy;
            }
            // Any other value is passed on as the same reference, so a public List<T> field of a
            // script is shared by the original and the clone, where Unity gives the clone its own
            // copy of the list.
            return value;
        }

        /// <summary>A [Serializable] class of the scripts: Unity stores it inside the component.</summary>
        internal static bool IsScriptData(Type t) =>
            t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
            && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;

        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            this.active = active;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Activating an object wakes the scripts that were added while it was inactive.</summary>
        public void SetActive(bool value)
        {
            active = value;
            Host.Awaken(this);
        }

        /// <summary>
        /// Null fields of a [Serializable] class are created, as Unity's serializer does; OnValidate
        /// and Awake run now if the object is active, else when it is first activated.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            for (Type t = typeof(T); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(component) == null && IsScriptData(f.FieldType))
                    {
                        f.SetValue(component, Activator.CreateInstance(f.FieldType, true));
                    }
                }
            }
            component.gameObject = this;
            components.Add(component);
            Host.Awaken(this);
            return component;
        }

        /// <summary>The first component that is a T, or null.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject != null ? gameObject.name : base.name;
            set
            {
                if (gameObject != null)
                {
                    gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine to its first yield now, then once a frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The routine starts whether or not the game object is active, where Unity refuses to
            // start a coroutine on an inactive object and logs an error.
            var coroutine = new Coroutine(routine);
            if (coroutine.Step())
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        /// <summary>Runs to the next yield; false once the routine has ended.</summary>
        internal bool Step()
        {
            if (!routine.MoveNext())
            {
                return false;
            }
            resumeFrame = Host.frameCount + 1;
            // Only WaitForSeconds gets a resume time; any other yielded value, a Coroutine from
            // StartCoroutine included, waits just for the next frame, where Unity waits for a
            // yielded Coroutine to finish.
            resumeTime = routine.Current is WaitForSeconds wait ? Host.time + wait.seconds : 0;
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
