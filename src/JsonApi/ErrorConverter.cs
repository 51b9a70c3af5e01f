/*
 * Maps one JSON:API error object to and from the Error type. Scalar members (id, status, code,
 * title, detail) are read and written directly as strings. Links, source and meta are handed to
 * their own registered converters through DeserializeMember and Serializer.TrySerialize. Members
 * missing from the JSON stay unset, and null members are left out when writing, so a round trip
 * keeps only what was present.
 */
using System;
using FullSerializer;

namespace JsonApi
{
    public class ErrorConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(Error);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            // The input must be a JSON object, since every member is read through
            // data.AsDictionary; each key is checked with TryGetValue before it is used.
            var typedInstance = (Error) instance;

            fsData idData;
            if (data.AsDictionary.TryGetValue("id", out idData))
            {
                typedInstance.Id = idData.AsString;
            }

            fsData linkData;
            if (data.AsDictionary.TryGetValue("links", out linkData))
            {
                Links links;
                if (DeserializeMember(data.AsDictionary, null, "links", out links).Succeeded)
                    typedInstance.Links = links;
            }

            fsData statusData;
            // Status is the one member that is read only when it is not a JSON null.
            if (data.AsDictionary.TryGetValue("status", out statusData) &&
                !statusData.IsNull)
                typedInstance.Status = statusData.AsString;

            fsData codeData;
            if (data.AsDictionary.TryGetValue("code", out codeData))
                typedInstance.Code = codeData.AsString;

            fsData titleData;
            if (data.AsDictionary.TryGetValue("title", out titleData))
                typedInstance.Title = titleData.AsString;

            fsData detailData;
            if (data.AsDictionary.TryGetValue("detail", out detailData))
                typedInstance.Detail = detailData.AsString;

            fsData sourceData;
            // The TryGetValue check and DeserializeMember both look up "source"; the check skips
            // the nested converter when the key is absent, and a failed nested conversion leaves
            // Source unset.
            if (data.AsDictionary.TryGetValue("source", out sourceData))
            {
                ErrorSource source;
                if (DeserializeMember(data.AsDictionary, null, "source", out source).Succeeded)
                    typedInstance.Source = source;
            }

            fsData metaData;
            if (data.AsDictionary.TryGetValue("meta", out metaData))
            {
                Meta meta;
                if (DeserializeMember(data.AsDictionary, null, "meta", out meta).Succeeded)
                    typedInstance.Meta = meta;
            }

            return fsResult.Success;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            fsData result = fsData.CreateDictionary();
            var typedInstance = (Error) instance;

            // Each scalar is written only when non-null, so an Error with just Title and Detail
            // set becomes {"title": ..., "detail": ...}.
            if(typedInstance.Id != null)
                result.AsDictionary["id"] = new fsData(typedInstance.Id);

            if (typedInstance.Links != null)
            {
                fsData linksData;
                if (Serializer.TrySerialize(typedInstance.Links, out linksData).Succeeded)
                    result.AsDictionary["links"] = linksData;
            }

            if (typedInstance.Status != null)
                result.AsDictionary["status"] = new fsData(typedInstance.Status);

            if (typedInstance.Code != null)
                result.AsDictionary["code"] = new fsData(typedInstance.Code);

            if (typedInstance.Title != null)
                result.AsDictionary["title"] = new fsData(typedInstance.Title);

            if (typedInstance.Detail != null)
                result.AsDictionary["detail"] = new fsData(typedInstance.Detail);

            if (typedInstance.Source != null)
            {
                fsData sourceData;
                // A nested member whose conversion fails is dropped from the output without
                // failing the error as a whole.
                if (Serializer.TrySerialize(typedInstance.Source, out sourceData).Succeeded)
                    result.AsDictionary["source"] = sourceData;
            }

            if (typedInstance.Meta != null)
            {
                fsData metaData;
                if (Serializer.TrySerialize(typedInstance.Meta, out metaData).Succeeded)
                    result.AsDictionary["meta"] = metaData;
            }

            serialized = result;
            return fsResult.Success;
        }

        /// <summary>
        /// CreateInstance supplies the empty Error that TryDeserialize then fills member by member.
        /// </summary>
        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Error();
        }
    }
}
