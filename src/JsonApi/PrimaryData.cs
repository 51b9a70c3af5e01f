using System;
using System.Linq;
using System.Collections.Generic;
using FullSerializer;

namespace JsonApi
{
	/// <summary>
	/// The primary data class that holds one or many primary data resources (see https://github.com/json-api/json-api/blob/master/format/1.0/Document.md#primarydataresources).
	/// </summary>
	[fsObject(Converter = typeof(PrimaryDataConverter))]
	public class PrimaryData
	{
		[fsProperty]
		private PrimaryDataType type;

		/// <summary>
		/// Marked NonSerialized, so it is not written out with the type and resources. The
		/// constructors below set it.
		/// </summary>
		[NonSerialized]
		private bool areIdentifiers;

		[fsProperty]
		private List<Resource> resources = new List<Resource>();

		/// <summary>
		/// Empty constructor for fullserializer.
		/// </summary>
		public PrimaryData()
		{
			
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PrimaryData"/> class.
		/// </summary>
		/// <param name="resource">Resource.</param>
		/// <param name="areIdentifiers">If set to <c>true</c> the data holds resource identifiers.</param>
		public PrimaryData(Resource resource, bool areIdentifiers)
		{
			// A null resource is stored as is, and Resource then returns null.
			this.resources.Add(resource);
			this.type = PrimaryDataType.SingleResource;
			this.areIdentifiers = areIdentifiers;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonApi.PrimaryData"/> class.
		/// </summary>
		/// <param name="resources">Resources.</param>
		/// <param name="areIdentifiers">If set to <c>true</c> the data holds resource identifiers.</param>
		public PrimaryData(List<Resource> resources, bool areIdentifiers)
		{
			// The elements are copied, so later changes to the caller's list do not show here. Add
			// through Resources instead.
			this.resources.AddRange(resources);
			this.type = PrimaryDataType.ResourceCollection;
			this.areIdentifiers = areIdentifiers;
		}

		/// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
		public PrimaryDataType Type
		{
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is identifier.
		/// </summary>
		/// <value><c>true</c> if this instance is identifier; otherwise, <c>false</c>.</value>
		public bool IsIdentifier
		{
			get
			{
				return this.areIdentifiers;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is resource.
		/// </summary>
		/// <value><c>true</c> if this instance is resource; otherwise, <c>false</c>.</value>
		public bool IsResource
		{
			get
			{
				return !this.areIdentifiers;
			}
		}

		/// <summary>
		/// Gets the resources.
		/// </summary>
		/// <value>The resources.</value>
		public List<Resource> Resources
		{
			get
			{
				// Resources is only for a collection and Resource only for a single resource.
				// Using the wrong one throws AccessViolationException.
				if (this.Type != PrimaryDataType.ResourceCollection)
				{
					throw new System.AccessViolationException("Do not access resource of the incorrect type.");
				}
				return this.resources;
			}
		}

		/// <summary>
		/// Gets the resource.
		/// </summary>
		/// <value>The resource.</value>
		public Resource Resource
		{
			get
			{
				if (this.Type != PrimaryDataType.SingleResource)
				{
					throw new System.AccessViolationException("Do not access resource of the incorrect type.");
				}

				// Returns null when the list is empty.
				return this.resources.FirstOrDefault();
			}
		}
	}
}
