// Stand-in for the Unity engine: what Object.Instantiate does. A GameObject is cloned with its
// children and components; the clone's serialized fields (public and [SerializeField] ones of the
// game's components, every field of the engine's own) are copied, with references to objects
// inside the cloned hierarchy pointing at their clones, lists and [Serializable] classes copied
// deeply, and UnityEvent listeners on objects of the hierarchy rebound to the clones (as the
// engine does for listeners set in a prefab).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is ScriptableObject)
            {
                var copy = (Object)original.CloneMembers();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var component = original as Component;
            var source = component != null ? component.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var root = CreateObjects(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            root.isAsset = false;
            root.sceneData = parent != null ? parent.root.gameObject.sceneData : SceneManagement.SceneManager.SceneForNewObject();
            if (parent != null)
            {
                root.transform.SetParent(parent, worldPositionStays);
            }
            Engine.Refresh(root);
            return component != null ? map[component] : root;
        }

        private static GameObject CreateObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.isAsset = true;
            clone.activeSelfValue = source.activeSelfValue;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childClone = CreateObjects(child.gameObject, map);
                childClone.isAsset = false;
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        private static void CopyFields(Component from, Object to, Dictionary<Object, Object> map)
        {
            if (from is Transform transform)
            {
                var toTransform = (Transform)to;
                toTransform.localPosition = transform.localPosition;
                toTransform.localRotation = transform.localRotation;
                toTransform.localScale = transform.localScale;
                if (from is RectTransform rect)
                {
                    var toRect = (RectTransform)to;
                    toRect.sizeDelta = rect.sizeDelta;
                    toRect.anchorMin = rect.anchorMin;
                    toRect.anchorMax = rect.anchorMax;
                    toRect.pivot = rect.pivot;
                }
                return;
            }
            foreach (var field in Fields(from.GetType()))
            {
                field.SetValue(to, Copy(field.GetValue(from), map));
            }
            if (from is Behaviour behaviour)
            {
                ((Behaviour)to).enabledValue = behaviour.enabledValue;
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object) && t != null; t = t.BaseType)
            {
                var engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var field in t.GetFields(Engine.InstanceMembers | BindingFlags.DeclaredOnly))
                {
                    if (engineType || (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsSerializable(field.FieldType)))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || typeof(UnityEventBase).IsAssignableFrom(type) || type.IsValueType || type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType;
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var clone) ? clone : obj;
                case UnityEventBase unityEvent:
                    return unityEvent.CloneFor(map);
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(Copy(item, map));
                    }
                    return listCopy;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type))
            {
                return value;
            }
            var copy = Activator.CreateInstance(type, true);
            foreach (var field in Fields(type))
            {
                field.SetValue(copy, Copy(field.GetValue(value), map));
            }
            return copy;
        }
    }
}
