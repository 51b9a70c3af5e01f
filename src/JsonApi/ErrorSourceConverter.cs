/*
 * Maps the source member of an error, with its optional pointer and parameter strings, to and from
 * ErrorSource.
 */
using System;
using FullSerializer;

namespace JsonApi
{
    public class ErrorSourceConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(ErrorSource);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            // The instance is the empty ErrorSource from CreateInstance, and the input must be a
            // JSON object because both reads go through AsDictionary.
            var typedInstance = (ErrorSource) instance;

            fsData parameterData;
            // An explicit JSON null is treated like an absent key and leaves the property unset.
            if (data.AsDictionary.TryGetValue("parameter", out parameterData) && !parameterData.IsNull)
                typedInstance.Parameter = parameterData.AsString;

            fsData pointerData;
            if (data.AsDictionary.TryGetValue("pointer", out pointerData) && !pointerData.IsNull)
                typedInstance.Pointer = pointerData.AsString;

            return fsResult.Success;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            fsData result = fsData.CreateDictionary();
            var typedInstance = (ErrorSource) instance;

            // Only non-null properties are written. An ErrorSource with just a Pointer serializes
            // to {"pointer": ...}, and one with neither becomes an empty object.
            if (typedInstance.Parameter != null)
                result.AsDictionary["parameter"] = new fsData(typedInstance.Parameter);

            if (typedInstance.Pointer != null)
                result.AsDictionary["pointer"] = new fsData(typedInstance.Pointer);

            serialized = result;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new ErrorSource();
        }
    }
}
