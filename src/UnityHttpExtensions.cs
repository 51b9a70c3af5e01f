/*
 * Lets a UnityHTTP request accept a header as a key/value pair, passing its key and value to the
 * request's own AddHeader.
 */
using System.Collections.Generic;
using UnityHTTP;

public static class UnityHttpExtensions {
    public static void AddHeader(this Request request, KeyValuePair<string, string> header) {
        request.AddHeader(header.Key, header.Value);
    }
}
