// Stand-in for the SimpleJSON library's JSONArray: an ordered list of JSON values.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override IEnumerable<JSONNode> Childs
        {
            get { return items; }
        }

        public override void Add(JSONNode item)
        {
            items.Add(item);
        }

        internal override void Write(StringBuilder builder)
        {
            builder.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                items[i].Write(builder);
            }
            builder.Append(']');
        }
    }
}
