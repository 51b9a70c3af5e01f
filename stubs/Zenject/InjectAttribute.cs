// Stand-in for Zenject (InjectAttribute): marks a field, property, method, constructor or
// parameter that the container fills; Id picks a binding made with WithId.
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
