using Torrotec.Framework.Models.Login;
using Torrotec.Framework.Views.Login;
using Zenject;

namespace Torrotec.Framework.Controllers.Login
{
    /// <summary>
    /// Binds the login scene: its model, and its controller and views from the scene.
    /// </summary>
    public class LoginInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<LoginModel>().FromGameObject().AsSingle();
            Container.Bind<LoginController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<ErrorView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<SuccesView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<LoginButtonView>().FromComponentInHierarchy().AsSingle();
        }
    }
}
