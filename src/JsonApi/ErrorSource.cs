using System;
using FullSerializer;

namespace JsonApi
{
	/// <summary>
	/// The error source class.
	/// </summary>
	[fsObject(Converter = typeof(ErrorSourceConverter))]
	public class ErrorSource
	{
		[fsProperty]
		private string pointer;

		[fsProperty]
		private string parameter;

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorSource"/> class.
		/// </summary>
		/// <param name="pointer">Pointer.</param>
		/// <param name="parameter">Parameter.</param>
		public ErrorSource (string pointer, string parameter)
		{
			// Either value may be null. The constructor takes the pointer first, but
			// Error.ToString prints the parameter first.
			this.pointer = pointer;
			this.parameter = parameter;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorSource"/> class.
		/// </summary>
		public ErrorSource ()
		{
		}

		/// <summary>
		/// Gets or sets the pointer.
		/// </summary>
		/// <value>The pointer.</value>
		public string Pointer
		{
			get
			{
				return this.pointer;
			}
			set
			{
				this.pointer = value;
			}
		}

		/// <summary>
		/// Gets or sets the parameter.
		/// </summary>
		/// <value>The parameter.</value>
		public string Parameter
		{
			get
			{
				return this.parameter;
			}
			set
			{
				this.parameter = value;
			}
		}
	}
}
