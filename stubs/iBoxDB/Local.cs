// Stand-in for the iBoxDB untyped row (iBoxDB.LocalServer.Local): column name to value.
using System.Collections.Generic;

namespace iBoxDB.LocalServer
{
    public class Local : Dictionary<string, object>
    {
    }
}
