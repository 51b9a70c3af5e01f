/*
 * Binds the controller so it is built at install time, and shares one GameCommand under its own
 * type and interfaces.
 */
namespace ChoppingBoard
{
    using GlobalGameScripts;
    using UnityEngine;
    using Zenject;

    public class GameInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<GameController>().AsSingle().NonLazy();
            Container.BindAllInterfacesAndSelf<GameCommand>().To<GameCommand>().AsSingle();
        }
    }
}
