/*
 * Maps the data member of a document to and from PrimaryData, which holds one resource or a list
 * of them, plus a flag telling whether they are only identifiers. The JSON shape decides the form:
 * an array gives a list and an object gives a single resource. Each resource is built in
 * CreateResource, which passes its attributes, relationships, links and meta to their own
 * converters.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace JsonApi
{
    public class PrimaryDataConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(PrimaryData);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (data.IsList)
            {
                // An empty array yields an empty list with the identifier flag false.
                if (data.AsList.Count == 0)
                {
                    instance = new PrimaryData(new List<Resource>(), false);
                    return fsResult.Success;
                }
                else
                {
                    List<Resource> resources = new List<Resource>();

                    // The list counts as identifiers only if no element is a full resource. For
                    // [{"id":"1","type":"t"}, {"id":"2","type":"t","attributes":{...}}], the
                    // second element sets the flag to false.
                    bool areIdentifiers = true;

                    foreach (fsData fsData in data.AsList)
                    {
                        // Every element must be a JSON object with id and type, because
                        // CreateResource reads both through the dictionary indexer, which throws
                        // KeyNotFoundException when a key is missing.
                        resources.Add(CreateResource(fsData));

                        if (IsResource(fsData.AsDictionary))
                            areIdentifiers = false;
                    }

                    instance = new PrimaryData(resources, areIdentifiers);

                    return fsResult.Success;
                }
            }
            else if (data.IsDictionary)
            {
                // A single object lacking id or type produces a null instance while still
                // reporting success, so DocumentConverter then sets the document's Data to null.
                if (!data.AsDictionary.ContainsKey("id") || !data.AsDictionary.ContainsKey("type"))
                {
                    instance = null;
                    return fsResult.Success;
                }
                else if (IsResource(data.AsDictionary))
                {
                    instance = new PrimaryData(CreateResource(data), false);
                    return fsResult.Success;
                }
                else
                {
                    instance = new PrimaryData(CreateResource(data), true);
                    return fsResult.Success;
                }
            }
            else
            {
                // Anything other than an array or an object throws ArgumentException instead of
                // returning a failed result.
                throw new ArgumentException("Data is not of correct type.");
            }
        }

        private Resource CreateResource(fsData data)
        {
            Resource resource = new Resource(data.AsDictionary["id"].AsString, data.AsDictionary["type"].AsString);

            if (data.AsDictionary.ContainsKey("attributes"))
            {
                Attributes attributes;
                if (DeserializeMember(data.AsDictionary, null, "attributes", out attributes).Succeeded)
                    resource.Attributes = attributes;
            }

            if (data.AsDictionary.ContainsKey("relationships"))
            {
                Relationships relationships;
                if (DeserializeMember(data.AsDictionary, null, "relationships", out relationships).Succeeded)
                    resource.Relationships = relationships;
            }

            if (data.AsDictionary.ContainsKey("links"))
            {
                Links links;
                if (DeserializeMember(data.AsDictionary, null, "links", out links).Succeeded)
                    resource.Links = links;
            }
            if (data.AsDictionary.ContainsKey("meta"))
            {
                Meta meta;
                if (DeserializeMember(data.AsDictionary, null, "meta", out meta).Succeeded)
                    resource.Meta = meta;
            }

            return resource;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            fsData result = null;

            var typedInstance = (PrimaryData)instance;

            // A single resource is written bare. If it fails to serialize, the result stays null
            // and the call still reports success.
            if (typedInstance.Type == PrimaryDataType.SingleResource)
            {
                fsData resourceData;
                if (Serializer.TrySerialize(typedInstance.Resource, out resourceData).Succeeded)
                    result = resourceData;
            }
            else
            {
                // Resources that fail to serialize are skipped, so the array can be shorter than
                // Resources.
                result = fsData.CreateList();
                foreach (Resource resource in typedInstance.Resources)
                {
                    fsData resourceData;
                    if (Serializer.TrySerialize(resource, out resourceData).Succeeded)
                        result.AsList.Add(resourceData);
                }
            }

            serialized = result;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new PrimaryData();
        }

        /// <summary>
        /// An object counts as a full resource when it has attributes, relationships or links; an
        /// object with only id, type and meta is still treated as an identifier.
        /// </summary>
        private static bool IsResource(Dictionary<string, fsData> data)
        {
            return data.ContainsKey("attributes") || data.ContainsKey("relationships") || data.ContainsKey("links");
        }
    }
}
