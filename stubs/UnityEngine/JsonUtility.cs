// Stand-in for the Unity engine: UnityEngine.JsonUtility, JSON of an object's serialized fields
// (public ones and [SerializeField] private ones).
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            var instance = typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? (object)ScriptableObject.CreateInstance(typeof(T)) : Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, instance);
            return (T)instance;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var document = JsonDocument.Parse(json))
            {
                foreach (var field in SerializedFields(objectToOverwrite.GetType()))
                {
                    if (document.RootElement.TryGetProperty(field.Name, out var value))
                    {
                        field.SetValue(objectToOverwrite, value.Deserialize(field.FieldType, new JsonSerializerOptions { IncludeFields = true }));
                    }
                }
            }
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            var fields = type.BaseType == null ? new FieldInfo[0] : SerializedFields(type.BaseType);
            return fields.Concat(type.GetFields(Engine.InstanceMembers | BindingFlags.DeclaredOnly)
                .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))).ToArray();
        }
    }
}
