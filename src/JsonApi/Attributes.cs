/*
 * Holds attribute values by name, serialized through a custom converter, with a lookup that
 * tolerates names that are absent.
 */
using System.Collections.Generic;
using FullSerializer;

namespace JsonApi
{
    [fsObject(Converter = typeof(AttributesConverter))]
    public class Attributes : Dictionary<string, object>
    {
        public Attributes() { }

        /// <summary>
        /// Returns null for a missing name instead of throwing.
        /// </summary>
        public object GetAttribute(string attributeName)
        {
            if (!ContainsKey(attributeName))
            {
                return null;
            }

            return this[attributeName];
        }
    }
}
