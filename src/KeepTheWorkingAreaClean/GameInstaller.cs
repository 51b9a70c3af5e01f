/*
 * Binds the controller as an eager singleton so it subscribes to the items when the scene
 * installs, plus one command instance.
 */
using UnityEngine;
using Zenject;

namespace KeepTheWorkingAreaClean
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
