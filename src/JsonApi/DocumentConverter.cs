/*
 * Maps a whole JSON:API document to and from the Document type. Each top-level member (jsonapi,
 * links, data, errors, included, meta) is handled on its own and passed to the FullSerializer
 * converter registered for its type, so this class only decides which members exist. When reading,
 * members absent from the JSON stay unset; when writing, members that come out as null are left
 * out.
 */
using System;
using FullSerializer;

namespace JsonApi
{
    public class DocumentConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(Document);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var typedInstance = (Document) instance;
            // The top level must be a JSON object; any other input fails without touching the
            // instance.
            if (!data.IsDictionary) return fsResult.Fail("Expected a dictionary.");

            JsonApi jsonApi;
            // DeserializeMember looks the key up itself and fails when it is missing. A failed
            // result therefore just leaves the property at its default instead of aborting the
            // whole document.
            if (DeserializeMember(data.AsDictionary, null, "jsonapi", out jsonApi).Succeeded)
                typedInstance.JsonApi = jsonApi;

            Links links;
            if (DeserializeMember(data.AsDictionary, null, "links", out links).Succeeded)
                typedInstance.Links = links;

            PrimaryData primaryData;
            if (DeserializeMember(data.AsDictionary, null, "data", out primaryData).Succeeded)
                typedInstance.Data = primaryData;

            Errors errors;
            if (DeserializeMember(data.AsDictionary, null, "errors", out errors).Succeeded)
                typedInstance.Errors = errors;

            Included included;
            if (DeserializeMember(data.AsDictionary, null, "included", out included).Succeeded)
                typedInstance.Included = included;

            Meta meta;
            if (DeserializeMember(data.AsDictionary, null, "meta", out meta).Succeeded)
                typedInstance.Meta = meta;

            return fsResult.Success;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            fsData result = fsData.CreateDictionary();
            var typedInstance = (Document) instance;

            fsData jsonApiData;
            // The IsNull check keeps unset members out of the output. For example, a Document with
            // only Data and Meta set serializes to an object with just "data" and "meta" keys.
            if (Serializer.TrySerialize(typedInstance.JsonApi, out jsonApiData).Succeeded &&
                !jsonApiData.IsNull)
                result.AsDictionary["jsonapi"] = jsonApiData;

            fsData linkData;
            if (Serializer.TrySerialize(typedInstance.Links, out linkData).Succeeded &&
                !linkData.IsNull)
                result.AsDictionary["links"] = linkData;

            fsData primaryData;
            if (Serializer.TrySerialize(typedInstance.Data, out primaryData).Succeeded &&
                !primaryData.IsNull)
                result.AsDictionary["data"] = primaryData;

            fsData errorsData;
            if (Serializer.TrySerialize(typedInstance.Errors, out errorsData).Succeeded &&
                !errorsData.IsNull)
                result.AsDictionary["errors"] = errorsData;

            fsData includedData;
            if (Serializer.TrySerialize(typedInstance.Included, out includedData).Succeeded &&
                !includedData.IsNull)
                result.AsDictionary["included"] = includedData;

            fsData metaData;
            if (Serializer.TrySerialize(typedInstance.Meta, out metaData).Succeeded &&
                !metaData.IsNull)
                result.AsDictionary["meta"] = metaData;

            // A member whose own serialization fails is dropped without notice, and the document
            // as a whole still reports success.
            serialized = result;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Document();
        }
    }
}
