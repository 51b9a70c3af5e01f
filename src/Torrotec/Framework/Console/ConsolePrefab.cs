using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Torrotec.Framework.Console
{
    /// <summary>
    /// Builds what the console prefab asset holds: the console (Canvas, ConsoleController, send
    /// Button, TMP_InputField, ConsoleHistory, ConsoleAutoComplete, ScrollRect) and the prefab of
    /// its entries (ConsoleItemController), their serialized fields set. Both wait, as assets do,
    /// under an inactive holder that no scene owns, until the installer instantiates the console.
    /// </summary>
    public static class ConsolePrefab
    {
        public static GameObject Build()
        {
            var holder = new GameObject("ConsolePrefab");
            holder.SetActive(false);
            Object.DontDestroyOnLoad(holder);

            var entry = Child("ConsoleEntry", holder);
            var entryText = Child("Text", entry).AddComponent<TextMeshProUGUI>();
            Set(entry.AddComponent<ConsoleItemController>(), "text", entryText);

            var console = Child("Console", holder);
            console.AddComponent<Canvas>();
            var input = Child("CommandInput", console).AddComponent<TMP_InputField>();
            var history = console.AddComponent<ConsoleHistory>();
            Set(history, "inputField", input);
            var autoComplete = console.AddComponent<ConsoleAutoComplete>();
            Set(autoComplete, "consoleInput", input);
            Set(autoComplete, "autoCompleteText", Child("AutoComplete", console).AddComponent<TextMeshProUGUI>());
            var scrollRect = Child("Scroll", console).AddComponent<ScrollRect>();
            scrollRect.content = Child("Content", scrollRect.gameObject).GetComponent<RectTransform>();

            var controller = console.AddComponent<ConsoleController>();
            Set(controller, "send", Child("Send", console).AddComponent<Button>());
            Set(controller, "commandInput", input);
            Set(controller, "inputHistory", history);
            Set(controller, "autoComplete", autoComplete);
            Set(controller, "scrollRect", scrollRect);
            Set(controller, "consoleEntryPrefab", entry);
            return console;
        }

        private static GameObject Child(string name, GameObject parent)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static void Set(Component component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }
    }
}
