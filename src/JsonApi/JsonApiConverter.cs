/*
 * Reads and writes the top-level jsonapi member, whose only handled field is the version string.
 */
using System;
using FullSerializer;

namespace JsonApi
{
    public class JsonApiConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(JsonApi);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var typedInstance = (JsonApi) instance;
            if (!data.IsDictionary) return fsResult.Fail("Expected a dictionary.");

            // A missing version key is allowed and leaves Version as CreateInstance set it.
            if(data.AsDictionary.ContainsKey("version"))
                typedInstance.Version = data.AsDictionary["version"].AsString;

            return fsResult.Success;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            fsData result = fsData.CreateDictionary();
            var typedInstance = (JsonApi) instance;

            // A null Version still produces an object, only an empty one. DocumentConverter leaves
            // the jsonapi member out only when this converter's output is null, not when it is an
            // empty object.
            if(typedInstance.Version != null)
                result.AsDictionary["version"] = new fsData(typedInstance.Version);
            
            serialized = result;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new JsonApi();
        }
    }
}
