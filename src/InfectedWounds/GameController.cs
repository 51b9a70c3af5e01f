/*
 * Holds this scene's controller, console command and installer. Because the installer binds the
 * controller as an eagerly built singleton, its constructor adds the command class when the scene
 * starts, and the class is removed when the scenario ends.
 */
using Torrotec.Framework.Console;
using GlobalGameScripts;
using Zenject;

namespace InfectedWounds
{
  public class GameController
  {
    public WoundedOrSickType WoundedOrSickType { get; private set; }

    public GameController(IGlobalGameController globalGameController, CommandService commandService, GameCommand gameCommand)
    {
      commandService.AddCommandClass(gameCommand);
      globalGameController.EndScenarioEvent += correctly => commandService.RemoveCommandClass(gameCommand);

    }
  }

  public class GameCommand : ICommandClass
  {
    [Command("Yo")]
    public string Yo()
    {
      return $"Yo";
    }
  }

  /// <summary>
  /// Binding GameCommand as all its interfaces and itself also lets it resolve as ICommandClass.
  /// </summary>
  public class GameInstaller : MonoInstaller
  {
    public override void InstallBindings()
    {
      Container.Bind<GameController>().AsSingle().NonLazy();
      Container.BindAllInterfacesAndSelf<GameCommand>().To<GameCommand>().AsSingle();
    }
  }
}
