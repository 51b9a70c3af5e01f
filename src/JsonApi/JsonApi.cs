using System;
using FullSerializer;

namespace JsonApi
{
	/// <summary>
	/// The jsonapi object.
	/// </summary>
	[fsObject(Converter = typeof(JsonApiConverter))]
	public class JsonApi
	{
		[fsProperty]
		private string version;

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonApi"/> class with the given version.
		/// </summary>
		/// <param name="version">Version.</param>
		public JsonApi(string version)
		{
			this.version = version;
		}

		/// <summary>
		/// Parameterless constructor for the serializer; Version stays null until set.
		/// </summary>
		public JsonApi()
		{
		}

		/// <summary>
		/// Gets or sets the version.
		/// </summary>
		/// <value>The version.</value>
		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}
	}
}
