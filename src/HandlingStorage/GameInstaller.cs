/*
 * Binds the controller as an eagerly created singleton, and one shared command instance.
 */
using UnityEngine;
using Zenject;

namespace HandlingStorage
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
