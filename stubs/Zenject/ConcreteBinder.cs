// Stand-in for Zenject: the chain after Bind (To, FromInstance, FromGameObject, AsSingle,
// WithArguments, NonLazy).
using System;

namespace Zenject
{
    public class ConcreteBinder
    {
        private readonly DiContainer container;
        internal readonly Binding binding;

        internal ConcreteBinder(DiContainer container, Binding binding)
        {
            this.container = container;
            this.binding = binding;
        }

        public ConcreteBinder To<TConcrete>()
        {
            binding.Concrete = typeof(TConcrete);
            return this;
        }

        public ConcreteBinder FromInstance(object instance)
        {
            binding.Instance = instance;
            binding.HasInstance = true;
            return this;
        }

        /// <summary>The value is a new component on a new GameObject, injected before it awakes.</summary>
        public ConcreteBinder FromGameObject()
        {
            binding.OnNewGameObject = true;
            return this;
        }

        /// <summary>The value is the first such component in the container's scene.</summary>
        public ConcreteBinder FromComponentInHierarchy()
        {
            binding.InHierarchy = true;
            return this;
        }

        public ConcreteBinder AsSingle()
        {
            binding.Single = true;
            return this;
        }

        public ConcreteBinder WithArguments(params object[] arguments)
        {
            binding.Arguments = arguments;
            return this;
        }

        /// <summary>The value is made when installing ends (or at once, for a binding made later).</summary>
        public void NonLazy()
        {
            container.MakeNonLazy(binding);
        }
    }
}
