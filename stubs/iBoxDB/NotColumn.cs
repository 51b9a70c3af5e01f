// Stand-in for the iBoxDB NotColumn attribute (iBoxDB.LocalServer.NotColumn): properties carrying it (or a subclass) are not stored.
using System;

namespace iBoxDB.LocalServer
{
    public class NotColumn : Attribute
    {
    }
}
