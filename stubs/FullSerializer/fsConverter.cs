// Stand-in for FullSerializer (FullSerializer.fsConverter): base of the custom converters named by [fsObject].
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public abstract class fsConverter
    {
        // The serializer that created this converter; set before the converter is used.
        public fsSerializer Serializer { get; internal set; }

        public abstract bool CanProcess(Type type);

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        // instance holds CreateInstance's result; the converter may fill it, replace it or set it to null.
        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        public virtual object CreateInstance(fsData data, Type storageType)
        {
            return Activator.CreateInstance(storageType, true);
        }

        // Fails, without throwing, when name is missing from data.
        protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, out T value)
        {
            value = default(T);
            fsData memberData;
            if (!data.TryGetValue(name, out memberData))
            {
                return fsResult.Fail("Missing member \"" + name + "\".");
            }
            object result = null;
            fsResult outcome = Serializer.TryDeserialize(memberData, typeof(T), overrideConverterType, ref result);
            if (result != null)
            {
                value = (T)result;
            }
            return outcome;
        }
    }
}
