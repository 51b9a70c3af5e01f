/*
 * Writes a JsonApiObject as a JSON:API resource object by reflecting over the fields of
 * storageType. Id and type go to the top level, and the remaining fields form the attributes
 * object. Reading is not supported and throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FullSerializer;

namespace JsonApi
{
    public class JsonApiObjectConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type == typeof(JsonApiObject);
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            throw new NotSupportedException("Deserializing a JsonApiObject is not supported.");
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            List<FieldInfo> fields = SerializationHelpers.GetFieldInfoRecursive(storageType);

            //Remove the fields belonging to Resource.
            string id = ((JsonApiObject) instance).Id;
            string type = ((JsonApiObject) instance).Type;

            // Fields named id, type and resourceResolved are excluded. For fields id, type, name
            // and age, the output is {"type": ..., "id": ..., "attributes": {"name": ..., "age":
            // ...}}.
            var fieldsFiltered = fields.Where(f => f.Name != "id" && f.Name != "type" && f.Name != "resourceResolved");

            //Add them again to the document.
            fsData data = new fsData(new Dictionary<string, fsData>());

            data.AsDictionary["type"] = new fsData(type);
            data.AsDictionary["id"] = new fsData(id);

            // With no other fields, the attributes key is left out entirely instead of being
            // written as an empty object.
            if (fieldsFiltered.Count() > 0)
            {
                data.AsDictionary["attributes"] = new fsData(new Dictionary<string, fsData>());

                SerializationHelpers.SerializeDictionaryRecursive(data.AsDictionary["attributes"],
                    fieldsFiltered.ToDictionary(a => a.Name, a => a.GetValue(instance)));
            }

            serialized = data;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Activator.CreateInstance needs a public parameterless constructor on storageType.
            return Activator.CreateInstance(storageType);
        }
    }
}
