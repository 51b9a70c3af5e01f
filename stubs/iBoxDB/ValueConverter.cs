// Part of the iBoxDB stand-in: writes and reads values of type object so they come back with their exact .NET type
// (plain JSON for string, bool, null, int, double with '.', objects and arrays; {"$long"}, {"$float"}, {"$guid"}, {"$date"} tags).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace iBoxDB.LocalServer
{
    internal class ValueConverter : JsonConverter<object>
    {
        public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.Null:
                    return null;
                case JsonTokenType.String:
                    return reader.GetString();
                case JsonTokenType.True:
                    return true;
                case JsonTokenType.False:
                    return false;
                case JsonTokenType.Number:
                    int small;
                    long large;
                    if (reader.TryGetInt32(out small))
                    {
                        return small;
                    }
                    return reader.TryGetInt64(out large) ? large : (object)reader.GetDouble();
                case JsonTokenType.StartArray:
                    List<object> list = new List<object>();
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
                    {
                        list.Add(Read(ref reader, typeToConvert, options));
                    }
                    return list;
                default:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
                    {
                        string name = reader.GetString();
                        reader.Read();
                        if (dictionary.Count == 0 && name.StartsWith("$"))
                        {
                            object tagged = Tagged(name, ref reader);
                            reader.Read();
                            return tagged;
                        }
                        dictionary[name] = Read(ref reader, typeToConvert, options);
                    }
                    return dictionary;
            }
        }

        public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    break;
                case string text:
                    writer.WriteStringValue(text);
                    break;
                case bool flag:
                    writer.WriteBooleanValue(flag);
                    break;
                case int number:
                    writer.WriteNumberValue(number);
                    break;
                case double real:
                    string raw = real.ToString("R", CultureInfo.InvariantCulture);
                    writer.WriteRawValue(raw.IndexOfAny(new[] { '.', 'E' }) < 0 ? raw + ".0" : raw);
                    break;
                case long number:
                    writer.WriteStartObject();
                    writer.WriteNumber("$long", number);
                    writer.WriteEndObject();
                    break;
                case float real:
                    writer.WriteStartObject();
                    writer.WriteNumber("$float", real);
                    writer.WriteEndObject();
                    break;
                case Guid guid:
                    writer.WriteStartObject();
                    writer.WriteString("$guid", guid);
                    writer.WriteEndObject();
                    break;
                case DateTime time:
                    writer.WriteStartObject();
                    writer.WriteString("$date", time);
                    writer.WriteEndObject();
                    break;
                case IDictionary dictionary:
                    writer.WriteStartObject();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        writer.WritePropertyName(entry.Key.ToString());
                        Write(writer, entry.Value, options);
                    }
                    writer.WriteEndObject();
                    break;
                case IEnumerable list:
                    writer.WriteStartArray();
                    foreach (object item in list)
                    {
                        Write(writer, item, options);
                    }
                    writer.WriteEndArray();
                    break;
                default:
                    JsonSerializer.Serialize(writer, value, value.GetType(), options);
                    break;
            }
        }

        private static object Tagged(string tag, ref Utf8JsonReader reader)
        {
            switch (tag)
            {
                case "$long":
                    return reader.GetInt64();
                case "$float":
                    return reader.GetSingle();
                case "$guid":
                    return reader.GetGuid();
                case "$date":
                    return reader.GetDateTime();
                default:
                    throw new JsonException("DB: unknown value tag " + tag);
            }
        }
    }
}
