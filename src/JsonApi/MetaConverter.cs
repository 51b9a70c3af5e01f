/*
 * Converts a JSON:API meta object between fsData and the Meta type by walking its entries with the
 * recursive dictionary helpers in SerializationHelpers, in the same way as AttributesConverter.
 */
using System;
using FullSerializer;

namespace JsonApi
{
    public class MetaConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(Meta);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var typedInstance = (Meta) instance;

            // Meta must be a JSON object; any other shape fails instead of being stored.
            if (!data.IsDictionary) return fsResult.Fail("Expected a dictionary.");
            
            SerializationHelpers.ResolveDictionaryRecursive(data, typedInstance);

            return fsResult.Success;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            fsData result = fsData.CreateDictionary();
            var typedInstance = (Meta) instance;
            
            // The helper writes nested values into the new dictionary created above, so the result
            // is always a JSON object.
            SerializationHelpers.SerializeDictionaryRecursive(result, typedInstance);

            serialized = result;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Meta();
        }
    }
}
