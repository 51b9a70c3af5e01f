/*
 * Binds the scenario controller as a NonLazy single, so the scenario starts during installation,
 * together with the shared command and feedback-sound singletons.
 */
using GameFeedback;
using Zenject;

namespace GlobalGameScripts
{
    public class GlobalGameInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IGlobalGameController>().To<GlobalGameController>().AsSingle().NonLazy();
            Container.Bind<GlobalGameCommand>().AsSingle();
            Container.Bind<FeedbackSounds>().AsSingle();
        }
    }
}
