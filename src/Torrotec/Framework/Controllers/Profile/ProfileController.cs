/*
 * Drives the profile screen. In Start it auto-selects the organisation and the group when the
 * player has exactly one of each, fills both dropdown views with the current selection or -1 for
 * none, and hides the welcome and icon views once the player has a group. The Select methods turn
 * dropdown indices into model objects, relying on the views listing names in the same order as the
 * model's GetOrganisations and GetGroups. OnSubmit applies the chosen group to the player and
 * queues the scene changes.
 */
using System;
using System.Linq;
using Torrotec.Framework.Models.Profile;
using Torrotec.Framework.Views;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.Controllers.Profile
{
    public class ProfileController : MonoBehaviour
    {
        private ProfileModel model;
        private Models.Profile.OrganisationSelectionView organisationView;
        private Models.Profile.GroupSelectionView groupView;
        private SceneControl sceneControl;

        [SerializeField] private Views.Profile.WelcomeUserView welcomeUserView;
        [SerializeField] GameIconView gameIconView;

        [Inject]
        public void MonoConstructor(SceneControl sceneControl, ProfileModel model, Models.Profile.GroupSelectionView groupView, Models.Profile.OrganisationSelectionView organisationView)
        {
            this.sceneControl = sceneControl;
            this.model = model;
            this.groupView = groupView;
            this.organisationView = organisationView;
        }

        public void Start()
        {
                if (model.GetOrganisations().Count() == 1)
                {
                    // Setting the organisation raises the model event, which makes the group view
                    // clear the group; the SelectGroup(0) below then picks the only group.
                    SelectOrganisation(0);
                    if (model.GetGroups(model.GetOrganisations().First()).Count() == 1)
                    {
                        SelectGroup(0);
                    }
                }
                
                if (model.SelectedOrganisation != null)
                {
                    // The selected index is found in the same sorted list that supplies the names,
                    // so the dropdown highlights the matching entry.
                    organisationView.SetOrganisations(model.GetOrganisations().Select(o=>o.DisplayName), model.GetOrganisations().ToList().IndexOf(model.SelectedOrganisation));
                }
                else
                {
                    organisationView.SetOrganisations(model.GetOrganisations().Select(o => o.DisplayName), -1);
                }

                if (model.SelectedGroup != null)
                {
                    groupView.SetGroups(model.GetGroups(model.SelectedOrganisation).Select(g=>g.DisplayName), model.GetGroups(model.SelectedOrganisation).ToList().IndexOf(model.SelectedGroup));
                }
                else if (model.SelectedOrganisation != null)
                {
                    groupView.SetGroups(model.GetGroups(model.SelectedOrganisation).Select(g => g.DisplayName), -1);
                }
                else
                {
                    // With no organisation, the group dropdown is emptied and shows its
                    // placeholder caption.
                    groupView.SetGroups(new string[] { }, -1);
                }

                if (model.PlayerHasGroup)
                {
                    welcomeUserView.gameObject.SetActive(false);
                    gameIconView.gameObject.SetActive(false);
                }
        }

        public void SelectGroup(int groupIndex)
        {
            // -1 is the "nothing selected" index the views pass in; any other index must lie
            // within the group list, or the list indexer throws ArgumentOutOfRangeException.
            if (groupIndex == -1)
            {
                model.SelectedGroup = null;
                return;
            }
            // Requires a selected organisation, because GetGroups throws ArgumentException on
            // null.
            model.SelectedGroup = model.GetGroups(model.SelectedOrganisation).ToList()[groupIndex];
        }

        public void SelectOrganisation(int organisationIndex)
        {
            if (organisationIndex == -1)
            {
                model.SelectedOrganisation = null;
                return;
            }
            model.SelectedOrganisation = model.GetOrganisations().ToList()[organisationIndex];
        }

        public void OnSubmit()
        {
            // This is checked before ApplyToPlayer changes the group, so the main menu is queued
            // only for a player who had no group until now.
            if (!model.PlayerHasGroup)
            {
                sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.MainMenuScene);
            }
            model.ApplyToPlayer();
            sceneControl.Loader.EnqueueSceneForLoading(sceneControl.Scenes.StartGameScene);
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.ProfileScene);
            // One loader run performs every load and unload queued above.
            sceneControl.Loader.Start();
        }
    }
}
