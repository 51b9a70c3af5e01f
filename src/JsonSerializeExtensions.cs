/*
 * Converts objects to and from JSON text through one FullSerializer fsSerializer that every method
 * shares. Serializing maps an object to fsData, then fsJsonPrinter writes it as compact or
 * indented text. Deserializing parses text to fsData with fsJsonParser, then maps it onto the
 * requested type. The plain methods let failures surface as exceptions, while the Try variants
 * catch them and report false with a null output. Each public method calls EnsureSerializer first,
 * so the shared field is set before any use.
 */
using FullSerializer;

/// <summary>
/// JSON and full serializer methods extensions.
/// </summary>
public static class JsonSerializeExtensions
{
    /// <summary>
    /// Shared by every call; EnsureSerializer creates it on first use and keeps it in place
    /// afterwards.
    /// </summary>
    private static fsSerializer serializer;

    public static string JsonSerialize(this object value, System.Type type, bool prettifyJson = false)
    {
        EnsureSerializer();

        fsData serializedData;
        // AssertSuccessWithoutWarnings turns a failed result, and also one that carries warnings,
        // into an exception, so text is returned only for a clean conversion.
        serializer.TrySerialize(type, value, out serializedData).AssertSuccessWithoutWarnings();

        return prettifyJson ? fsJsonPrinter.PrettyJson(serializedData) : fsJsonPrinter.CompressedJson(serializedData);
    }

    public static string JsonSerialize<T>(this T value, bool prettifyJson = false) where T : class
    {
        EnsureSerializer();

        fsData serializedData;
        serializer.TrySerialize(value, out serializedData).AssertSuccessWithoutWarnings();

        return prettifyJson ? fsJsonPrinter.PrettyJson(serializedData) : fsJsonPrinter.CompressedJson(serializedData);
    }

    public static object JsonDeserialize(this string serializedState, System.Type type)
    {
        object deserialized = null;

        EnsureSerializer();

        // Null or empty input becomes "{}", so the parser receives an empty JSON object rather
        // than nothing.
        serializedState = EnsureValidJson(serializedState);
        fsData parserData = fsJsonParser.Parse(serializedState);
        serializer.TryDeserialize(parserData, type, ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized;
    }

    public static T JsonDeserialize<T>(this string serializedState) where T : class
    {
        T deserialized = null;

        EnsureSerializer();

        serializedState = EnsureValidJson(serializedState);
        fsData parserData = fsJsonParser.Parse(serializedState);
        serializer.TryDeserialize(parserData, ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized;
    }

    // fail-safe

    /// <summary>
    /// Tries to serialize an object into JSON. If serialization fails, the method returns false.
    /// </summary>
    public static bool TryJsonSerialize<T>(this T value, out string serialized, bool prettifyJson = false) where T : class
    {
        try
        {
            EnsureSerializer();

            fsData serializedData;
            fsResult result = serializer.TrySerialize(value, out serializedData);
            // A failure or warning throws here and lands in the catch block, which gives the same
            // false and null outcome as the check below.
            fsResult nextResult = result.AssertSuccessWithoutWarnings();

            if (!nextResult.Succeeded)
            {
                serialized = null;
                return false;
            }

            serialized = prettifyJson ? fsJsonPrinter.PrettyJson(serializedData) : fsJsonPrinter.CompressedJson(serializedData);
            return true;
        }
        catch
        {
            serialized = null;
            return false;
        }
    }

    /// <summary>
    /// Tries to deserialize a JSON into an instance of T type. If deserialization fails, the method returns false.
    /// </summary>
    public static bool TryJsonDeserialize<T>(this string serializedState, out T deserialized) where T : class
    {
        try
        {
            // deserialized must be definitely assigned before it can be passed by ref further
            // down; this also covers the case where an exception is raised before that call.
            deserialized = null;

            EnsureSerializer();

            serializedState = EnsureValidJson(serializedState);
            fsData parserData = fsJsonParser.Parse(serializedState);

            fsResult result = serializer.TryDeserialize(parserData, ref deserialized);
            fsResult nextResult = result.AssertSuccessWithoutWarnings();

            if (!nextResult.Succeeded)
            {
                deserialized = null;
                return false;
            }

            return true;
        }
        catch
        {
            deserialized = null;
            return false;
        }
    }

    /// <summary>
    /// Replaces only null or empty text; any other string, valid JSON or not, goes to the parser
    /// unchanged.
    /// </summary>
    private static string EnsureValidJson(string serializedState)
    {
        if (string.IsNullOrEmpty(serializedState))
        {
            return "{}";
        }

        return serializedState;
    }

    private static void EnsureSerializer()
    {
        if (serializer != null)
        {
            return;
        }

        serializer = new fsSerializer();
    }
}
