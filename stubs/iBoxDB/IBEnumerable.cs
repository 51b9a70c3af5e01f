// Stand-in for the iBoxDB result set (iBoxDB.LocalServer.IBEnumerable<T>): a list of fresh copies of the selected rows.
using System.Collections.Generic;

namespace iBoxDB.LocalServer
{
    public class IBEnumerable<T> : List<T>
    {
        internal IBEnumerable(IEnumerable<T> items) : base(items)
        {
        }
    }
}
