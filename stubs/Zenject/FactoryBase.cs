// Stand-in for Zenject: what the factories share: the container and binding that made them.
using UnityEngine;

namespace Zenject
{
    public abstract class FactoryBase
    {
        internal DiContainer container;
        internal Binding binding;

        protected T Make<T>(params object[] arguments)
        {
            if (binding.Prefab != null)
            {
                return container.InstantiatePrefabForComponent<T>(binding.Prefab, arguments);
            }
            return (T)container.Instantiate(typeof(T), arguments);
        }
    }
}
