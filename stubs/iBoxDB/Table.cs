// Part of the iBoxDB stand-in: one table, its key columns, its rows as JSON objects and its declared indexes.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace iBoxDB.LocalServer
{
    internal class Table
    {
        internal readonly string[] Key;
        internal List<JsonObject> Rows = new List<JsonObject>();
        internal Dictionary<string, bool> Indexes = new Dictionary<string, bool>();

        internal Table(string[] key)
        {
            Key = key;
        }

        internal Table Copy()
        {
            return new Table(Key) { Rows = new List<JsonObject>(Rows), Indexes = Indexes };
        }

        internal object[] KeyOf(object value)
        {
            return Key.Select(column => value.GetType().GetProperty(column).GetValue(value)).ToArray();
        }

        internal int Find(object[] key)
        {
            return Rows.FindIndex(row => key.Length == Key.Length && Key.Select((column, i) => Query.Compare(Plain(row[column]), key[i]) == 0).All(same => same));
        }

        /// <summary>The first unique column whose value another row (not at index) already holds, else null.</summary>
        internal string UniqueClash(object value, int index)
        {
            foreach (var unique in Indexes.Where(i => i.Value))
            {
                object held = value.GetType().GetProperty(unique.Key).GetValue(value);
                if (held != null && Rows.Where((row, i) => i != index).Any(row => Query.Compare(Plain(row[unique.Key]), held) == 0))
                {
                    return unique.Key;
                }
            }
            return null;
        }

        internal static object Plain(JsonNode node)
        {
            return node == null ? null : node.Deserialize<object>(DB.Options);
        }
    }
}
