// The player's console program: starts the game (persistentDataPath is the first argument, else
// ./persistent; the second, optional, is the web page's query string, as a browser would pass it
// to RequestParameters), opens the in-game console as the BackQuote key does, types each line of
// standard input into it and presses Return, and prints each console entry. It quits after the
// reply to the last line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using Torrotec.Framework;
using Torrotec.Framework.Console;
using Torrotec.Framework.Utilities;
using UnityEngine;
using Zenject;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : "persistent";
        var query = args.Length > 1 ? args[1] : null;
        Player.Start(Player.Settings<FrameworkConfiguration>("production"), Player.Settings<SceneConfiguration>("scenes"));

        var lines = new ConcurrentQueue<string>();
        var inputEnded = false;
        new Thread(() =>
        {
            string line;
            while ((line = System.Console.In.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            inputEnded = true;
        }) { IsBackground = true }.Start();

        var printed = new HashSet<ConsoleItemController>();
        var opened = false;
        var sentAt = -1f;
        while (true)
        {
            Player.Frame();
            var requestParameters = UnityEngine.Object.FindObjectOfType<RequestParameters>();
            if (query != null && requestParameters != null)
            {
                requestParameters.SetRequestParameters(query);
                query = null;
            }
            foreach (var entry in UnityEngine.Object.FindObjectsOfType<ConsoleItemController>().Where(printed.Add))
            {
                System.Console.WriteLine(Regex.Replace(entry.GetComponentInChildren<TMP_Text>().text, "<[^>]*>", string.Empty));
                sentAt = -1;
            }
            // Typing starts once the game has started its application session, as a player
            // would wait for the first screen.
            var console = UnityEngine.Object.FindObjectOfType<ConsoleController>();
            if (console == null || UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<IApplicationSessionService>().ActiveSession == null
                || sentAt >= 0 && Time.unscaledTime - sentAt < 10)
            {
                continue;
            }
            if (!opened)
            {
                Input.Press(KeyCode.BackQuote);
                opened = true;
            }
            else if (lines.TryDequeue(out var typed))
            {
                console.GetComponentInChildren<TMP_InputField>().text = typed;
                Input.Press(KeyCode.Return);
                sentAt = Time.unscaledTime;
            }
            else if (inputEnded && sentAt < 0)
            {
                Engine.Quit();
                return;
            }
        }
    }
}
