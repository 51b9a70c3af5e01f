/*
 * Registers the quiz services with the Zenject container. NonLazy builds the game controller and
 * the question store as soon as the bindings are installed, even before anything requests them.
 */
namespace Quiz
{
    using GlobalGameScripts;
    using Zenject;

    public class GameInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IGlobalGameController>().To<GameController>().AsSingle().NonLazy();
            Container.Bind<QuestionDataPersistence>().AsSingle().NonLazy();

            Container.Bind<GlobalGameCommand>().AsSingle();
            Container.BindAllInterfacesAndSelf<GameCommand>().To<GameCommand>().AsSingle();

            Container.Bind<GameFeedback.FeedbackSounds>().AsSingle();
        }
    }
}
