/*
 * Maps a JSON:API link to and from Link. A link can appear either as a bare URL string or as an
 * object with href and optional meta.
 */
using System;
using FullSerializer;

namespace JsonApi
{
    public class LinkConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(Link);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var typedInstance = (Link) instance;

            if (data.IsDictionary)
            {
                // In the object form href is required: the indexer throws KeyNotFoundException
                // when it is absent, whereas a missing meta only leaves Meta unset.
                typedInstance.Href = data.AsDictionary["href"].AsString;

                Meta meta;
                if (DeserializeMember(data.AsDictionary, null, "meta", out meta).Succeeded)
                    typedInstance.Meta = meta;
            }
            else
            {
                typedInstance.Href = data.AsString;
            }

            return fsResult.Success;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var typedInstance = (Link) instance;

            // The compact string form is used whenever there is an href and no meta, so Href
            // "/articles/1" becomes "/articles/1". Adding meta switches to {"href": ..., "meta":
            // ...}.
            if (typedInstance.Href != null && typedInstance.Meta == null)
            {
                serialized = new fsData(typedInstance.Href);
                return fsResult.Success;
            }

            fsData result = fsData.CreateDictionary();

            // When Href is null, the object holds only meta, or nothing at all if Meta is null
            // too.
            if (typedInstance.Href != null)
                result.AsDictionary["href"] = new fsData(typedInstance.Href);

            if (typedInstance.Meta != null)
            {
                fsData metaData;
                if (Serializer.TrySerialize(typedInstance.Meta, out metaData).Succeeded)
                    result.AsDictionary["meta"] = metaData;
            }


            serialized = result;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Link();
        }
    }
}
