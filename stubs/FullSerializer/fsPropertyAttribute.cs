// Stand-in for FullSerializer (FullSerializer.fsPropertyAttribute): marks a private field or property for serialization.
using System;

namespace FullSerializer
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsPropertyAttribute : Attribute
    {
    }
}
