// Stand-in for Zenject: what one Bind call holds (contracts, how to make the value, scope).
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal sealed class Binding
    {
        public readonly List<Type> Contracts = new List<Type>();
        public Type Concrete;
        public object Instance;
        public bool HasInstance;
        public bool OnNewGameObject;
        public bool InHierarchy;
        public UnityEngine.Object Prefab;
        public bool Single;
        public object[] Arguments = new object[0];
    }
}
