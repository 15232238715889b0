// Stand-in for the Unity engine's object model and player loop: objects, components, their
// life-cycle messages and coroutines, and the frame that the host's part runs. Nothing is drawn.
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

        // A destroyed object compares equal to null, as in the engine.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            if (o)
                Engine.destroyQueue.Add(o);
        }

        /// <summary>
        /// Does nothing, so Engine.Reset drops these objects too; Unity keeps them across scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool mActiveSelf = true;

        public GameObject(string name = "GameObject", params Type[] componentTypes)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent(componentTypes.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
                behaviour.Refresh();
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>This object's components and those of its active children.</summary>
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
                return;
            mActiveSelf = value;
            RefreshTree();
        }

        /// <summary>Tells every behaviour below of a change of active state.</summary>
        internal void RefreshTree()
        {
            foreach (var behaviour in components.OfType<Behaviour>().ToArray())
                behaviour.Refresh();
            foreach (var child in transform.children.ToArray())
                child.gameObject.RefreshTree();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;
        internal bool awoken;
        internal bool live;
        internal bool started;

        public bool enabled
        {
            get => mEnabled;
            set
            {
                mEnabled = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled => live;

        /// <summary>Awake when first active, then OnEnable or OnDisable on a change of active-and-enabled.</summary>
        internal void Refresh()
        {
            if (destroyed)
                return;
            if (gameObject.activeInHierarchy && !awoken)
            {
                awoken = true;
                Send("Awake");
            }
            bool shouldLive = mEnabled && gameObject.activeInHierarchy;
            if (shouldLive != live)
            {
                live = shouldLive;
                Send(live ? "OnEnable" : "OnDisable");
            }
            if (!gameObject.activeInHierarchy)
                StopCoroutines();
        }

        internal void StopCoroutines() => Engine.coroutines.ForEach(c => c.stopped |= c.owner == this);

        internal void Send(string message)
        {
            var method = Engine.Message(GetType(), message);
            if (method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator routine)
                ((MonoBehaviour)this).StartCoroutine(routine);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Starts even when the game object is inactive, unlike Unity, which refuses to start a
        /// coroutine in that case.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Message(GetType(), methodName).Invoke(this, null));
    }

    /// <summary>
    /// Runs until its routine ends. Yielding null or any value waits one frame; yielding an
    /// IEnumerator runs it to its end first.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> mRoutines = new Stack<IEnumerator>();
        internal int frame;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            mRoutines.Push(routine);
            Engine.coroutines.Add(this);
            Step();
        }

        internal void Step()
        {
            frame = Time.frameCount;
            while (!stopped && mRoutines.Count > 0)
            {
                var routine = mRoutines.Peek();
                // A yielded Coroutine is not an IEnumerator here, so it waits one frame, whereas
                // Unity waits for that coroutine to end.
                if (!routine.MoveNext())
                    mRoutines.Pop();
                else if (routine.Current is IEnumerator nested)
                    mRoutines.Push(nested);
                else
                    return;
            }
            stopped = true;
        }
    }

    /// <summary>
    /// The host's part of the engine: runs one frame of the player loop with a fixed time step, and
    /// clears the world between runs.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Start, then Update, coroutines, LateUpdate, OnGUI, then the frame's destroys.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup = Time.time;
            GUI.drawn.Clear();
            Graphics.drawn.Clear();

            for (int i = 0; i < behaviours.Count; i++)
            {
                if (behaviours[i].live && !behaviours[i].started)
                {
                    behaviours[i].started = true;
                    behaviours[i].Send("Start");
                }
            }
            // FixedUpdate is never sent, unlike in Unity's player loop.
            Pass("Update");
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.stopped && coroutine.frame < Time.frameCount)
                    coroutine.Step();
            }
            Pass("LateUpdate");
            // OnGUI is sent once per frame here, whereas Unity sends it at least twice, once for
            // layout and once for repaint, and more often for input events.
            Pass("OnGUI");

            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.stopped);
            Input.EndFrame();
        }

        /// <summary>
        /// Drops every object without messages and restarts time, input and the engine's settings.
        /// frameCount goes on counting, as it does across scene loads.
        /// </summary>
        public static void Reset()
        {
            foreach (var o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Time.time = Time.realtimeSinceStartup = 0;
            Input.Reset();
            PlayerPrefs.DeleteAll();
            GUI.color = GUI.contentColor = Color.white;
            GUI.matrix = Matrix4x4.identity;
            GUI.drawn.Clear();
            Graphics.drawn.Clear();
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.isQuitting = false;
            Screen.SetResolution(1920, 1080, true);
            QualitySettings.SetQualityLevel(0);
        }

        private static void Pass(string message)
        {
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                if (behaviours[i].live && behaviours[i].started)
                    behaviours[i].Send(message);
            }
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (var behaviour in go.components.OfType<Behaviour>().ToArray())
                    DestroyNow(behaviour);
                go.components.ForEach(c => c.destroyed = true);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Behaviour behaviour)
            {
                behaviour.enabled = false;
                if (behaviour.awoken)
                    behaviour.Send("OnDestroy");
                behaviour.StopCoroutines();
                behaviour.gameObject.components.Remove(behaviour);
            }
            o.destroyed = true;
        }

        /// <summary>The message method of that name, private ones and those of base classes included.</summary>
        internal static MethodInfo Message(Type type, string name)
        {
            if (!sMessages.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                sMessages[(type, name)] = method;
            }
            return method;
        }
    }
}
