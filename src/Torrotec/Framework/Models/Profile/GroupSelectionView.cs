/*
 * Wraps the group dropdown. SetGroups fills the options from names, and when nothing is selected
 * it shows the localised placeholder caption. The caption stays italic until the user picks an
 * entry. User choices go to the profile controller, and a change of organisation in the model
 * clears the list selection and the selected group.
 */
using System.Collections.Generic;
using System.Linq;
using Torrotec.Framework.MessageFormat;
using TMPro;
using TMPro.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Torrotec.Framework.Models.Profile
{
    public class GroupSelectionView : MonoBehaviour
    {
        [SerializeField] TextMeshProDropdown dropdown;
        [Zenject.Inject] private ILocalisationService localisationService;
        [Zenject.Inject] IMessageFormatter formatter;
        Controllers.Profile.ProfileController controller;

        const string SelectGroupKey = "SelectGroup";

        [Zenject.Inject]
        public void MonoConstructor(ProfileModel model, Controllers.Profile.ProfileController controller)
        {
            this.controller = controller;

            model.OnOrganisationSelected += OnOrganisationSelected;
            dropdown.onValueChanged.AddListener(OnSelectGroup);
        }

        /// <summary>
        /// The new organisation's groups are listed with nothing selected, and the model's group is
        /// cleared, so a group from the previous organisation cannot stay selected.
        /// </summary>
        private void OnOrganisationSelected(Organisation organisation, IEnumerable<string> groupNames)
        {
            SetGroups(groupNames, -1);
            controller.SelectGroup(-1);
        }

        public void SetGroups(IEnumerable<string> groupNames, int selected)
        {
            dropdown.options = groupNames.Select(g => new Dropdown.OptionData(g)).ToList();
            // -1 leaves every option unselected.
            dropdown.value = selected;
            dropdown.Refresh();

            if (selected == -1)
            {
                dropdown.captionText.text = localisationService.GetTranslation(SelectGroupKey, formatter);
            }
            // The caption is set to italic after every SetGroups call, even when a group is
            // preselected; only a user choice through OnSelectGroup sets it back to normal.
            dropdown.captionText.fontStyle = FontStyles.Italic;
        }

        public void OnSelectGroup(int selectedIndex)
        {
            controller.SelectGroup(selectedIndex);
            dropdown.captionText.fontStyle = FontStyles.Normal;
        }
    }
}
