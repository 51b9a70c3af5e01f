// Stand-in for the SimpleJSON library's JSONClass: a JSON object whose members keep their order.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONClass : JSONNode
    {
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, JSONNode> members = new Dictionary<string, JSONNode>();

        // A missing member reads as an empty node; setting its AsFloat adds it to this object.
        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return members.TryGetValue(key, out node) ? node : new Missing { Parent = this, Key = key };
            }
            set
            {
                if (!members.ContainsKey(key))
                {
                    keys.Add(key);
                }
                members[key] = value;
            }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (string key in keys)
                {
                    yield return members[key];
                }
            }
        }

        internal override void Write(StringBuilder builder)
        {
            builder.Append('{');
            for (int i = 0; i < keys.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                WriteString(builder, keys[i]);
                builder.Append(':');
                members[keys[i]].Write(builder);
            }
            builder.Append('}');
        }

        private class Missing : JSONNode
        {
            public JSONClass Parent;
            public string Key;

            public override float AsFloat
            {
                get { return 0f; }
                set
                {
                    var data = new JSONData(null);
                    data.AsFloat = value;
                    Parent[Key] = data;
                }
            }

            internal override void Write(StringBuilder builder)
            {
                builder.Append("null");
            }
        }
    }
}
