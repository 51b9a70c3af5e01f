using System;
using FullSerializer;

namespace JsonApi
{
	/// <summary>
	/// The error class.
	/// </summary>
	[fsObject(Converter = typeof(ErrorConverter))]
	public class Error
	{
		[fsProperty]
		private string id;

		[fsProperty]
		private Links links;

		[fsProperty]
		private string status;

		[fsProperty]
		private string code;

		[fsProperty]
		private string title;

		[fsProperty]
		private string detail;

		[fsProperty]
		private ErrorSource source;

		[fsProperty]
		private Meta meta;

		/// <summary>
		/// Initializes a new instance of the <see cref="Error"/> class.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="links">Links.</param>
		/// <param name="status">Status.</param>
		/// <param name="code">Code.</param>
		/// <param name="title">Title.</param>
		/// <param name="detail">Detail.</param>
		/// <param name="source">Source.</param>
		/// <param name="meta">Meta.</param>
		public Error (string id, Links links, string status, string code, string title, string detail, ErrorSource source, Meta meta)
		{
			// All members are stored as given and any of them may be null. ToString skips the null
			// ones.
			this.id = id;
			this.links = links;
			this.status = status;
			this.code = code;
			this.title = title;
			this.detail = detail;
			this.source = source;
			this.meta = meta;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Error"/> class.
		/// </summary>
		public Error ()
		{
		}

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		/// <summary>
		/// Gets or sets the links.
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
		/// Gets or sets the status.
		/// </summary>
		/// <value>The status.</value>
		public string Status
		{
			get
			{
				return this.status;
			}
			set
			{
				this.status = value;
			}
		}

		/// <summary>
		/// Gets or sets the code of the error.
		/// </summary>
		/// <value>The code.</value>
		public string Code
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		/// <summary>
		/// Gets or sets the detail.
		/// </summary>
		/// <value>The detail.</value>
		public string Detail
		{
			get
			{
				return this.detail;
			}
			set
			{
				this.detail = value;
			}
		}

		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public ErrorSource Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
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
		/// Returns a <see cref="System.String"/> that represents the current <see cref="JsonApi.Error"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="JsonApi.Error"/>.</returns>
		public override string ToString()
		{
			// Each non-null member goes on its own line in the order id, status, code, title,
			// detail, source. Links and meta are left out, and with every member null the result
			// is empty. Example: status "404" and title "Not Found" give "404\nNot Found\n".
			string str = string.Empty;

			if (this.id != null) str += this.id + "\n"; 
			if (this.status != null) str += this.status + "\n"; 
			if (this.code != null) str += this.code + "\n"; 
			if (this.title != null) str += this.title + "\n"; 
			if (this.detail != null) str += this.detail + "\n"; 
			// Parameter and pointer are joined without a separator, so parameter "page" and
			// pointer "/data" print as "page/data".
			if (this.source != null) str += this.source.Parameter + this.source.Pointer + "\n";

			return str;
		}
	}
}
