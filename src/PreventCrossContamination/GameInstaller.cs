/*
 * Zenject bindings: GameController is a NonLazy single, built at install time so its constructor
 * registers the command. GameCommand is a single instance injected into that constructor.
 */
namespace PreventCrossContamination
{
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
