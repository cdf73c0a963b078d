// Stand-in for the Unity player loop: the levers a host program (or a test) uses to play the scene.
// One PlayFrame is one frame of Time.deltaTime seconds: Start for scripts that have not started,
// then FixedUpdate, Update and the coroutines of every active script, then the deferred Destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static int frameCount;
        internal static double time => frameCount * (double)Time.deltaTime;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The objects with no parent, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> RootObjects => objects.Where(o => o.transform.parent == null).ToList();

        public static void PlayFrame()
        {
            frameCount++;
            List<MonoBehaviour> pending;
            // Scripts added by a Start also start in this frame.
            while ((pending = ActiveScripts().Where(s => s.awoken && !s.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour script in pending)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
            foreach (MonoBehaviour script in StartedScripts())
            {
                Send(script, "FixedUpdate");
            }
            foreach (MonoBehaviour script in StartedScripts())
            {
                Send(script, "Update");
            }
            foreach (MonoBehaviour script in StartedScripts())
            {
                foreach (Coroutine coroutine in script.coroutines.ToList())
                {
                    if (coroutine.resumeFrame <= frameCount && coroutine.resumeTime <= time + 1e-9 && script.gameObject.activeInHierarchy)
                    {
                        if (!Run(() => coroutine.Step()))
                        {
                            script.coroutines.Remove(coroutine);
                        }
                    }
                }
            }
            Input.EndFrame();
            // What an OnDestroy destroys goes in the same frame.
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Remove(o);
            }
        }

        /// <summary>Empties the scene and the input, as a new scene load does.</summary>
        public static void Reset()
        {
            foreach (GameObject root in RootObjects)
            {
                RemoveTree(root);
            }
            objects.Clear();
            destroyQueue.Clear();
            frameCount = 0;
            QuitRequested = false;
            Input.Clear();
            Resources.UnloadAll();
        }

        internal static void DestroyAtEndOfFrame(Object o) => destroyQueue.Add(o);

        /// <summary>OnValidate then Awake, once, for the scripts of an object tree that are active.</summary>
        internal static void Awaken(GameObject root)
        {
            if (!root.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour script in root.components.OfType<MonoBehaviour>().ToList())
            {
                if (!script.awoken)
                {
                    script.awoken = true;
                    Send(script, "OnValidate");
                    Send(script, "Awake");
                }
            }
            for (int i = 0; i < root.transform.childCount; i++)
            {
                Awaken(root.transform.GetChild(i).gameObject);
            }
        }

        static IEnumerable<MonoBehaviour> ActiveScripts() => objects.ToList()
            .Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>().ToList());

        static List<MonoBehaviour> StartedScripts() => ActiveScripts().Where(s => s.started).ToList();

        static void Remove(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.Attach(null);
                RemoveTree(go);
            }
            else if (o is Component c && c is not Transform)
            {
                SendOnDestroy(c);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (o is not Component)
            {
                o.destroyed = true;
            }
        }

        static void RemoveTree(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                SendOnDestroy(c);
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                RemoveTree(go.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>Calls a message the script declares, public or not; like Unity, an exception is logged and play goes on.</summary>
        static void Send(MonoBehaviour script, string message)
        {
            MethodInfo method = FindMessage(script.GetType(), message);
            if (method != null && script.gameObject.activeInHierarchy)
            {
                Run(() => method.Invoke(script, null));
            }
        }

        /// <summary>OnDestroy, for a script that has awoken, whether its object is still active or not.</summary>
        static void SendOnDestroy(Component c)
        {
            MethodInfo method = c is MonoBehaviour script && script.awoken ? FindMessage(script.GetType(), "OnDestroy") : null;
            if (method != null)
            {
                Run(() => method.Invoke(c, null));
            }
        }

        static bool Run(Func<object> call)
        {
            try
            {
                return call() is bool more && more;
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
                return false;
            }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            return method;
        }
    }
}
