using System;

namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Operations to deal with relative and absolute Uris.
    /// </summary>
    public static class UriExtensions
    {
        public static Uri CombineUri(this string baseUri, string relativeOrAbsoluteUri)
        {
            return new Uri(new Uri(baseUri), relativeOrAbsoluteUri);
        }

        public static string CombineUriToString(this string baseUri, string relativeOrAbsoluteUri)
        {
            return (new Uri(new Uri(baseUri), relativeOrAbsoluteUri).ToString());
        }
    }
}
