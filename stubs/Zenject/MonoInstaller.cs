// Stand-in for Zenject (MonoInstaller): a scene component whose InstallBindings its scene context
// runs against the context's container.
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        internal void Install(DiContainer container)
        {
            Container = container;
            container.Inject(this);
            InstallBindings();
        }

        public abstract void InstallBindings();
    }
}
