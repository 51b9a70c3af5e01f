using System;
using System.Collections.Generic;
using FullSerializer;

namespace JsonApi
{
	/// <summary>
	/// The relation data class.
	/// </summary>
	public class RelationData
	{
		[fsProperty]
		private List<ResourceIdentifier> resourceIdentifiers;

		/// <summary>
		/// Marked NonSerialized. The single-or-collection shape comes from the constructor used.
		/// </summary>
		[NonSerialized]
		private bool isSingle;

		/// <summary>
		/// Defaults to a single relation with an empty identifier list.
		/// </summary>
		public RelationData()
		{
			this.resourceIdentifiers = new List<ResourceIdentifier>();
			this.isSingle = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RelationData"/> class.
		/// </summary>
		/// <param name="resourceIdentifiers">Resource identifiers.</param>
		/// <param name="isSingle">If set to <c>true</c> is single.</param>
		public RelationData(List<ResourceIdentifier> resourceIdentifiers, bool isSingle)
		{
			// The list is kept by reference, not copied, so identifiers added later through
			// ResourceIdentifiers or by the caller appear here. Document builds to-many relations
			// this way.
			this.resourceIdentifiers = resourceIdentifiers;
			this.isSingle = isSingle;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RelationData"/> class.
		/// </summary>
		/// <param name="resourceIdentifier">Resource identifier.</param>
		public RelationData(ResourceIdentifier resourceIdentifier)
		{
			this.resourceIdentifiers = new List<ResourceIdentifier>();
			this.resourceIdentifiers.Add(resourceIdentifier);
			this.isSingle = true;
		}

		/// <summary>
		/// Gets the resource identifiers.
		/// </summary>
		/// <value>The resource identifiers.</value>
		public List<ResourceIdentifier> ResourceIdentifiers
		{
			get
			{
				return this.resourceIdentifiers;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a single value.
		/// </summary>
		/// <value><c>true</c> if this instance is single; otherwise, <c>false</c>.</value>
		public bool IsSingle
		{
			get
			{
				return this.isSingle;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a collection.
		/// </summary>
		/// <value><c>true</c> if this instance is collection; otherwise, <c>false</c>.</value>
		public bool IsCollection
		{
			get
			{
				return !this.isSingle;
			}
		}
	}
}
