// Stand-in for Zenject: the chain after BindFactory (FromPrefab).
namespace Zenject
{
    public class FactoryBinder
    {
        private readonly Binding binding;

        internal FactoryBinder(Binding binding)
        {
            this.binding = binding;
        }

        /// <summary>Each Create instantiates the prefab (a GameObject or a component of one) and
        /// injects it with the Create arguments.</summary>
        public void FromPrefab(UnityEngine.Object prefab)
        {
            binding.Prefab = prefab;
        }
    }
}
