using System.Collections.Generic;

namespace JsonApi
{
	/// <summary>
	/// The included class.
	/// </summary>
	public class Included : List<Resource>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Included"/> class.
		/// </summary>
		public Included()
		{			
		}
	}
}
