using System.Collections.Generic;
using FullSerializer;

namespace JsonApi
{
	/// <summary>
	/// The Json:Api meta class.
	/// A meta object containing non-standard meta-information about a link or a resource object that can be connected to it.
	/// </summary>
	[fsObject(Converter = typeof(MetaConverter))]
	public class Meta : Dictionary<string,object>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Meta"/> class.
		/// </summary>
		public Meta()
		{
		}

		/// <summary>
		/// Gets the member with the given name.
		/// </summary>
		/// <returns>The member.</returns>
		/// <param name="memberName">Member name.</param>
		public object GetMember(string memberName)
		{
			// Returns null both for a missing member and for one stored with a null value, so the
			// two cannot be told apart here.
			if (!this.ContainsKey(memberName))
			{
				return null;
			}

			return this[memberName];
		}
	}
}
