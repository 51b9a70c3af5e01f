using System;
using System.Collections.Generic;

namespace JsonApi
{
	/// <summary>
	/// An object containing links related to the jsonapi object. (https://github.com/json-api/json-api/blob/master/format/1.0/Document.md#linksobject)
	/// Wrapper class around Dictionary.
	/// </summary>
	[Serializable]
	public class Links : Dictionary<string, Link>
	{
		public Links()
		{
		}

		/// <summary>
		/// Returns null for an absent name instead of throwing. Keys use the default case-sensitive
		/// comparer, and a null name throws.
		/// </summary>
		public Link GetLink(string linkName)
		{
			if (!this.ContainsKey(linkName))
			{
				return null;
			}

			return this[linkName];
		}

		/// <summary>
		/// Gets the self link.
		/// </summary>
		/// <value>The self.</value>
		public Link Self
		{
			get
			{
				return this.GetLink("self");
			}
		}

		/// <summary>
		/// Gets the related link.
		/// </summary>
		/// <value>The related.</value>
		public Link Related
		{
			get
			{
				return this.GetLink("related");
			}
		}

		/// <summary>
		/// Gets the first link.
		/// </summary>
		/// <value>The first.</value>
		public Link First
		{
			get
			{
				return this.GetLink("first");
			}
		}

		/// <summary>
		/// Gets the next link.
		/// </summary>
		/// <value>The next.</value>
		public Link Next
		{
			get
			{
				return this.GetLink("next");
			}
		}

		/// <summary>
		/// Gets the previous link.
		/// </summary>
		/// <value>The previous.</value>
		public Link Previous
		{
			get
			{
				// The previous-page link is stored under "prev", not "previous".
				return this.GetLink("prev");
			}
		}

		/// <summary>
		/// Gets the last link.
		/// </summary>
		/// <value>The last.</value>
		public Link Last
		{
			get
			{
				return this.GetLink("last");
			}
		}

		/// <summary>
		/// Gets the about link.
		/// </summary>
		/// <value>The about.</value>
		public Link About
		{
			get
			{
				return this.GetLink("about");
			}
		}
	}
}
