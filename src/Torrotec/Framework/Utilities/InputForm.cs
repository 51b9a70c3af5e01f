/*
 * Adds keyboard form behaviour on top of a Unity EventSystem. Each frame it turns off the
 * EventSystem's own navigation and handles Tab, the arrow keys and Submit itself. On first enable
 * it focuses the initially selected control, activating an input field or opening a dropdown. Tab
 * or the arrows then move focus to the selectable above or below, and Submit clicks the submit
 * button or the focused button. While a dropdown is selected, the arrows step its value and Submit
 * closes its list. Each form acts only on selections that belong to itself, so several forms can
 * coexist.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Utility script that handles properly tab and Enter keys behaviours for various UI Selectables.
    /// </summary>
    public class InputForm : MonoBehaviour
    {
        [SerializeField]
        private Selectable initialySelected;

        [SerializeField]
        Button submitButton;

        /// <summary>
        /// Re-read from EventSystem.current at the start of each Update, so the other methods work
        /// on this frame's system.
        /// </summary>
        private UnityEngine.EventSystems.EventSystem system;
        private bool initialFocusSet;
        private GameObject currentSelectedObject;
        /// <summary>
        /// Cached together with currentSelectedObject, so GetComponent runs only when the selection
        /// changes.
        /// </summary>
        private Dropdown currentSelectedDropdown;

        public void Update()
        {
            system = UnityEngine.EventSystems.EventSystem.current;

            if (system == null)
            {
                return;
            }

            // Where an on-screen keyboard is supported, initial focus is marked done, so the form
            // never selects or activates a control on its own.
            if (TouchScreenKeyboard.isSupported)
            {
                initialFocusSet = true;
            }

            // With built-in navigation off, the arrow keys and Tab are handled only by this
            // script.
            system.sendNavigationEvents = false;

            // Runs once per enable; OnDisable clears the flag so the form refocuses when shown
            // again.
            if (!initialFocusSet)
            {
                SetInitialFocus();
                initialFocusSet = true;
            }

            if (system.currentSelectedGameObject == null)
            {
                return;
            }

            // Tab moves focus, and so do Up and Down unless a dropdown is selected (they step its
            // value below); ReverseOrder picks the direction. A new selection is handled next frame.
            if (Input.GetKeyDown(KeyCode.Tab) || ((Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow)) && system.currentSelectedGameObject.GetComponent<Dropdown>() == null))
            {
                SelectNextInput();
                return;
            }

            if (currentSelectedObject != system.currentSelectedGameObject)
            {
                currentSelectedDropdown = system.currentSelectedGameObject.GetComponent<Dropdown>();
                currentSelectedObject = system.currentSelectedGameObject;
            }

            if (currentSelectedDropdown == null)
            {
                if (Input.GetButtonDown("Submit"))
                {
                    SubmitForm();
                }
            }
            else
            {
                DropdownUpdateBehaviour(currentSelectedDropdown);
            }
        }

        public void OnDisable()
        {
            initialFocusSet = false;
        }

        private void SetInitialFocus()
        {
            if (system == null)
            {
                return;
            }

            if (initialySelected == null)
            {
                return;
            }

            initialySelected.Select();

            // An input field is also activated so it accepts typing at once, and a dropdown is
            // opened.
            if (initialySelected as InputField != null)
            {
                ((InputField)initialySelected).ActivateInputField();
            }

            if (initialySelected as Dropdown != null)
            {
                ((Dropdown)initialySelected).Show();
            }
        }

        private void SubmitForm()
        {
            if (system == null)
            {
                return;
            }

            // Without a configured submit button, Submit clicks the focused control when it is a
            // Button, whichever form it belongs to.
            if (submitButton == null)
            {
                Button selectedButton = system.currentSelectedGameObject.GetComponent<Button>();

                if (selectedButton == null)
                {
                    return;
                }

                selectedButton.Select();
                selectedButton.onClick.Invoke();
                return;
            }

            if (submitButton.onClick == null)
            {
                return;
            }

            // With a submit button, Submit fires only when the focused object sits under this
            // form, so Enter in one form does not submit another.
            InputForm selectedForm = system.currentSelectedGameObject.GetComponentInParent<InputForm>();

            if (selectedForm == null || selectedForm != this)
            {
                return;
            }

            submitButton.Select();
            submitButton.onClick.Invoke();
        }

        private void SelectNextInput()
        {
            if (system == null)
            {
                return;
            }

            Selectable next = GetNextInput();

            if (next == null)
            {
                return;
            }

            InputForm selfForm = system.currentSelectedGameObject.GetComponentInParent<InputForm>();
            InputForm nextForm = next.GetComponentInParent<InputForm>();

            // Focus moves only when the next selectable belongs to this form and the current one
            // sits under some form; a target found outside this form is ignored.
            if (selfForm == null || nextForm != this)
            {
                return;
            }

            // Also rejects a current selection that belongs to a different form, such as a nested
            // one.
            if (selfForm != nextForm)
            {
                return;
            }

            // The next control is prepared before it is selected: an input field is activated, the
            // current dropdown closes and a next dropdown opens.
            InputFieldSelectionBehaviour(system.currentSelectedGameObject, next);
            DropDownSelectionBehaviour(system.currentSelectedGameObject, next);

            next.Select();
        }

        private void InputFieldSelectionBehaviour(GameObject current, Selectable next)
        {
            InputField nextInputField = next.GetComponent<InputField>();

            if (nextInputField != null)
            {
                nextInputField.ActivateInputField();
            }
        }

        private void DropDownSelectionBehaviour(GameObject current, Selectable next)
        {
            Dropdown cDropdown = current.GetComponent<Dropdown>();

            if (cDropdown != null)
            {
                cDropdown.Hide();
            }

            Dropdown nDropdown = next.GetComponent<Dropdown>();

            if (nDropdown != null)
            {
                nDropdown.Show();
            }
        }

        private Selectable GetNextInput()
        {
            if (system == null)
            {
                return null;
            }

            if (system.currentSelectedGameObject == null)
            {
                return null;
            }

            Selectable selectable = system.currentSelectedGameObject.GetComponent<Selectable>();

            if (selectable == null)
            {
                return null;
            }

            // Example: Shift+Tab or Up picks the selectable above, and plain Tab or Down picks the
            // one below. Either can return null at the ends, which leaves focus where it is.
            if (ReverseOrder())
            {
                return selectable.FindSelectableOnUp();
            }

            return selectable.FindSelectableOnDown();
        }

        private void DropdownUpdateBehaviour(Dropdown currentSelectedDropdown)
        {
            if (currentSelectedDropdown == null)
            {
                return;
            }

            if (system == null)
            {
                return;
            }

            if (system.currentSelectedGameObject == null)
            {
                return;
            }

            if (currentSelectedDropdown != null)
            {
                // Down raises the selected index by one per key press, and Up lowers it by one.
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    currentSelectedDropdown.value++;
                }

                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    currentSelectedDropdown.value--;
                }
            }

            // Submit closes the open list and keeps the chosen value.
            if (Input.GetButtonDown("Submit"))
            {
                currentSelectedDropdown.Hide();
            }
        }

        bool ReverseOrder()
        {
            // Held-key checks, so this reads the keys that are down in the same frame the press
            // was detected.
            return (Input.GetKey(KeyCode.Tab) && (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))) || Input.GetKey(KeyCode.UpArrow);
        }
    }
}
