/*
 * Registers a console command class while a scenario runs. The installer binds GameController
 * non-lazily, so its constructor runs at install time and adds the GameCommand singleton to the
 * CommandService. The end handler removes that same instance.
 */
using Torrotec.Framework;
using UnityEngine;
using Zenject;
using Torrotec.Framework.Console;

namespace ChooseTheDelivery
{
    public class GameCommand : ICommandClass
    {
        [Command("Yo")]
        public string Yo()
        {
            return string.Format("Yo");
        }
    }

    public class GameController
    {
        public GameController(GlobalGameScripts.IGlobalGameController globalGameController, CommandService commandService, GameCommand gameCommand)
        {
            commandService.AddCommandClass(gameCommand);
            // The handler ignores the ended-correctly flag, so the commands are removed whether
            // the scenario succeeds or fails.
            globalGameController.EndScenarioEvent += correctly => commandService.RemoveCommandClass(gameCommand);
            
        }
    }

    public class GameInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<GameController>().AsSingle().NonLazy();
            Container.BindAllInterfacesAndSelf<GameCommand>().To<GameCommand>().AsSingle();
        }
    }
}
