/*
 * Converts a ResourceIdentifier to and from a FullSerializer dictionary holding type, id and an
 * optional meta object. Reading sets only the keys that are present, and writing emits only the
 * members that are not null. The Resource converter runs both methods first and builds on their
 * result.
 */
using System;
using FullSerializer;

namespace JsonApi
{
	public class ResourceIdentifierConverter : fsConverter
	{
		public ResourceIdentifierConverter()
		{ }
		
		public override bool CanProcess(Type type)
		{
			// Uses an exact type comparison, so derived types are not matched by this check.
			return type == typeof(ResourceIdentifier);
		}
		
		public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
		{
			ResourceIdentifier resourceId = (ResourceIdentifier)instance;

			if (!data.IsDictionary)
			{
				return fsResult.Fail("Expected a dictionary.");
			}

			if (data.AsDictionary.ContainsKey("type"))
			{
				// type and id are read as strings; a missing key leaves the existing value on the
				// instance untouched.
				resourceId.Type = data.AsDictionary["type"].AsString;
			}

			if (data.AsDictionary.ContainsKey("id"))
			{
				resourceId.Id = data.AsDictionary["id"].AsString;
			}

			if (data.AsDictionary.ContainsKey("meta"))
			{
				Meta meta;
				fsResult r = DeserializeMember(data.AsDictionary, null, "meta", out meta);
				if (r.Succeeded)
				{
					resourceId.Meta = meta;
				}
			}

			return fsResult.Success;
		}
		
		public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
		{
			// Example: type "articles", id "1" and a null Meta produce
			// {"type":"articles","id":"1"} with no meta key.
			fsData serializedData = fsData.CreateDictionary();
			ResourceIdentifier resourceId = (ResourceIdentifier)instance;
			
			if (resourceId.Type != null)
			{
				serializedData.AsDictionary["type"] = new fsData(resourceId.Type);
			}
			
			if (resourceId.Id != null)
			{
				serializedData.AsDictionary["id"] = new fsData(resourceId.Id);
			}
			
			if (resourceId.Meta != null)
			{
				fsData metaData;
				// A meta that fails to serialize is left out, and the overall result still reports
				// success.
				fsResult r = Serializer.TrySerialize(resourceId.Meta, out metaData);
				if (r.Succeeded)
				{
					serializedData.AsDictionary["meta"] = metaData;
				}
			}

			serialized = serializedData;
			return fsResult.Success;
		}
		
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new ResourceIdentifier();
		}
	}
}
