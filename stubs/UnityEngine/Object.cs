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

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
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
