/*
 * A console that the backquote key shows or hides. Each typed line is split into a command name
 * and space-separated arguments, and the result is added as a new entry under the scroll view.
 * Nothing runs until Zenject calls MonoConstructor with the CommandService, which supplies the
 * commands, the categories and the auto-complete list. ConsoleHistory holds the text that is
 * actually sent: OnClickSend reads its last entry, normalizes it and then moves the history on to
 * a fresh line. Each send marks the scroll view dirty so that Update scrolls it down.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Torrotec.Framework.Console
{
    /// <summary>
    /// This class opens, clears, and closes the console
    /// </summary>
    public class ConsoleController : MonoBehaviour
    {
        /// <summary>
        /// Rich-text messages shown in entries; &lt;#FF0000&gt; makes TextMeshPro text red, and
        /// DisplayHelp replaces $DATA in HelpText with the category lines.
        /// </summary>
        public static class StringConstants
        {
            public const string CommandNotFound = "<#FF0000>Command not found.</color>";
            public const string CategoryNotFound = "<#FF0000>Category not found.</color>";
            public const string HelpText = "Commands for help on a specific category are shown below.\n<indent=15>$DATA</indent>";
            public const string Help = "Help";
            public const string InitText = "Type `Help` for information about the console usage.";
            public const string CommandParametersCountIncorrect = "<#FF0000>Command found but an incorrect amount of parameters is supplied.</color>";
            public const string CommandParameterTypeIncorrect = "<#FF0000>Command found but one or more parameters are not matching type.</color>";
            public const string CommandExecutionFailed = "<#FF0000>Command execution failed.</color>";
        }

        [SerializeField]
        private Button send;

        [SerializeField]
        private TMP_InputField commandInput;

        [SerializeField]
        private ConsoleHistory inputHistory;

        [SerializeField]
        private ConsoleAutoComplete autoComplete;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private GameObject consoleEntryPrefab;

        private CommandService commandService;
        private Canvas canvas;
        private bool succesfullInitialize;
        /// <summary>
        /// ResetCommandInput sets scrollDirty after each send and ManageScrollRect clears it;
        /// focusLastFrame makes Update reselect the field every frame until CloseConsole clears it.
        /// </summary>
        private bool scrollDirty;
        private bool focusLastFrame;

        /// <summary>
        /// Stops at the first missing inspector reference. The first empty history entry is needed
        /// because ConsoleHistory.Current calls Last(), which throws on an empty list.
        /// </summary>
        public void Awake()
        {
            if (send == null)
                throw new UnassignedReferenceException("Set Send in the inspector");

            if (commandInput == null)
                throw new UnassignedReferenceException("Set CommandInput in the inspector");

            if (scrollRect == null)
                throw new UnassignedReferenceException("Set ScrollContentParent in the inspector.");

            if (consoleEntryPrefab == null)
                throw new UnassignedReferenceException("Set ConsoleEntryPrefab in the inspector");

            if (consoleEntryPrefab.GetComponent<ConsoleItemController>() == null)
                throw new UnassignedReferenceException("ConsoleItemController not found on ConsoleEntryPrefab");

            if (inputHistory == null)
                throw new UnassignedReferenceException("Set Input History in the inspector");

            // Hides the console by disabling the Canvas rather than the GameObject, so Update
            // keeps running and the backquote key can open it again.
            canvas = GetComponent<Canvas>();
            canvas.enabled = false;

            send.onClick.AddListener(() => OnClickSend());

            // Init
            inputHistory.AddEntry();

            ConsoleItemController entry = InstantiateEntry();
            entry.Set(null, StringConstants.InitText);
        }

        public void Update()
        {
            if (!succesfullInitialize)
                return;

            // Tilde key;
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                if (canvas.enabled)
                    CloseConsole();
                else
                    OpenConsole();
            }

            if (!canvas.enabled)
                return;

            // Rebuilt every frame while the console is open: each command's FullName, then Help,
            // then one "Help <category>" per class name in alphabetical order, e.g. Help Global
            // before Help User.
            List<string> commands = commandService.Commands.Select(c => c.FullName).ToList();
            commands.Add(StringConstants.Help);
            foreach (string category in commandService.GetClassNames.OrderBy(c => c))
        	{
		        commands.Add(StringConstants.Help + " " + category);
	        }

            autoComplete.AutoCompleteByList(commands);

            // Once the field has had focus, it is selected again every frame until CloseConsole
            // resets the flag.
            if (focusLastFrame)
                commandInput.Select();

            // Different from Input.GetKeyDown(KeyCode.Return) as GetKeyDown is immediate and doesn't work when a TMP_InputField is selected: https://forum.unity.com/threads/how-to-make-tmp_inputfield-continuous-and-multi-lined.1034502/
            if (Input.GetKeyUp(KeyCode.Return))
                send.onClick.Invoke();

            if (commandInput.isFocused)
                focusLastFrame = true;

            // Runs after this frame's send, so the scroll adjustment sees the entry it just added.
            ManageScrollRect();
        }

        public void CloseConsole()
        {
            canvas.enabled = false;
            commandInput.DeactivateInputField();
            commandInput.text = string.Empty;
            focusLastFrame = false;
        }

        public void OpenConsole()
        {
            canvas.enabled = true;
            commandInput.Select();
            commandInput.ActivateInputField();
        }

        // Because the auto-scrolling in the ScrollbarRect doesn't always work
        // And I'm not entirely sure why ForceUpdateCanvases is required twice
        private void ManageScrollRect()
        {
            // Does nothing unless a send has happened; a verticalNormalizedPosition of 0 is the
            // bottom of the scroll range.
            if (!scrollDirty)
                return;

            Canvas.ForceUpdateCanvases();
            scrollRect.verticalNormalizedPosition = 0f;
            Canvas.ForceUpdateCanvases();
            scrollDirty = false;
        }

        public void OnClickSend()
        {
            // The empty check reads the field, but the command text comes from
            // inputHistory.Current, which ConsoleHistory copies from the field.
            if (commandInput.text == string.Empty)
                return;

            // Fix erronous backspaces when deleting one char.
            string input = string.Join(" ", inputHistory.Current.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

            // Split the input to get the command and any arguments
            string[] split = input.Split(' ');

            // Separate command
            string commandString = split[0];

            // Separate arguments
            List<string> arguments = split.ToList();
            // Example: "  Help   User " becomes "Help User", so the command is "Help" and the
            // arguments are ["User"]. A line of only spaces gives an empty command with no
            // arguments.
            arguments.RemoveAt(0);

            // Stored before parsing because ParseCommand echoes inputHistory.Current, so the entry
            // shows the normalized line.
            inputHistory.UpdateCurrent(input);

            // Create a new entry and parse the command
            ConsoleItemController entry = InstantiateEntry();
            ParseCommand(commandString, arguments, entry);

            // Cleanup before we begin a new input entry
            ResetCommandInput();

            // Handle the input history entries and prepare our history input index
            inputHistory.RemoveDuplicate();
            // Must come after RemoveDuplicate, which compares only the last two entries; a blank
            // added first would hide the repeat. The new blank becomes the live line and the index
            // points to it.
            inputHistory.AddEntry();
            inputHistory.SetIndexToCurrent();
        }

        /// <summary>
        /// This function constructs all possible command inputs.
        /// </summary>
        /// <param name="command">Input string representing a command</param>
        /// <param name="arguments">A list of string arguments</param>
        /// <param name="entry">Input Entry Game Object</param>
        private void ParseCommand(string command, List<string> arguments, ConsoleItemController entry)
        {
            // Static Commands

            if (command == StringConstants.Help)
            {
                // Help is matched case-sensitively before any command lookup; only the first
                // argument is used as the category and any others are ignored.
                if (arguments.Count == 0)
                    DisplayHelp(entry);
                else
                    DisplayCategoryHelp(entry, arguments.First());

                return;
            }

            // Non-static Commands
            IEnumerable<ICommand> validCommands = commandService.FindCommand(command);
            if (validCommands.Count() == 0)
            {
                entry.Set(inputHistory.Current, StringConstants.CommandNotFound);
                return;
            }

            // Execute the one with a proper matching amount of arguments.
            object output = null;

            // Picks the first candidate whose parameter count equals the argument count, e.g. "Foo
            // a b" selects a two-parameter Foo; if none matches, nothing is executed.
            ICommand matchingCommand = validCommands.Where(c => c.Parameters.Length == arguments.Count)
                                                .FirstOrDefault();

            if (matchingCommand == null)
            {
                output = StringConstants.CommandParametersCountIncorrect;
                entry.Set(inputHistory.Current, output.ToString());
                return;
            }

            // The three console exception types become fixed red messages and any other exception
            // shows its own Message, so no exception from Execute leaves this method.
            try // catch the most common exceptions that occur
            {
                output = matchingCommand.Execute(arguments.ToArray());
            }
            catch (ParameterCountException)
            {
                output = StringConstants.CommandParametersCountIncorrect;
            }
            catch (ParameterTypeException)
            {
                output = StringConstants.CommandParameterTypeIncorrect;
            }
            catch (CommandExecutionException)
            {
                output = StringConstants.CommandExecutionFailed;
            }
            catch (Exception e) // handle more exceptions if necessary
            {
                output = e.Message;
            }

            // always display an output, otherwise it'll just look as though the command was accepted but of nothing happened
            if (output == null)
                output = string.Empty;

            // A null result was turned into an empty string above, so the entry still shows the
            // input line and an empty output line.
            entry.Set(inputHistory.Current, output.ToString());
        }

        private void ResetCommandInput()
        {
            commandInput.text = string.Empty;
            commandInput.Select();
            commandInput.ActivateInputField(); // Came up while developing, will move the caret to the end when multiple inputs are entered
            scrollDirty = true;
        }

        /// <summary>
        /// Public so other components, such as NullGamePerformance, can add lines; with
        /// worldPositionStays false the prefab keeps its local layout values under the scroll
        /// content.
        /// </summary>
        public ConsoleItemController InstantiateEntry()
        {
            ConsoleItemController entry = Instantiate(consoleEntryPrefab).GetComponent<ConsoleItemController>();
            entry.transform.SetParent(scrollRect.content.transform, false);
            return entry;
        }

        private void DisplayHelp(ConsoleItemController entry)
        {
            string text = string.Empty;
            // E.g. categories User and Global produce "- Help Global" and then "- Help User", one
            // per line, which replace $DATA.
            foreach (string category in commandService.GetClassNames.OrderBy(c => c))
                text += ("- " + StringConstants.Help + " " + category) + "\n";

            string output = StringConstants.HelpText.Replace("$DATA", text);
            entry.Set(inputHistory.Current, output);
        }

        private void DisplayCategoryHelp(ConsoleItemController entry, string category)
        {
            // An unknown category, or one with no commands, gives the not-found message; otherwise
            // each command's ToString() is printed, sorted by Name, with its description in
            // italics.
            var validCommandsInCategory = commandService.CommandsInCategory(category).OrderBy(c => c.Name);
            if (validCommandsInCategory.Count() == 0)
            {
                entry.Set(inputHistory.Current, StringConstants.CategoryNotFound);
                return;
            }

            string output = string.Empty;
            foreach (ICommand command in validCommandsInCategory)
                output += command.ToString() + "  - <i>" + command.Description + "</i>\n";

            entry.Set(inputHistory.Current, output);
        }

        /// <summary>
        /// Zenject method injection; the flag set here is what lets Update run.
        /// </summary>
        [Inject]
        public void MonoConstructor(CommandService commandService)
        {
            this.commandService = commandService;
            succesfullInitialize = true;
        }
    }
}
