// Stand-in for FullSerializer (FullSerializer.fsSerializer): converts objects to and from fsData.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace FullSerializer
{
    // A type's [fsObject] converter comes first. Otherwise: primitives, enums (by name), Guid and
    // DateTime (ISO 8601 round-trip) as strings; dictionaries with string keys as objects; lists and
    // arrays as arrays; object as plain values; any other type by reflection over its public fields,
    // public get/set properties and [fsProperty] members. Values are written by their runtime type.
    public class fsSerializer
    {
        private readonly Dictionary<Type, fsConverter> converters = new Dictionary<Type, fsConverter>();
        // The objects (not lists) written during the outermost TrySerialize, by write order, and those met again.
        private readonly Dictionary<object, int> written = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private readonly HashSet<object> referenced = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private int depth;

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            return TrySerialize(typeof(T), instance, out data);
        }

        /// <summary>
        /// The storageType argument is never read, so the runtime type alone picks the converter
        /// and no "$type" entry is written, unlike FullSerializer, which records the runtime type
        /// when it differs from the storage type.
        /// </summary>
        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = new fsData();
            if (instance == null)
            {
                return fsResult.Success;
            }
            Type type = instance.GetType();
            fsConverter converter = GetConverter(type, null);
            if (converter != null)
            {
                return converter.TrySerialize(instance, out data, type);
            }
            if (IsPrimitive(type))
            {
                data = WritePrimitive(instance);
                return fsResult.Success;
            }
            // An object met again is written as {"$ref": id}; its first write then carries "$id": id.
            if (written.ContainsKey(instance))
            {
                referenced.Add(instance);
                data = fsData.CreateDictionary();
                data.AsDictionary["$ref"] = new fsData(written[instance].ToString());
                return fsResult.Success;
            }
            if (!(instance is IList))
            {
                written.Add(instance, written.Count);
            }
            depth++;
            try
            {
                fsResult outcome = TrySerializeComposite(instance, out data);
                if (referenced.Contains(instance))
                {
                    data.AsDictionary["$id"] = new fsData(written[instance].ToString());
                }
                return outcome;
            }
            finally
            {
                if (--depth == 0)
                {
                    written.Clear();
                    referenced.Clear();
                }
            }
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object result = instance;
            fsResult outcome = TryDeserialize(data, typeof(T), ref result);
            instance = result == null ? default(T) : (T)result;
            return outcome;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            return TryDeserialize(data, storageType, null, ref result);
        }

        /// <summary>
        /// No "$type", "$ref" or "$id" entry is read back here, so storageType alone decides what
        /// is built, and a {"$ref": id} object is read as a fresh instance with no members set,
        /// unlike FullSerializer, which resolves the reference to the object read earlier.
        /// </summary>
        internal fsResult TryDeserialize(fsData data, Type storageType, Type converterType, ref object result)
        {
            if (data.IsNull)
            {
                result = null;
                return storageType.IsValueType && Nullable.GetUnderlyingType(storageType) == null
                    ? fsResult.Fail("Null given for a " + storageType + ".")
                    : fsResult.Success;
            }
            storageType = Nullable.GetUnderlyingType(storageType) ?? storageType;
            fsConverter converter = GetConverter(storageType, converterType);
            if (converter != null)
            {
                if (result == null)
                {
                    result = converter.CreateInstance(data, storageType);
                }
                return converter.TryDeserialize(data, ref result, storageType);
            }
            if (storageType == typeof(object))
            {
                result = ToPlainValue(data);
                return fsResult.Success;
            }
            if (IsPrimitive(storageType))
            {
                try
                {
                    result = ReadPrimitive(data, storageType);
                    return fsResult.Success;
                }
                catch (Exception e)
                {
                    return fsResult.Fail("Cannot read " + data.Type + " as a " + storageType + ": " + e.Message);
                }
            }
            if (storageType.IsArray)
            {
                var items = new List<object>();
                fsResult outcome = ReadList(data, storageType.GetElementType(), items);
                Array array = Array.CreateInstance(storageType.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                result = array;
                return outcome;
            }
            if (result == null)
            {
                result = Activator.CreateInstance(storageType, true);
            }
            if (result is IDictionary dictionary)
            {
                return ReadDictionary(data, ItemType(storageType, typeof(IDictionary<,>), 1), dictionary);
            }
            if (result is IList list)
            {
                return ReadList(data, ItemType(storageType, typeof(IList<>), 0), list);
            }
            return ReadMembers(data, result);
        }

        private fsConverter GetConverter(Type type, Type converterType)
        {
            if (converterType == null)
            {
                var attribute = type.GetCustomAttribute<fsObjectAttribute>(true);
                converterType = attribute == null ? null : attribute.Converter;
            }
            if (converterType == null)
            {
                return null;
            }
            fsConverter converter;
            if (!converters.TryGetValue(converterType, out converter))
            {
                converter = (fsConverter)Activator.CreateInstance(converterType, true);
                converter.Serializer = this;
                converters[converterType] = converter;
            }
            return converter;
        }

        private fsResult TrySerializeComposite(object instance, out fsData data)
        {
            data = fsData.CreateDictionary();
            if (instance is IDictionary dictionary)
            {
                foreach (DictionaryEntry entry in dictionary)
                {
                    // A dictionary whose keys are not strings fails here, unlike FullSerializer,
                    // which writes such a dictionary as an array of key and value pairs.
                    if (!(entry.Key is string))
                    {
                        return fsResult.Fail("Dictionary keys must be strings, not " + entry.Key.GetType() + ".");
                    }
                    fsResult outcome = Add(data, (string)entry.Key, entry.Value);
                    if (outcome.Failed) return outcome;
                }
                return fsResult.Success;
            }
            if (instance is IList list)
            {
                data = fsData.CreateList();
                foreach (object item in list)
                {
                    fsData itemData;
                    fsResult outcome = TrySerialize(typeof(object), item, out itemData);
                    if (outcome.Failed) return outcome;
                    data.AsList.Add(itemData);
                }
                return fsResult.Success;
            }
            foreach (MemberInfo member in Members(instance.GetType()))
            {
                object value = member is FieldInfo field ? field.GetValue(instance) : ((PropertyInfo)member).GetValue(instance);
                fsResult outcome = Add(data, member.Name, value);
                if (outcome.Failed) return outcome;
            }
            return fsResult.Success;
        }

        private fsResult Add(fsData dictionary, string key, object value)
        {
            fsData valueData;
            fsResult outcome = TrySerialize(typeof(object), value, out valueData);
            dictionary.AsDictionary[key] = valueData;
            return outcome;
        }

        private fsResult ReadDictionary(fsData data, Type valueType, IDictionary dictionary)
        {
            if (!data.IsDictionary)
            {
                return fsResult.Fail("Expected an object for a " + dictionary.GetType() + ", got " + data.Type + ".");
            }
            foreach (KeyValuePair<string, fsData> entry in data.AsDictionary)
            {
                object value = null;
                fsResult outcome = TryDeserialize(entry.Value, valueType, null, ref value);
                if (outcome.Failed) return outcome;
                dictionary[entry.Key] = value;
            }
            return fsResult.Success;
        }

        private fsResult ReadList(fsData data, Type itemType, IList list)
        {
            if (!data.IsList)
            {
                return fsResult.Fail("Expected an array for a list of " + itemType + ", got " + data.Type + ".");
            }
            foreach (fsData itemData in data.AsList)
            {
                object item = null;
                fsResult outcome = TryDeserialize(itemData, itemType, null, ref item);
                if (outcome.Failed) return outcome;
                list.Add(item);
            }
            return fsResult.Success;
        }

        private fsResult ReadMembers(fsData data, object instance)
        {
            if (!data.IsDictionary)
            {
                return fsResult.Fail("Expected an object for a " + instance.GetType() + ", got " + data.Type + ".");
            }
            foreach (MemberInfo member in Members(instance.GetType()))
            {
                fsData memberData;
                if (!data.AsDictionary.TryGetValue(member.Name, out memberData))
                {
                    continue;
                }
                var field = member as FieldInfo;
                var property = member as PropertyInfo;
                object value = null;
                fsResult outcome = TryDeserialize(memberData, field != null ? field.FieldType : property.PropertyType, null, ref value);
                if (outcome.Failed) return outcome;
                if (field != null)
                {
                    field.SetValue(instance, value);
                }
                else
                {
                    property.SetValue(instance, value);
                }
            }
            return fsResult.Success;
        }

        // Base class members first.
        private static List<MemberInfo> Members(Type type)
        {
            var members = new List<MemberInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type level = type; level != null && level != typeof(object); level = level.BaseType)
            {
                var declared = new List<MemberInfo>();
                foreach (FieldInfo field in level.GetFields(flags))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(fsPropertyAttribute))))
                    {
                        declared.Add(field);
                    }
                }
                foreach (PropertyInfo property in level.GetProperties(flags))
                {
                    if (property.GetIndexParameters().Length == 0 && property.CanRead && property.CanWrite &&
                        ((property.GetMethod.IsPublic && property.SetMethod.IsPublic) || property.IsDefined(typeof(fsPropertyAttribute))))
                    {
                        declared.Add(property);
                    }
                }
                members.InsertRange(0, declared);
            }
            return members;
        }

        private static Type ItemType(Type type, Type genericInterface, int argument)
        {
            foreach (Type candidate in type.GetInterfaces())
            {
                if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == genericInterface)
                {
                    return candidate.GetGenericArguments()[argument];
                }
            }
            return typeof(object);
        }

        private static bool IsPrimitive(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                type == typeof(DateTime) || type == typeof(Guid);
        }

        private static fsData WritePrimitive(object value)
        {
            switch (value)
            {
                case string text:
                    return new fsData(text);
                case bool flag:
                    return new fsData(flag);
                case Enum name:
                    return new fsData(name.ToString());
                case DateTime date:
                    return new fsData(date.ToString("o", CultureInfo.InvariantCulture));
                case Guid guid:
                    return new fsData(guid.ToString());
                case float single:
                    return new fsData(double.Parse(single.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                case double _:
                case decimal _:
                    return new fsData(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                default:
                    return new fsData(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
        }

        private static object ReadPrimitive(fsData data, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, data.AsString);
            }
            if (type == typeof(string))
            {
                return data.AsString;
            }
            if (type == typeof(bool))
            {
                return data.AsBool;
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(data.AsString, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type == typeof(Guid))
            {
                return Guid.Parse(data.AsString);
            }
            object number = data.Type == fsDataType.Double ? (object)data.AsDouble : data.AsInt64;
            return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
        }

        private static object ToPlainValue(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Boolean:
                    return data.AsBool;
                case fsDataType.Int64:
                    return data.AsInt64;
                case fsDataType.Double:
                    return data.AsDouble;
                case fsDataType.String:
                    return data.AsString;
                case fsDataType.Array:
                    var list = new List<object>();
                    foreach (fsData item in data.AsList)
                    {
                        list.Add(ToPlainValue(item));
                    }
                    return list;
                case fsDataType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, fsData> entry in data.AsDictionary)
                    {
                        dictionary[entry.Key] = ToPlainValue(entry.Value);
                    }
                    return dictionary;
                default:
                    return null;
            }
        }
    }
}
