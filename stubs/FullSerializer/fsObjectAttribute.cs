// Stand-in for FullSerializer (FullSerializer.fsObjectAttribute): names the converter of a type.
using System;

namespace FullSerializer
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class fsObjectAttribute : Attribute
    {
        public Type Converter { get; set; }
    }
}
