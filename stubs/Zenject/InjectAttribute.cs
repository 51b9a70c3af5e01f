// Stand-in for Zenject (InjectAttribute): marks a field, property, method, constructor or
// parameter that the container fills; with an Id, nothing fills it (no binding has an id here).
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }

        internal virtual bool Optional
        {
            get { return false; }
        }
    }
}
