/*
 * Shows a completion hint for the console input and fills it in on Tab. UpdateAutoCompleteText
 * finds the first key that starts with the typed text and stores it in matchingAutoComplete, which
 * AutoCompleteByList then uses. Tab is read with Input.GetKeyDown, so the caller must run
 * AutoCompleteByList once per frame.
 */
namespace Torrotec.Framework.Console
{
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    public class ConsoleAutoComplete : MonoBehaviour
    {
        [SerializeField]
        private TMPro.TMP_InputField consoleInput;

        [SerializeField]
        private TMPro.TMP_Text autoCompleteText;

        /// <summary>
        /// Null or empty means there is nothing to complete, and Tab is then ignored.
        /// </summary>
        private string matchingAutoComplete;
        
        public void AutoCompleteByList (IEnumerable<string> keys)
        {
            UpdateAutoCompleteText(keys);

            if (!string.IsNullOrEmpty (matchingAutoComplete) && Input.GetKeyDown (KeyCode.Tab)) {
                
                // The hint holds the whole matching key, so the part past the typed text is what
                // remains to insert.
                string textShort = autoCompleteText.text.Substring (consoleInput.text.Length);

                // Only the text up to the next dot is inserted. Example: typing "Glo" with the key
                // "Global.Version" leaves "bal.Version", and "bal" is appended, giving "Global".
                if (textShort.Contains ('.')) {
                    consoleInput.text += textShort.Split ('.')[0];
                } else {
                    consoleInput.text += textShort;
                }
                
                // Moves the caret to the end so typing continues after the inserted text.
                consoleInput.caretPosition = consoleInput.text.Length;
                autoCompleteText.text = string.Empty;
            }
        }

        private void UpdateAutoCompleteText (IEnumerable<string> keys)
        {
            // An empty input clears the hint instead of matching every key.
            if (consoleInput.text == string.Empty) {
                matchingAutoComplete = null;
                autoCompleteText.text = string.Empty;
                return;
            }

            // find first match for Autocomplete
            matchingAutoComplete = keys.Where (k => k.StartsWith (consoleInput.text)).FirstOrDefault ();

            if (string.IsNullOrEmpty (matchingAutoComplete)) {
                autoCompleteText.text = string.Empty;
                return;
            }

            // a full match leaves nothing to complete
            if (matchingAutoComplete == consoleInput.text) {
                // Clearing the match also makes the line below blank the hint, so no hint is shown
                // for a complete entry.
                matchingAutoComplete = string.Empty;
            }
            
            autoCompleteText.text = matchingAutoComplete;
        }
    }
}
