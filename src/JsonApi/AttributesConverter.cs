/*
 * Converts the JSON:API attributes object between FullSerializer's fsData and the Attributes type.
 * The nested key-value work is handed to the recursive dictionary helpers in SerializationHelpers.
 */
using System;
using FullSerializer;

namespace JsonApi
{
    public class AttributesConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(Attributes);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var typedInstance = (Attributes) instance;
            // Attributes must be a JSON object, so arrays, strings or null fail here before the
            // helper walks the entries into the instance made by CreateInstance.
            if (!data.IsDictionary) return fsResult.Fail("Expected a dictionary.");

            SerializationHelpers.ResolveDictionaryRecursive(data, typedInstance);

            return fsResult.Success;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            fsData result = fsData.CreateDictionary();
            var typedInstance = (Attributes) instance;

            SerializationHelpers.SerializeDictionaryRecursive(result, typedInstance);

            serialized = result;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Attributes();
        }
    }
}
