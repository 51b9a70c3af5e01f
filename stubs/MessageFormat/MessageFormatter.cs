// Stand-in for the MessageFormat library's formatter: fills {name} placeholders from the arguments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Torrotec.Framework.MessageFormat
{
    public class MessageFormatter : IMessageFormatter
    {
        private static readonly Regex Placeholder = new Regex(@"\{\s*(\w+)\s*\}");

        // Patterns are scanned on each call, so there is nothing to cache, and values are written
        // with the invariant culture whatever the locale.
        public MessageFormatter(bool useCache, string locale)
        {
        }

        // A placeholder without an argument stays as written; a null value becomes empty.
        public string FormatMessage(string pattern, IDictionary<string, object> args)
        {
            return Placeholder.Replace(pattern, match =>
            {
                object value;
                if (args == null || !args.TryGetValue(match.Groups[1].Value, out value))
                {
                    return match.Value;
                }
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            });
        }
    }
}
