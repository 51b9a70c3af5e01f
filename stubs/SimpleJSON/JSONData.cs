// Stand-in for the SimpleJSON library's JSONData: a string, number, boolean or null value.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        private string value;
        // Numbers and booleans are written without quotes.
        private bool bare;

        public JSONData(string value)
        {
            this.value = value;
        }

        internal JSONData(string value, bool bare)
        {
            this.value = value;
            this.bare = bare;
        }

        public override string Value
        {
            get { return value; }
        }

        public override float AsFloat
        {
            get { return base.AsFloat; }
            set
            {
                this.value = value.ToString(CultureInfo.InvariantCulture);
                bare = true;
            }
        }

        internal override void Write(StringBuilder builder)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (bare)
            {
                builder.Append(value);
            }
            else
            {
                WriteString(builder, value);
            }
        }
    }
}
