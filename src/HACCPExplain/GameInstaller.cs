/*
 * Builds the quiz controller eagerly and binds its command class, under its interfaces and itself,
 * as one instance.
 */
using Zenject;

namespace HACCPExplain
{
    public class GameInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<GameController>().AsSingle().NonLazy();
            Container.BindAllInterfacesAndSelf<GameCommand>().To<GameCommand>().AsSingle();
        }
    }
}
