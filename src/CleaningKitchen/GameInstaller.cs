/*
 * Binds the scenario controller so it is built at install time, a shared GameCommand, and a
 * factory that takes Bubble.Parameters and creates Bubble objects from the serialized prefab.
 */
namespace CleaningKitchen
{
    using GlobalGameScripts;
    using UnityEngine;
    using Zenject;

    public class GameInstaller : MonoInstaller
    {
        [SerializeField]
        private Bubble bubblePrefab;

        public override void InstallBindings()
        {
            Container.Bind<GameController>().AsSingle().NonLazy();
            Container.BindAllInterfacesAndSelf<GameCommand>().To<GameCommand>().AsSingle();

            Container.BindFactory<Bubble.Parameters, Bubble, Bubble.Factory>()
         .FromPrefab(bubblePrefab);
        }
    }
}
