/*
 * A string-to-string dictionary type used for request headers; it adds no behavior.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JsonApi
{
	public class Headers : Dictionary<string, string>
	{
		public Headers() : base()
		{ }
	}
}
