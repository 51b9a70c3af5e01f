// Stand-in for the Unity engine: its player loop. Not a Unity type: the player (player/) and the
// tests call it to do what the engine does between the game's calls: run frames (Start, Update,
// coroutines, LateUpdate, deferred destroys), load the scenes they build, and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static List<Component> deferredAwakes;

        /// <summary>What a scene holds: called while the scene of that name loads; the objects it
        /// creates belong to the scene. A scene without a builder loads empty.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>A prefab asset: an object kept out of the running scenes (no Awake, Update or
        /// Find), to be cloned with Instantiate.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var prefab = new GameObject(name);
            prefab.isAsset = true;
            foreach (var type in components)
            {
                prefab.AddComponent(type);
            }
            return prefab;
        }

        /// <summary>Sets a serialized field (public or [SerializeField], of the object's class or a
        /// base class) as a scene or prefab file does; returns the object.</summary>
        public static T Serialize<T>(T target, string field, object value) where T : class
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, InstanceMembers | BindingFlags.DeclaredOnly);
                if (info != null && (info.IsPublic || info.IsDefined(typeof(SerializeField))))
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            throw new ArgumentException("No serialized field '" + field + "' in " + target.GetType().Name);
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Step(float deltaTime = 1f / 60)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            SceneManager.ProcessOperations();
            // Physics is stepped exactly once per frame, with the frame's own length, and no
            // FixedUpdate message is ever sent, while Unity steps physics on its fixed timestep,
            // zero or more times per frame, and calls FixedUpdate before each step.
            Physics2D.Simulate();
            var behaviours = RunningBehaviours();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                if (behaviour.enabledState && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    SendMessage(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours.Where(b => b.started))
            {
                if (behaviour.enabledState && !behaviour.destroyed)
                {
                    SendMessage(behaviour, "Update");
                }
            }
            RunCoroutines();
            foreach (var behaviour in behaviours.Where(b => b.started))
            {
                if (behaviour.enabledState && !behaviour.destroyed)
                {
                    SendMessage(behaviour, "LateUpdate");
                }
            }
            foreach (var entry in destroyQueue.ToList())
            {
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        /// <summary>Runs frames until the condition holds; false if it did not within the limit.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames, float deltaTime = 1f / 60)
        {
            for (var i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step(deltaTime);
            }
            return condition();
        }

        /// <summary>Quits as the engine does: OnApplicationQuit on every running behaviour, then
        /// every object is destroyed.</summary>
        public static void Quit()
        {
            foreach (var behaviour in RunningBehaviours())
            {
                SendMessage(behaviour, "OnApplicationQuit");
            }
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null))
            {
                DestroyNow(go);
            }
            Application.isPlaying = false;
        }

        /// <summary>Forgets every object, scene, coroutine and setting of a previous run.</summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            deferredAwakes = null;
            Scenes.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            Application.isPlaying = true;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static List<GameObject> LiveObjects()
        {
            return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList();
        }

        private static List<MonoBehaviour> RunningBehaviours()
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabledState).ToList();
        }

        /// <summary>Runs the objects' Awake at the end of the given action (a scene load), in script
        /// execution order, as the engine does for the objects of a scene.</summary>
        internal static void DeferAwakes(Action action)
        {
            var outer = deferredAwakes;
            deferredAwakes = new List<Component>();
            try
            {
                action();
            }
            finally
            {
                var deferred = deferredAwakes;
                deferredAwakes = outer;
                foreach (var component in deferred.OrderBy(ExecutionOrder))
                {
                    Refresh(component);
                }
            }
        }

        private static int ExecutionOrder(Component component)
        {
            var attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(component.GetType(), typeof(DefaultExecutionOrder));
            return attribute == null ? 0 : attribute.order;
        }

        internal static void Refresh(GameObject go)
        {
            foreach (var component in go.components.ToList())
            {
                Refresh(component);
            }
            foreach (var child in go.transform.children.ToList())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>Brings a component's Awake/OnEnable/OnDisable in line with its object's state.</summary>
        internal static void Refresh(Component component)
        {
            if (component.destroyed)
            {
                return;
            }
            var running = component.gameObject.IsRunning;
            if (running && !component.awoken)
            {
                if (deferredAwakes != null)
                {
                    if (!deferredAwakes.Contains(component))
                    {
                        deferredAwakes.Add(component);
                    }
                    return;
                }
                component.awoken = true;
                SendMessage(component, "Awake");
                running = component.gameObject.IsRunning && !component.destroyed;
            }
            if (!component.awoken)
            {
                return;
            }
            var enable = running && (!(component is Behaviour behaviour) || behaviour.enabled);
            if (enable != component.enabledState)
            {
                component.enabledState = enable;
                SendMessage(component, enable ? "OnEnable" : "OnDisable");
                if (!enable && component is MonoBehaviour mono && !component.gameObject.activeInHierarchy)
                {
                    StopCoroutines(mono, null);
                }
            }
        }

        /// <summary>Calls a message method (public or private) of a component, if it has one.
        /// An exception is logged, as the engine does, and the frame goes on.</summary>
        internal static void SendMessage(Component component, string name, params object[] args)
        {
            var type = component.GetType();
            var key = Tuple.Create(type, name);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(InstanceMembers | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                if (method.Invoke(component, args) is IEnumerator routine && component is MonoBehaviour mono)
                {
                    mono.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.IsRunning)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var coroutine in coroutines.Where(c => c.owner == owner && (routine == null || c.routine == routine)))
            {
                coroutine.Stop();
            }
        }

        private static void RunCoroutines()
        {
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.owner.gameObject.IsRunning && !coroutine.owner.destroyed && coroutine.IsReady())
                {
                    coroutine.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            var go = obj as GameObject;
            var doomedObjects = go == null ? null : go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            var doomed = go == null ? new List<Component> { obj as Component } : go.GetComponentsInChildren<Component>(true).ToList();
            if (go == null && doomed[0] == null)
            {
                obj.destroyed = true;
                return;
            }
            foreach (var component in doomed.Where(c => c.enabledState))
            {
                component.enabledState = false;
                SendMessage(component, "OnDisable");
            }
            foreach (var component in doomed.Where(c => c.awoken))
            {
                SendMessage(component, "OnDestroy");
            }
            foreach (var component in doomed)
            {
                component.destroyed = true;
                if (component is MonoBehaviour mono)
                {
                    StopCoroutines(mono, null);
                }
                if (go == null)
                {
                    component.gameObject.components.Remove(component);
                }
            }
            if (go != null)
            {
                foreach (var doomedObject in doomedObjects)
                {
                    doomedObject.destroyed = true;
                    objects.Remove(doomedObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
        }
    }
}
