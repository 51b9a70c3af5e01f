/*
 * Binds the mission card factory so that each Create call instantiates the serialized card prefab
 * with injection applied. MissionSelectionController uses it to build one card per mission.
 */
using Torrotec.Framework.Controllers.MissionSelection;
using Torrotec.Framework.Controllers.Profile;
using Torrotec.Framework.Models.Profile;
using Torrotec.Framework.Views.Profile;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.Controllers.MissionSelection
{
    public class MissionSelectionInstaller : MonoInstaller
    {
        [SerializeField] GameObject MissionSelectPrefab;

        public override void InstallBindings()
        {
            Container.BindFactory<SelectMissionController, SelectMissionController.Factory>().FromPrefab(MissionSelectPrefab);
        }
    }
}
