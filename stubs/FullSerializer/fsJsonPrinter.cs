// Stand-in for FullSerializer (FullSerializer.fsJsonPrinter): writes fsData as JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace FullSerializer
{
    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            var output = new StringBuilder();
            Write(data, output, null, 0);
            return output.ToString();
        }

        // Two spaces per level, "\n" line ends.
        public static string PrettyJson(fsData data)
        {
            var output = new StringBuilder();
            Write(data, output, "  ", 0);
            return output.ToString();
        }

        private static void Write(fsData data, StringBuilder output, string indent, int depth)
        {
            switch (data.Type)
            {
                case fsDataType.Null:
                    output.Append("null");
                    break;
                case fsDataType.Boolean:
                    output.Append(data.AsBool ? "true" : "false");
                    break;
                case fsDataType.Int64:
                    output.Append(data.AsInt64.ToString(CultureInfo.InvariantCulture));
                    break;
                case fsDataType.Double:
                    // Keeps a fraction mark so the value reads back as a Double.
                    string number = data.AsDouble.ToString("R", CultureInfo.InvariantCulture);
                    output.Append(number);
                    if (number.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0)
                    {
                        output.Append(".0");
                    }
                    break;
                case fsDataType.String:
                    WriteString(data.AsString, output);
                    break;
                case fsDataType.Array:
                    List<fsData> list = data.AsList;
                    output.Append('[');
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0) output.Append(',');
                        NewLine(output, indent, depth + 1);
                        Write(list[i], output, indent, depth + 1);
                    }
                    if (list.Count > 0) NewLine(output, indent, depth);
                    output.Append(']');
                    break;
                default:
                    Dictionary<string, fsData> dictionary = data.AsDictionary;
                    output.Append('{');
                    bool first = true;
                    foreach (KeyValuePair<string, fsData> entry in dictionary)
                    {
                        if (!first) output.Append(',');
                        first = false;
                        NewLine(output, indent, depth + 1);
                        WriteString(entry.Key, output);
                        output.Append(indent == null ? ":" : ": ");
                        Write(entry.Value, output, indent, depth + 1);
                    }
                    if (dictionary.Count > 0) NewLine(output, indent, depth);
                    output.Append('}');
                    break;
            }
        }

        private static void NewLine(StringBuilder output, string indent, int depth)
        {
            if (indent == null)
            {
                return;
            }
            output.Append('\n');
            for (int i = 0; i < depth; i++)
            {
                output.Append(indent);
            }
        }

        private static void WriteString(string text, StringBuilder output)
        {
            output.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': output.Append("\\\""); break;
                    case '\\': output.Append("\\\\"); break;
                    case '\n': output.Append("\\n"); break;
                    case '\r': output.Append("\\r"); break;
                    case '\t': output.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            output.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            output.Append(c);
                        }
                        break;
                }
            }
            output.Append('"');
        }
    }
}
