/*
 * Lets FullSerializer read and write a Resource as a dictionary by extending the identifier
 * converter. In each direction the base first handles type, id and meta. This class then adds the
 * optional attributes, relationships and links members to the same object or dictionary.
 * FullSerializer calls CreateInstance for the empty Resource that TryDeserialize then fills.
 */
using System;
using FullSerializer;

namespace JsonApi
{

	public class ResourceConverter : ResourceIdentifierConverter
	{
		public ResourceConverter()
		{ }

		public override bool CanProcess(Type type)
		{
			// Matches only the exact Resource type, not types derived from it.
			return type == typeof(Resource);
		}

		public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
		{
			// The base fills type, id and meta on this same instance before the Resource-only
			// members are read.
			base.TryDeserialize(data, ref instance, storageType);
			Resource resource = (Resource)instance;

			if (!data.IsDictionary)
			{
				return fsResult.Fail("Expected a dictionary.");
			}

			if (data.AsDictionary.ContainsKey("attributes"))
			{
				Attributes attributes;
				// Each optional member is read only if its key is present; if reading fails, the
				// property stays unchanged and the method still returns Success.
				fsResult r = DeserializeMember(data.AsDictionary, null, "attributes", out attributes);
				if (r.Succeeded)
				{
					resource.Attributes = attributes;
				}
			}

			if (data.AsDictionary.ContainsKey("relationships"))
			{
				Relationships relationships;
				fsResult r = DeserializeMember(data.AsDictionary, null, "relationships", out relationships);
				if (r.Succeeded)
				{
					resource.Relationships = relationships;
				}
			}

			if (data.AsDictionary.ContainsKey("links"))
			{
				Links links;
				fsResult r = DeserializeMember(data.AsDictionary, null, "links", out links);
				if (r.Succeeded)
				{
					resource.Links = links;
				}
			}

			return fsResult.Success;
		}

		public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
		{
			fsData serializedData;
			// The base creates the dictionary holding type, id and meta, and the keys below are
			// added to it.
			base.TrySerialize(instance, out serializedData, storageType);
			Resource resource = (Resource)instance;
			
			if (resource.Attributes != null)
			{
				fsData attributesData;
				// Null members are left out of the output, and a member that fails to serialize is
				// dropped without failing the whole result.
				fsResult r = Serializer.TrySerialize(resource.Attributes, out attributesData);
				if (r.Succeeded)
				{
					serializedData.AsDictionary["attributes"] = attributesData;
				}
			}

			if (resource.Relationships != null)
			{
				fsData relationshipsData;								
				fsResult r = Serializer.TrySerialize(resource.Relationships, out relationshipsData);
				if (r.Succeeded)
				{
					serializedData.AsDictionary["relationships"] = relationshipsData;
				}
			}

			if (resource.Links != null)
			{
				fsData linksData;								
				fsResult r = Serializer.TrySerialize(resource.Links, out linksData);
				if (r.Succeeded)
				{
					serializedData.AsDictionary["links"] = linksData;
				}
			}

			serialized = serializedData;
			return fsResult.Success;
		}

		public override object CreateInstance(fsData data, Type storageType)
		{
			return new Resource();
		}
	}
}
