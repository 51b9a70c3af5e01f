/*
 * Wraps the organisation dropdown. SetOrganisations fills the options from names and shows a
 * localised placeholder caption when nothing is selected. The caption stays italic until the user
 * picks an entry, and user choices go to the profile controller's SelectOrganisation.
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
    public class OrganisationSelectionView : MonoBehaviour
    {
        const string SelectOrganisationKey = "SelectOrganisation";

        [SerializeField] TextMeshProDropdown dropdown;
        [Zenject.Inject] private ILocalisationService localisationService;
        [Zenject.Inject] private IMessageFormatter formatter;
        Controllers.Profile.ProfileController controller;
        

        [Zenject.Inject]
        public void MonoConstructor(ProfileModel model, Controllers.Profile.ProfileController controller)
        {
            this.controller = controller;
            // Unlike the group view, this view does not subscribe to model events, so its options
            // change only through SetOrganisations.
            dropdown.onValueChanged.AddListener(OnSelectOrganisation);
        }

        public void SetOrganisations(IEnumerable<string> organisationNames, int selected)
        {
            dropdown.options = organisationNames.Select(o => new Dropdown.OptionData(o)).ToList();
            dropdown.value = selected;
            dropdown.Refresh();
            // -1 means no selection, so the caption shows the translated "SelectOrganisation"
            // text.
            if (selected == -1)
            {
                dropdown.captionText.text = localisationService.GetTranslation(SelectOrganisationKey, formatter);
            }
            dropdown.captionText.fontStyle = FontStyles.Italic;
        }

        public void OnSelectOrganisation(int selectedIndex)
        {
            controller.SelectOrganisation(selectedIndex);
            dropdown.captionText.fontStyle = FontStyles.Normal;
        }
    }
}
