/*
 * Maps a JSON:API relationship object, with optional links, data and meta, to and from
 * Relationship. The data member is reduced to resource identifiers (id and type only) held in
 * RelationData. A flag is set for the null and single-object forms and cleared for the array form,
 * and serializing reads IsSingle to choose between writing one identifier and writing an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;

namespace JsonApi
{
    public class RelationshipConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(Relationship);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var typedInstance = (Relationship) instance;

            // The input must be a JSON object, because every member is read through this
            // dictionary.
            Dictionary<string, fsData> dict = data.AsDictionary;

            if (dict.ContainsKey("links"))
            {
                Links links;
                if (DeserializeMember(dict, null, "links", out links).Succeeded)
                    typedInstance.Links = links;
            }

            if (dict.ContainsKey("data"))
            {
                if (dict["data"].IsNull)
                {
                    // A JSON null in data becomes RelationData with no identifier list and the
                    // flag set.
                    typedInstance.Data = new RelationData(null, true);
                }
                else if (dict["data"].IsDictionary)
                {
                    var resourceIdentifiers = new List<ResourceIdentifier>();
                    // Only id and type are kept from the object, and a missing id or type throws
                    // KeyNotFoundException.
                    resourceIdentifiers.Add(new ResourceIdentifier(dict["data"].AsDictionary["id"].AsString,
                        dict["data"].AsDictionary["type"].AsString));
                    typedInstance.Data = new RelationData(resourceIdentifiers, true);
                }
                else if (dict["data"].IsList)
                {
                    var resourceIdentifiers = new List<ResourceIdentifier>();

                    foreach (fsData identifierData in dict["data"].AsList)
                    {
                        resourceIdentifiers.Add(new ResourceIdentifier(identifierData.AsDictionary["id"].AsString,
                            identifierData.AsDictionary["type"].AsString));
                    }
                    // An empty array still yields an empty list with the flag cleared.
                    typedInstance.Data = new RelationData(resourceIdentifiers, false);
                }
                else
                {
                    // Any other JSON kind for data, such as a string or number, throws
                    // ArgumentException instead of returning a failed result.
                    throw new ArgumentException("Data of wrong type: expected dictionary or list.");
                }
            }
            if (dict.ContainsKey("meta"))
            {
                Meta meta;
                if (DeserializeMember(dict, null, "meta", out meta).Succeeded)
                    typedInstance.Meta = meta;
            }

            return fsResult.Success;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            fsData result = fsData.CreateDictionary();

            var typedInstance = (Relationship) instance;

            if (typedInstance.Links != null)
            {
                fsData linkData;
                if (Serializer.TrySerialize(typedInstance.Links, out linkData).Succeeded)
                    result.AsDictionary["links"] = linkData;
            }

            // A null Data leaves the data key out entirely.
            if (typedInstance.Data != null)
            {
                if (typedInstance.Data.IsSingle)
                {
                    fsData resData;
                    // In the single form only the first identifier is written; FirstOrDefault
                    // gives null for an empty list.
                    if (Serializer.TrySerialize(typedInstance.Data.ResourceIdentifiers.FirstOrDefault(), out resData).Succeeded)
                        result.AsDictionary["data"] = resData;
                }
                else
                {
                    // The array is created before any element is serialized, so identifiers that
                    // fail to convert are skipped and the relationship still gets an array,
                    // possibly empty.
                    result.AsDictionary["data"] = fsData.CreateList();
                    foreach (ResourceIdentifier identifier in typedInstance.Data.ResourceIdentifiers)
                    {
                        fsData resData;
                        if (Serializer.TrySerialize(identifier, out resData).Succeeded)
                            result.AsDictionary["data"].AsList.Add(resData);
                    }
                }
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

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Relationship();
        }
    }
}
