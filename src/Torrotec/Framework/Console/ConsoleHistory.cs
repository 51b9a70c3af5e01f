/*
 * Keeps the console's input lines in a list whose last element is the live line; each frame the
 * field's text is copied into it unless an arrow key was released. Up and Down move historyIndex
 * through the list, wrapping at both ends, and load the chosen line into the field.
 * ConsoleController does the rest after each send: it reads Current, stores the normalized line,
 * removes a repeat and adds a fresh blank line.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System.Linq;

namespace Torrotec.Framework.Console
{
    /// <summary>
    /// This class manages the history navigation of the input field, up and down history is provided with this class.
    /// </summary>
    public class ConsoleHistory : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField inputField;

        public int Entries => inputHistory.Count;

        /// <summary>
        /// Last() throws on an empty list, so an entry must be added before Current is read.
        /// </summary>
        public string Current => inputHistory.Last();

        private List<string> inputHistory = new List<string>();
        private int historyIndex;

        public void Update()
        {
            ManageHistory();
        }

        public void AddEntry()
            => inputHistory.Add(string.Empty);

        public void RemoveDuplicate()
        {
            if (Entries <= 1)
                return;

            if (inputHistory[Entries - 1] == inputHistory[Entries - 2])
                inputHistory.RemoveAt(Entries - 1);
        }

        public void UpdateCurrent(string str)
            => inputHistory[Entries - 1] = str;

        public void SetIndexToCurrent()
            => historyIndex = Entries - 1;

        private void ManageHistory()
        {
            if (inputHistory.Count == 0)
                return;

            // Up arrow key
            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                // Pressing an arrow first empties the live line. E.g. with ["ls","Help",""] and
                // index 2, Up shows "Help", Up again shows "ls", and a third Up wraps to index 2
                // and shows the blank.
                inputHistory[inputHistory.Count - 1] = string.Empty;

                if (historyIndex == 0)
                {
                    historyIndex = inputHistory.Count - 1;
                    inputField.text = inputHistory[historyIndex];
                    
                }
                else
                {
                    historyIndex--;
                    inputField.text = inputHistory[historyIndex];
                }
                inputField.caretPosition = inputField.text.Length;
            }
            // Down arrow key
            else if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                inputHistory[inputHistory.Count - 1] = string.Empty;

                if (historyIndex == inputHistory.Count - 1)
                {
                    historyIndex = 0;
                    inputField.text = inputHistory[historyIndex];                    
                }
                else
                {
                    historyIndex++;
                    inputField.text = inputHistory[historyIndex];
                }
                inputField.caretPosition = inputField.text.Length;
            }
            else
            {
                // Once a recalled line is in the field, this copies it into the live entry, which
                // is what the next send reads.
                inputHistory[inputHistory.Count - 1] = inputField.text;
            }
        }
    }
}
