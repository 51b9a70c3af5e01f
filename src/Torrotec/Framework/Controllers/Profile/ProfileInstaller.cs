using Torrotec.Framework.Models.Profile;
using Zenject;

namespace Torrotec.Framework.Controllers.Profile
{
    /// <summary>
    /// Binds the profile scene: its model, and its controller and views from the scene.
    /// </summary>
    public class ProfileInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ProfileModel>().FromGameObject().AsSingle();
            Container.Bind<ProfileController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<GroupSelectionView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<OrganisationSelectionView>().FromComponentInHierarchy().AsSingle();
        }
    }
}
