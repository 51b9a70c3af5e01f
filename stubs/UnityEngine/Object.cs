// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int instanceId = ++nextId;
        internal bool destroyed;

        public string name { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        internal object CloneMembers()
        {
            return MemberwiseClone();
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var clone = Cloner.Clone(original, parent, false);
            var transform = clone is GameObject go ? go.transform : (clone as Component)?.transform;
            if (transform != null)
            {
                transform.position = position;
                transform.rotation = rotation;
            }
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        /// <summary>Destroys the object at the end of the frame, or after the given seconds.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.sceneData = SceneManagement.SceneManager.DontDestroyScene;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                found.AddRange(go.components.Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)));
            }
            return found.ToArray();
        }
    }
}
