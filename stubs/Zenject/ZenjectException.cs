// Stand-in for Zenject (ZenjectException): a binding or injection that cannot be done.
using System;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
