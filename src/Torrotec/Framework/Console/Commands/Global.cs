namespace Torrotec.Framework.Console.Commands
{
    using System;

    using Zenject;

    using Torrotec.Framework.Time;

    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Provides general console commands: bundle id, version, clearing the console, routing Unity
    /// log messages into the console, and the current UTC time. DebugLevel sets the debugLevel
    /// field and subscribes or unsubscribes LogMessageReceived. That handler then uses the field to
    /// filter each Unity log message before adding a colored entry to the ConsoleController.
    /// </summary>
    public class Global : ICommandClass
    {
        [Inject]
        private ITimeService timeService;
        

        [Command ("Shows the bundle identifier")]
        public string BundleIdentifier ()
        {
            return CurrentBundleVersion.bundleIdentifier;
        }

        [Command ("Clears the console")]
        public void ClearConsole ()
        {
            // Destroys the game object of every ConsoleItemController found in the scene.
            ConsoleItemController[] entries = UnityEngine.Object.FindObjectsOfType<ConsoleItemController> ();

            foreach (ConsoleItemController consoleItem in entries) {
                UnityEngine.Object.Destroy (consoleItem.gameObject);
            }
        }

        [Command ("Shows current version.")]
        public string Version ()
        {
            return CurrentBundleVersion.version;
        }

        /// <summary>
        /// 0 means logging is off, 1 Exception and Error, 2 adds Warning, 3 all. LogMessageReceived
        /// reads it on every message.
        /// </summary>
        int debugLevel = 0;

        [Command ("Set debug level")]
        public string DebugLevel (int level)
        {
            // Unsubscribing first keeps the handler attached at most once when the level changes
            // repeatedly. Removing a handler that is not attached changes nothing.
            UnityEngine.Application.logMessageReceived -= LogMessageReceived;

            switch (level) {
                case 0:
                    debugLevel = 0;
                    return "Error logging off.";
                case 1:
                    UnityEngine.Application.logMessageReceived += LogMessageReceived;
                    debugLevel = 1;
                    return "Debug level set to: Exception & Error.";
                case 2:
                    UnityEngine.Application.logMessageReceived += LogMessageReceived;
                    debugLevel = 2;
                    return "Debug level set to: Warning, Exception & Error.";
                case 3:
                    UnityEngine.Application.logMessageReceived += LogMessageReceived;
                    debugLevel = 3;
                    return "Debug level set to: All";
                // An unknown level leaves the handler detached, the same as 0.
                default:
                    debugLevel = 0;
                    return "No valid debug level: select 1, 2 or 3.";
            }
        }

        private void LogMessageReceived (string condition, string stackTrace, UnityEngine.LogType type)
        {
            // Example: at level 2 a Log message fails both checks, returns early and adds no
            // entry, while a Warning passes.
            if (debugLevel == 1 && type != UnityEngine.LogType.Exception && type != UnityEngine.LogType.Error) {
                return;
            }
            if (debugLevel == 2 && type != UnityEngine.LogType.Exception && type != UnityEngine.LogType.Error && type != UnityEngine.LogType.Warning) {
                return;
            }

            string modifiedString = string.Empty;

            // Each known log type opens a colored rich-text tag. An unknown type adds no opening
            // tag, but the closing tag is still appended below.
            switch (type) {
                case UnityEngine.LogType.Assert:
                    modifiedString += "<#00FF00>";
                    break;
                case UnityEngine.LogType.Error:
                    modifiedString += "<#FF0000>";
                    break;
                case UnityEngine.LogType.Exception:
                    modifiedString += "<#FF0000>";
                    break;
                case UnityEngine.LogType.Log:
                    modifiedString += "<#BBBBBB>";
                    break;
                case UnityEngine.LogType.Warning:
                    modifiedString += "<#FFFF00>";
                    break;
                default:
                    //  do nothing
                    break;
            }

            modifiedString += condition;
            modifiedString += "</color>";

            // Each message that passes adds a new console entry, with the stack trace in italics
            // below the message.
            ConsoleItemController controller = UnityEngine.Object.FindObjectOfType<ConsoleController> ().InstantiateEntry ();
            controller.Set (null, modifiedString + "\n<i>" + stackTrace + "</i>");
        }

        [Command("Returns the current date time in UTC.")]
        public string DateTime ()
        {
            // When server time is in use, the device's own UTC clock is printed on a second line
            // so the two can be compared.
            if (timeService.IsServerTime) {
                // The colons are escaped so they print as literal colons rather than the culture's
                // time separator.
                return "UTC: " + timeService.GetDateTime (TimeFormat.UTC).ToString ("yyyy-MM-ddTHH\\:mm\\:ss") + " (Synced with server)\n" + System.DateTime.UtcNow.ToString ("yyyy-MM-ddTHH\\:mm\\:ss"); 
            } else {
                return "UTC: " + timeService.GetDateTime (TimeFormat.UTC).ToString ("yyyy-MM-ddTHH\\:mm\\:ss") + " (Local time)"; 
            }
        }
    }
}
