// Stand-in for the MessageFormat library's formatter interface (Torrotec.Framework.MessageFormat).
using System.Collections.Generic;

namespace Torrotec.Framework.MessageFormat
{
    public interface IMessageFormatter
    {
        string FormatMessage(string pattern, IDictionary<string, object> args);
    }
}
