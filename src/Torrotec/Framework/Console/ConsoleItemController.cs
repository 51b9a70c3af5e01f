using UnityEngine;
using TMPro;
using System;

namespace Torrotec.Framework.Console
{
    /// <summary>
    /// Input entry controller, this controller is added to the console output entry.
    /// This class specifies an input line followed by its output line.
    /// </summary>
    public class ConsoleItemController : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text text;

        public void Awake()
        {
            if (text == null)
                throw new UnassignedReferenceException("Text not set in the inspector.");
        }

        /// <summary>
        /// Either part may be null. Input gets a "&gt; " prefix, output a "&lt; " prefix, and the
        /// newline appears only when both are present.
        /// </summary>
        public void Set(string input, string output)
        {
            text.text = string.Empty;

            if (input != null)
                text.text = "> <indent=10>" + input + "</indent>";

            if (output != null)
            {
                if (input != null)
                    text.text += "\n";

                text.text += "< <indent=10>" + output + "</indent>";
            }
        }

        public void CopyToClipboard()
        {
        }
    }
}
