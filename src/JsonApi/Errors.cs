using System.Collections.Generic;

namespace JsonApi
{
	/// <summary>
	/// The error collection class.
	/// </summary>
	public class Errors : List<Error>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Errors"/> class.
		/// </summary>
		public Errors ()
		{
		}
	}
}
