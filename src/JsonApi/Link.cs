using System;
using FullSerializer;

namespace JsonApi
{
	/// <summary>
	/// The link class.
	/// </summary>
	[fsObject(Converter = typeof(LinkConverter))]
	public class Link
	{
		[fsProperty]
		private string href;

		[fsProperty]
		private Meta meta;

		/// <summary>
		/// Initializes a new instance of the <see cref="Link"/> class.
		/// </summary>
		/// <param name="href">Href.</param>
		/// <param name="meta">Meta.</param>
		public Link (string href, Meta meta = null)
		{
			this.href = href;
			this.meta = meta;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Link"/> class.
		/// </summary>
		public Link ()
		{
			
		}

		/// <summary>
		/// Gets or sets the href.
		/// </summary>
		/// <value>The href.</value>
		public string Href
		{
			get
			{
				return this.href;
			}
			set
			{
				this.href = value;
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
		/// Returns a <see cref="System.String"/> that represents the current <see cref="JsonApi.Link"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="JsonApi.Link"/>.</returns>
		public override string ToString()
		{
			// A null href or meta prints as empty, e.g. "href: <a>, meta: <>". A set meta prints
			// its type name, not its entries, since Meta does not override ToString.
			return "href: <" + this.href + ">, meta: <" + this.meta + ">";
		}
	}
}
