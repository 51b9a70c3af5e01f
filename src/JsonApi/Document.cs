using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FullSerializer;
using UnityEngine;

namespace JsonApi
{
	/// <summary>
	/// The document structure.
	/// </summary>
	[fsObject(Converter = typeof(DocumentConverter))]
	public class Document
	{
		/// <summary>
		/// Serialized through DocumentConverter. The private fields below hold the document's
		/// top-level members.
		/// </summary>
		[fsProperty]
		private JsonApi jsonApi;

		[fsProperty]
		private Links links;

		[fsProperty]
		private PrimaryData data;

		[fsProperty]
		private Errors errors;

		[fsProperty]
		private Included included;

		[fsProperty]
		private Meta meta;

		/// <summary>
		/// Use for caching; it makes no sense to convert an individual resource to an object twice.
		/// After all, there is one to one mapping of objects from server to client.
		/// </summary>
		[NonSerialized]
		private Dictionary<string,object> resolvedResourceCache = new Dictionary<string, object>();

		/// <summary>
		/// Initializes a new instance of the <see cref="Document"/> class.
		/// </summary>
		public Document ()
		{
		
		}

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		public PrimaryData Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}

		/// <summary>
		/// Gets or sets the errors.
		/// </summary>
		/// <value>The errors.</value>
		public Errors Errors
		{
			get
			{
				return this.errors;
			}
			set
			{
				this.errors = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has errors.
		/// </summary>
		/// <value><c>true</c> if this instance has errors; otherwise, <c>false</c>.</value>
		public bool HasErrors
		{
			get
			{
				return this.errors != null;
			}
		}

		/// <summary>
		/// Gets or sets the meta.
		/// </summary>
		/// <value>The meta.</value>
		public Meta Meta
		{
			get
			{
				return this.meta;
			}
			set
			{
				this.meta = value;
			}
		}

		/// <summary>
		/// Gets or sets the JSON API version info.
		/// </summary>
		/// <value>The JSON API.</value>
		public JsonApi JsonApi
		{
			get
			{
				return this.jsonApi;
			}
			set
			{
				this.jsonApi = value;
			}
		}

		/// <summary>
		/// Gets or sets the document links.
		/// </summary>
		/// <value>The links.</value>
		public Links Links
		{
			get
			{
				return this.links;
			}
			set
			{
				this.links = value;
			}
		}

		/// <summary>
		/// Gets or sets the included resources.
		/// </summary>
		/// <value>The included.</value>
		public Included Included
		{
			get
			{
				return this.included;
			}
			set
			{
				this.included = value;
			}
		}

		/// <summary>
		/// Sets the main resource of the document.
		/// </summary>
		/// <param name="instance">Instance.</param>
		/// <param name="includeRelations">If set to <c>true</c> all first level relations will be included in the document.</param>
		/// <param name="baseUrl">The base URL.</param>
		public void SetMainResource<T>(T instance, bool includeRelations = true, string baseUrl = null) where T : JsonApiObject
		{
			// Attributes come from the fields of the static type T, not the runtime type. When T
			// is a base class, fields declared only on a subclass are left out. Each field name
			// must be unique, or ToDictionary throws.
			Resource resource = new Resource(instance.Id, instance.Type);

			// get the fields of the main resource
			List<FieldInfo> fieldInfos = SerializationHelpers.GetFieldInfoRecursive(typeof(T));

			// exclude id, type
			var fields = fieldInfos.Where(a => a.Name != "id" && a.Name != "type").ToDictionary(a => a.Name, b => b.GetValue(instance));

			// add attributes
			if (fields.Count > 0)
			{
				// When T has no fields besides id and type, Attributes is not created here. The
				// call below then walks an empty dictionary and never touches it.
				resource.Attributes = new Attributes();
			}
				
			// Relations found among the fields become relationships. With includeRelations they
			// are also appended to Included.
			this.SetResourceDictionaryRecursive(includeRelations, resource.Attributes, resource, fields);

			this.data = new PrimaryData(resource, false);
		}

		/// <summary>
		/// Sets the main resource collection of the document.
		/// </summary>
		/// <param name="instances">Instances.</param>
		/// <param name="includeRelations">If set to <c>true</c>.</param>
		/// <param name="baseUrl">Base URL.</param>
		public void SetMainResource<T>(List<T> instances, bool includeRelations = true, string baseUrl = null) where T : JsonApiObject
		{
			// The constructor copies the passed list, so resources are added afterwards through
			// Resources, which returns the internal list. An empty input still yields a
			// collection, not null data.
			this.data = new PrimaryData(new List<Resource>(), false);

			foreach (T instance in instances)
			{
				Resource resource = new Resource(instance.Id, instance.Type);

				// get the fields of the main resource
				List<FieldInfo> fieldInfos = SerializationHelpers.GetFieldInfoRecursive(typeof(T));

				// exclude id, type
				var fields = fieldInfos.Where(a => a.Name != "id" && a.Name != "type").ToDictionary(a => a.Name, b => b.GetValue(instance));

				// add attributes
				if (fields.Count > 0)
				{
					resource.Attributes = new Attributes();
				}
				
				this.SetResourceDictionaryRecursive(includeRelations, resource.Attributes, resource, fields);

				this.data.Resources.Add(resource);
			}
		}

		/// <summary>
		/// Adds the included resource.
		/// </summary>
		/// <param name="instance">Instance.</param>
		public void AddIncludedResource(JsonApiObject instance)
		{
			// Unlike SetMainResource, the fields come from the runtime type of the instance. A
			// resource with the same type and id as one already included is not added again.
			if (this.included != null && this.included.Any(i => i.Id == instance.Id && i.Type == instance.Type))
			{
				return;
			}

			Resource resource = new Resource(instance.Id, instance.Type);

			// get the fields of the main resource
			List<FieldInfo> fieldInfos = SerializationHelpers.GetFieldInfoRecursive(instance.GetType());

			// exclude id, type
			var fields = fieldInfos.Where(x => x.Name != "id" && x.Name != "type").ToDictionary(x => x.Name, y => y.GetValue(instance));

			// add attributes
			if (fields.Count > 0)
			{
				resource.Attributes = new Attributes();
			}
				
			// Relations of an included resource are recorded as relationships but are not included
			// themselves, so inclusion stops one level below the main resource.
			this.SetResourceDictionaryRecursive(false, resource.Attributes, resource, fields);

			if (this.included == null)
			{
				this.included = new Included();
			}

			this.included.Add(resource);
		}

		/// <summary>
		/// Gets the main resource.
		/// </summary>
		/// <returns>The main resource.</returns>
		public T GetMainResource<T>() where T : class, new()
		{
			// A document without primary data yields null instead of throwing.
			if (this.Data == null)
			{
				return null;
			}

			// A list type needs a public parameterless constructor and a generic element type. The
			// element type is taken from its first generic argument, e.g. User for List<User>.
			if (typeof(IList).IsAssignableFrom(typeof(T)))
			{
				if (this.Data.Type == PrimaryDataType.SingleResource)
				{
					throw new System.ArgumentException("T should be a collection but is a single class.");
				}

				var instance = Activator.CreateInstance(typeof(T)) as IList;

				foreach (Resource resource in this.Data.Resources)
				{
					object obj = this.ResolveType(typeof(T).GetGenericArguments()[0], resource, this.included);
					instance.Add(obj);
				}

				return instance as T;
			}
			else
			{
				if (this.Data.Type != PrimaryDataType.SingleResource)
				{
					throw new System.ArgumentException("T should be a single class but is a collection.");
				}

				return ResolveType(typeof(T), this.Data.Resource, this.included) as T;
			}
		}

		/// <summary>
		/// Gets the included resource.
		/// </summary>
		/// <returns>The included resource.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="type">Type.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T GetIncludedResource<T>(string id, string type) where T : class, new()
		{
			// Matches on both id and type, since ids need only be unique within a type. A document
			// without included resources yields null.
			Resource includedResource = this.included?.FirstOrDefault(i => i.Id == id && i.Type == type);
			if (includedResource == null)
			{
				return null;
			}

			return ResolveType(typeof(T), includedResource, this.included) as T;
		}

		private void SetResourceDictionaryRecursive(bool includeRelations, Dictionary<string, object> attributes, Resource resource, Dictionary<string, object> fields)
		{		
			// Dispatch order matters: primitives first, then single relations, then lists, then
			// dictionaries. Any other object is flattened field by field.
			foreach (var field in fields)
			{
				// if the value is null, the field is null and we add it to the dict
				if (field.Value == null)
				{
					attributes.Add(field.Key, null);
					continue;
				}

				// get the type
				Type type = field.Value.GetType();

				// first primitives
				if (type == typeof(bool))
				{
					attributes.Add(field.Key, (bool)field.Value);
				}
				else if (type == typeof(short) || (type == typeof(int) || type == typeof(long)))
				{
					// All integer widths are stored as long and float as double, so a 5 held in an
					// int goes out as 5L. Other numeric types are not matched here and fall
					// through to the last branch.
					attributes.Add(field.Key, Convert.ToInt64(field.Value));
				}
				else if (type == typeof(float) || type == typeof(double))
				{
					attributes.Add(field.Key, Convert.ToDouble(field.Value));
				}
				else if (type == typeof(DateTime))
				{
					// Dates are written as text in SerializationHelpers.format.
					attributes.Add(field.Key, ((DateTime)field.Value).ToString(SerializationHelpers.format, CultureInfo.InvariantCulture));
				}
				else if (type == typeof(Guid))
				{
					attributes.Add(field.Key, ((Guid)field.Value).ToString());
				}
				else if (type == typeof(string))
				{
					attributes.Add(field.Key, field.Value.ToString());
				}
				else if (typeof(JsonApiObject).IsAssignableFrom(type))
				{
					if (resource.Relationships == null)
					{
						resource.Relationships = new Relationships();
					}

					JsonApiObject relation = field.Value as JsonApiObject;

					// A single relation is keyed by the field name, and each assignment replaces
					// the identifier under that key.
					if (!resource.Relationships.ContainsKey(field.Key))
					{
						resource.Relationships[field.Key] = new Relationship();
					}

					resource.Relationships[field.Key].Data = new RelationData(new ResourceIdentifier(relation.Id, relation.Type));

					// add the relation to the included
					if (includeRelations)
					{
						this.AddIncludedResource(relation);
					}
				}
				else if (typeof(IList).IsAssignableFrom(type))
				{
					// A list of resources becomes a to-many relationship. Its element type is that
					// of an array, else the first generic argument.
					if (typeof(JsonApiObject).IsAssignableFrom(type.GetElementType() ?? type.GetGenericArguments().FirstOrDefault()))
					{
						if (resource.Relationships == null)
						{
							resource.Relationships = new Relationships();
						}

						foreach (var item in (IList)field.Value)
						{
							JsonApiObject relation = item as JsonApiObject;

							// The relationship entry is created inside the loop, so an empty list
							// leaves no entry for this field.
							if (!resource.Relationships.ContainsKey(field.Key))
							{
								resource.Relationships[field.Key] = new Relationship();
							}

							if (resource.Relationships[field.Key].Data == null)
							{
								resource.Relationships[field.Key].Data = new RelationData(new List<ResourceIdentifier>(), false);
							}

							resource.Relationships[field.Key].Data.ResourceIdentifiers.Add(new ResourceIdentifier(relation.Id, relation.Type));

							// add to included
							if (includeRelations)
							{
								this.AddIncludedResource(relation);
							}
						}
					}
					else
					{
						// Other lists and arrays are copied element by element into a List<object>.
						attributes[field.Key] = new List<object>();
						this.SetResourceListRecursive(includeRelations, (List<object>)attributes[field.Key], resource, ((IList)field.Value).Cast<object>().ToList());
					}
				}
				else if (typeof(Dictionary<string, object>).IsAssignableFrom(type))
				{
					attributes[field.Key] = Activator.CreateInstance(type);
					this.SetResourceDictionaryRecursive(includeRelations, attributes[field.Key] as Dictionary<string, object>, resource, (Dictionary<string, object>)field.Value);
				}
				else
				{
					// we resolve a deeper structure
					var dict = SerializationHelpers.GetFieldInfoRecursive(field.Value.GetType()).ToDictionary(a => a.Name, b => b.GetValue(field.Value));
					// Plain objects become nested dictionaries. Relations inside them go into the
					// enclosing resource's relationships but are never included, because
					// includeRelations is passed as false.
					attributes[field.Key] = new Dictionary<string, object>();
					this.SetResourceDictionaryRecursive(false, attributes[field.Key] as Dictionary<string, object>, resource, dict);
				}
			}
		}

		/// <summary>
		/// Same dispatch as SetResourceDictionaryRecursive, applied to list elements. Elements have
		/// no name, so relations found here are keyed by their JSON:API type instead of a field
		/// name.
		/// </summary>
		private void SetResourceListRecursive(bool includeRelations, List<object> attributes, Resource resource, List<object> fields)
		{		
			foreach (var field in fields)
			{
				// if the value is null, the field is null and we add it to the dict
				if (field == null)
				{
					attributes.Add(null);
					continue;
				}

				// get the type
				Type type = field.GetType();

				// first primitives
				if (type == typeof(bool))
				{
					attributes.Add((bool)field);
				}
				else if (type == typeof(short) || (type == typeof(int) || type == typeof(long)))
				{
					attributes.Add(Convert.ToInt64(field));
				}
				else if (type == typeof(float) || type == typeof(double))
				{
					attributes.Add(Convert.ToDouble(field));
				}
				else if (type == typeof(DateTime))
				{
					attributes.Add(((DateTime)field).ToString(SerializationHelpers.format, CultureInfo.InvariantCulture));
				}
				else if (type == typeof(Guid))
				{
					attributes.Add(((Guid)field).ToString());
				}
				else if (type == typeof(string))
				{
					attributes.Add(field.ToString());
				}
				else if (typeof(JsonApiObject).IsAssignableFrom(type))
				{
					if (resource.Relationships == null)
					{
						resource.Relationships = new Relationships();
					}

					JsonApiObject relation = field as JsonApiObject;

					if (!resource.Relationships.ContainsKey(relation.Type))
					{
						resource.Relationships[relation.Type] = new Relationship();
					}

					// Each single relation replaces the previous one of the same type: a list
					// holding two objects of type "user" keeps only the last identifier.
					resource.Relationships[relation.Type].Data = new RelationData(new ResourceIdentifier(relation.Id, relation.Type));

					// add the relation to the included
					if (includeRelations)
					{
						this.AddIncludedResource(relation);
					}
				}
				else if (typeof(IList).IsAssignableFrom(type))
				{
					if (typeof(JsonApiObject).IsAssignableFrom(type.GetElementType() ?? type.GetGenericArguments().FirstOrDefault()))
					{
						if (resource.Relationships == null)
						{
							resource.Relationships = new Relationships();
						}

						foreach (var item in (IList)field)
						{
							JsonApiObject relation = item as JsonApiObject;

							if (!resource.Relationships.ContainsKey(relation.Type))
							{
								resource.Relationships[relation.Type] = new Relationship();
							}

							if (resource.Relationships[relation.Type].Data == null)
							{
								resource.Relationships[relation.Type].Data = new RelationData(new List<ResourceIdentifier>(), false);
							}

							resource.Relationships[relation.Type].Data.ResourceIdentifiers.Add(new ResourceIdentifier(relation.Id, relation.Type));

							// add to included
							if (includeRelations)
							{
								this.AddIncludedResource(relation);
							}
						}
					}
					else
					{
						// Nested lists and arrays are rebuilt as List<object>.
						var elem = new List<object>();
						attributes.Add(elem);
						this.SetResourceListRecursive(includeRelations, elem, resource, ((IList)field).Cast<object>().ToList());
					}
				}
				else if (typeof(Dictionary<string, object>).IsAssignableFrom(type))
				{
					var elem = Activator.CreateInstance(type);
					attributes.Add(elem);
					this.SetResourceDictionaryRecursive(includeRelations, (Dictionary<string, object>)elem, resource, (Dictionary<string, object>)field);
				}
				else
				{
					// we resolve a deeper structure
					var dict = SerializationHelpers.GetFieldInfoRecursive(field.GetType()).ToDictionary(a => a.Name, b => b.GetValue(field));
					var elem = new Dictionary<string, object>();
					attributes.Add(elem);
					this.SetResourceDictionaryRecursive(false, elem, resource, dict);
				}
			}
		}

		/// <summary>
		/// Resolves the type.
		/// </summary>
		/// <returns>The type.</returns>
		/// <param name="outType">Out type.</param>
		/// <param name="resource">Resource.</param>
		/// <param name="included">Included.</param>
		private object ResolveType(Type outType, Resource resource, Included included)
		{
			// Resources are cached by type followed by id; type "user" and id "12" give "user12".
			// An object referenced several times therefore resolves to one instance. The key
			// ignores outType, so a cached object comes back as whatever was built the first time.
			if (this.resolvedResourceCache.ContainsKey(resource.Type + resource.Id))
			{
				return this.resolvedResourceCache[resource.Type + resource.Id];
			}

			// create reference of assumed type
			object tInstance = Activator.CreateInstance(outType);

			// lookup all members of the assumed type
			List<FieldInfo> fields = SerializationHelpers.GetFieldInfoRecursive(outType);

			// resolve id & type; the json:api "id" and "type" members are not part of the attributes
			ResolveIdAndType(tInstance, resource, fields);

			// set attributes			
			ResolveAttributes(tInstance, resource.Attributes, fields);

			// resolve relations
			ResolveRelations(tInstance, resource, fields, included);

			// set cache
			this.resolvedResourceCache[resource.Type + resource.Id] = tInstance;

			return tInstance;
		}

		/// <summary>
		/// Resolves the relations.
		/// </summary>
		/// <param name="tInstance">T instance.</param>
		/// <param name="fields">Fields.</param>
		private void ResolveRelations(object tInstance, Resource resource, List<FieldInfo> fields, Included included)
		{
			if (resource == null || resource.Relationships == null)
			{
				return;
			}
			
			foreach (var relation in resource.Relationships)
			{
				// Relationship names must match a field name exactly. Unmatched ones are logged
				// and skipped.
				var field = fields.FirstOrDefault(f => f.Name == relation.Key);
				if (field == null)
				{
					Debug.LogWarning($"field with name {relation.Key} not found.");
					continue;
				}

				// A relationship with only links or meta, or with null data, leaves the field at
				// its default.
				if (relation.Value.Data == null || relation.Value.Data.ResourceIdentifiers == null)
				{
					continue;
				}

				// resolve to a single object
				if (relation.Value.Data.IsSingle)
				{
					// A single relationship must carry at least one identifier; First throws on an
					// empty list.
					ResourceIdentifier firstIdentifier = relation.Value.Data.ResourceIdentifiers.First();
					var mappedResource = included?.FirstOrDefault(i => i.Id == firstIdentifier.Id && i.Type == firstIdentifier.Type);
					// Identifiers with no matching included entry, or no included section, are
					// skipped, and the field keeps its default.
					if (mappedResource != null)
					{
						var instance = ResolveType(field.FieldType, mappedResource, included);
						field.SetValue(tInstance, instance);
					}

					continue;
				}

				// resolve to a list of objects
				if (!typeof(IList).IsAssignableFrom(field.FieldType))
				{
					throw new Exception("Cannot resolve relationship as the class field is not a collection.");
				}

				var listInstance = Activator.CreateInstance(field.FieldType) as IList;
				foreach (ResourceIdentifier identifier in relation.Value.Data.ResourceIdentifiers)
				{
					var mappedResource = included?.FirstOrDefault(i => i.Id == identifier.Id && i.Type == identifier.Type);
					if (mappedResource != null)
					{
						var obj = this.ResolveType(field.FieldType.GetGenericArguments()[0], mappedResource, included);
						listInstance.Add(obj);
					}
				}

				field.SetValue(tInstance, listInstance);
			}
		}

		/// <summary>
		/// Resolves the identity and type.
		/// </summary>
		/// <param name="tInstance"></param>
		/// <param name="resource"></param>
		/// <param name="fields"></param>
		/// <exception cref="System.Exception">No id or type field found.</exception>
		private static void ResolveIdAndType(object tInstance, Resource resource, List<FieldInfo> fields)
		{
			// The target type must declare fields named exactly "id" and "type" that accept the
			// resource's values. Otherwise this throws.
			FieldInfo idField = fields.FirstOrDefault(f => f.Name == "id");
			FieldInfo typeField = fields.FirstOrDefault(f => f.Name == "type");

			if (idField == null)
			{
				throw new Exception("No id field found");
			}

			if (typeField == null)
			{
				throw new Exception("No type field found");
			}

			idField.SetValue(tInstance, resource.Id);
			typeField.SetValue(tInstance, resource.Type);
		}

		/// <summary>
		/// Resolves the attributes.
		/// </summary>
		/// <param name="tInstance">T instance.</param>
		/// <param name="attributes">The attributes to resolve.</param>
		/// <param name="fields">The fields FieldInfo cache.</param>
		private static void ResolveAttributes(object tInstance, Dictionary<string, object> attributes, List<FieldInfo> fields)
		{
			if (attributes == null)
			{
				return;
			}

			foreach (var attribute in attributes)
			{
				// skip attribute if its value is null
				if (attribute.Value == null)
				{
					continue;
				}

				FieldInfo field = fields.FirstOrDefault(f => f.Name == attribute.Key);
				if (field == null)
				{
					Debug.LogWarning($"field with name {attribute.Key} not found.");
					continue;
				}

				// check if the current attribute is a dictionary and the expected one also is a dictionary
				if (typeof(IDictionary).IsAssignableFrom(attribute.Value.GetType()) && !typeof(IDictionary).IsAssignableFrom(field.FieldType))
				{
					object instance = Activator.CreateInstance(field.FieldType);
					ResolveAttributes(instance, attribute.Value as Dictionary<string, object>, SerializationHelpers.GetFieldInfoRecursive(field.FieldType));
					field.SetValue(tInstance, instance);
				}
				else
				{
					// SetValue does not narrow or parse, so a number is converted to a numeric field's
					// type (throwing when it does not fit) and date text is read as it was written.
					object value = attribute.Value;
					Type fieldType = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
					if (value.GetType().IsPrimitive && fieldType.IsPrimitive && value.GetType() != fieldType)
					{
						value = Convert.ChangeType(value, fieldType, CultureInfo.InvariantCulture);
					}
					else if (value is string && fieldType == typeof(DateTime))
					{
						value = DateTime.ParseExact((string)value, SerializationHelpers.format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
					}
					field.SetValue(tInstance, value);
				}
			}
		}
	}
}
