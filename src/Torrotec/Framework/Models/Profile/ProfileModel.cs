/*
 * Holds the profile screen's state: the selected organisation and group. Setting either one raises
 * an event that the views and the continue button react to. Organisations and groups are derived
 * from the active player's group subscriptions. At injection it follows active-player changes and
 * preselects the player's current group. ApplyToPlayer writes the chosen group back to the player,
 * re-logging a player who already had one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torrotec.Framework.Models.Profile
{
    public class ProfileModel : UnityEngine.MonoBehaviour
    {
        public event System.Action<string> OnPlayerNameChanged;
        public event System.Action<Organisation, IEnumerable<string>> OnOrganisationSelected;
        public event System.Action<Group> OnGroupSelected;

        IPlayerService playerService;
        IUserService userService;
        IGroupService groupService;
        IUserGroupSubscriptionService userGroupSubscriptionService;
        IPlayerSessionService playerSessionService;

        Organisation selectedOrganisation;
        Group selectedGroup;

        public Organisation SelectedOrganisation
        {
            get
            {
                return selectedOrganisation;
            }

            set
            {
                selectedOrganisation = value;
                // The event is raised only when it has subscribers; a null organisation sends an
                // empty list of names.
                if (OnOrganisationSelected != null)
                {
                    if (selectedOrganisation == null)
                    {
                        OnOrganisationSelected(selectedOrganisation, new string[] { });
                    }
                    else
                    {
                        // Names come in GetGroups order, sorted by display name, which matches the
                        // indices that SelectGroup uses.
                        OnOrganisationSelected(selectedOrganisation, GetGroups(SelectedOrganisation).Select(g => g.DisplayName));
                    }
                }
            }
        }

        public Group SelectedGroup
        {
            get
            {
                return selectedGroup;
            }

            set
            {
                selectedGroup = value;
                if (OnGroupSelected != null)
                {
                    OnGroupSelected(selectedGroup);
                }
            }
        }

        public string PlayerName
        {
            get
            {
                if (playerService.ActivePlayer == null)
                {
                    return string.Empty;
                }

                return playerService.ActivePlayer.DisplayName;
            }
        }

        /// <summary>
        /// Each subscription contributes its group's organisation. The list is sorted by display
        /// name and then passed through Distinct, which keeps the first of equal items in sorted
        /// order; for subscriptions to groups A1 and A2 in organisation A and B1 in B, the result
        /// is A, B when equal organisations compare equal.
        /// </summary>
        public IEnumerable<Organisation> GetOrganisations()
        {
            if (playerService.ActivePlayer == null )
            {
                // With no active player the list is empty, so ProfileController.Start auto-selects
                // nothing.
                return new Organisation[0];
            }

            return userGroupSubscriptionService
                .Subscriptions(playerService.ActivePlayer.Id)
                .Select(s=>s.Group.Organisation)
                .OrderBy(s => s.DisplayName)
                .Distinct();
        }

        /// <summary>
        /// Unlike GetOrganisations, this throws when there is no active player; groups are matched
        /// by organisation Id.
        /// </summary>
        public IEnumerable<Group> GetGroups(Organisation organisation)
        {
            if (organisation == null)
            {
                throw new System.ArgumentException("organisation");
            }

            if (playerService.ActivePlayer == null)
            {
                throw new System.Exception("No active player");
            }
            return userGroupSubscriptionService
                .Subscriptions( playerService.ActivePlayer.Id)
                .Where(g => g.Group.Organisation.Id == organisation.Id)
                .Select(s=>s.Group)
                .OrderBy(s=>s.DisplayName);
        }

        /// <summary>
        /// Requires a selected group; the continue button calls this only after a non-null group is
        /// chosen.
        /// </summary>
        public bool PlayerHasNewGroup
        {
            get
            {
                return (playerService.ActivePlayer.CurrentGroupId != selectedGroup.Id);
            }
        }

        public bool PlayerHasGroup
        {
            get
            {
                return (playerService.ActivePlayer.CurrentGroup != null);
            }
        }

        public void ApplyToPlayer()
        {
            if (playerService.ActivePlayer == null)
            {
                throw new System.Exception("No active player");
            }

            // For a player who already has a group, the model's own handler is detached while the
            // player is logged out and back in remotely with the new group, so the swap does not
            // reset the selections. Otherwise the group is set, saved, and recorded on the current
            // session.
            if (playerService.ActivePlayer.IsGroupSet)
            {
                playerService.ActivePlayerChanged -= OnActivePlayerChanged;
                User currentPlayer = playerService.ActivePlayer;
                playerService.Logout(SessionEndType.Standard);
                currentPlayer.CurrentGroupId = selectedGroup.Id;
                currentPlayer.CurrentGroup = groupService.Find(selectedGroup.Id);
                playerService.Login(currentPlayer, AuthenticationType.Remote);
                userService.Update(playerService.ActivePlayer);
                playerService.ActivePlayerChanged += OnActivePlayerChanged;
            }
            else
            {
                playerService.ActivePlayer.CurrentGroupId = selectedGroup.Id;
                playerService.ActivePlayer.CurrentGroup = groupService.Find(selectedGroup.Id);
                userService.Update(playerService.ActivePlayer);
                playerSessionService.SetCurrentGroupOnSession(selectedGroup.Id);
            }
        }

        [Zenject.Inject]
        public void MonoConstructor(
            IPlayerService playerService, IUserGroupSubscriptionService userGroupSubscriptionService,
            IUserService userService,
            IGroupService groupService,
            IPlayerSessionService playerSessionService)
        {
            this.playerService = playerService;
            this.userService = userService;
            this.groupService = groupService;
            this.userGroupSubscriptionService = userGroupSubscriptionService;
            this.playerSessionService = playerSessionService;
            // The handler is detached again in OnDestroy.
            this.playerService.ActivePlayerChanged += OnActivePlayerChanged;

            // Expects an active player at injection time.
            if (playerService.ActivePlayer.IsGroupSet)
            {
                SelectedGroup = playerService.ActivePlayer.CurrentGroup;
                SelectedOrganisation = playerService.ActivePlayer.CurrentGroup.Organisation;
            }
        }
        
        public void OnActivePlayerChanged(User previousPlayer, User newPlayer)
        {
            // A change to no player is ignored.
            if (newPlayer == null)
            {
                return;
            }

            OnPlayerNameChanged(newPlayer.DisplayName);
            if (playerService.ActivePlayer.IsGroupSet)
            {
                // The organisation comes first, because setting it makes the group view clear the
                // group.
                SelectedOrganisation = playerService.ActivePlayer.CurrentGroup.Organisation;
                SelectedGroup = playerService.ActivePlayer.CurrentGroup;
            }
        }

        public void OnDestroy()
        {
            playerService.ActivePlayerChanged -= OnActivePlayerChanged;
        }
    }

    /// <summary>
    /// Enables the continue button only when a group is selected and its Id differs from the
    /// player's current group Id. The button starts disabled, and a click forwards to the
    /// controller's OnSubmit.
    /// </summary>
    public class ContinueButtonView : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] UnityEngine.UI.Button button;

        Controllers.Profile.ProfileController controller;
        ProfileModel model;

        [Zenject.Inject]
        public void MonoConstructor(ProfileModel model, Controllers.Profile.ProfileController controller)

        {
            this.controller = controller;
            this.model = model;
            model.OnGroupSelected += OnGroupSelected;
            button.interactable = false;
        }

        private void OnGroupSelected(Group group)
        {
            if (group == null)
            {
                button.interactable = false;
                return;
            }

            // For example, a player whose current group is X who selects X again keeps the button
            // disabled.
            if (!model.PlayerHasNewGroup)
            {
                button.interactable = false;
                return;
            }
            button.interactable = true;
        }

        public void OnClick()
        {
            controller.OnSubmit();
        }
    }
}
