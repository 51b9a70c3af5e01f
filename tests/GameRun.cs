using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using Torrotec.Framework.Console;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Game.Tests
{
    // A run of the game as the player starts it: a fresh engine, its own persistentDataPath, the
    // server stand-in in-process (its address in the production settings), the initializer scene.
    public sealed class GameRun : IDisposable
    {
        public readonly ApiServer.Server Server = new ApiServer.Server();
        public readonly SceneConfiguration Scenes = Player.Settings<SceneConfiguration>("scenes");

        public GameRun(string folder = null)
        {
            Engine.Reset();
            // A run draws the same random numbers each time, so a test plays the same game.
            UnityEngine.Random.InitState(1);
            Application.persistentDataPath = folder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
            Server.Start(0);
            var production = Player.Settings<FrameworkConfiguration>("production");
            JsonUtility.FromJsonOverwrite("{\"apiUrl\":\"" + Server.BaseUrl + "\"}", production);
            Player.Start(production, Scenes);
            RunUntil(() => IsLoaded(Scenes.InitializerScene));
        }

        public DiContainer Container
        {
            get { return SceneManager.GetSceneByName(Scenes.InitializerScene).GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).First(c => c != null).Container; }
        }

        public bool IsLoaded(string scene)
        {
            return SceneManager.GetSceneByName(scene).isLoaded;
        }

        public void RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (var frame = 0; !condition(); frame++)
            {
                if (frame == maxFrames)
                {
                    throw new TimeoutException("The condition did not hold within " + maxFrames + " frames.");
                }
                Player.Frame();
            }
        }

        // Types a line into the in-game console as a player does and returns the reply shown.
        public string Type(string line)
        {
            RunUntil(() => UnityEngine.Object.FindObjectOfType<ConsoleController>() != null);
            var console = UnityEngine.Object.FindObjectOfType<ConsoleController>();
            if (!console.GetComponent<Canvas>().enabled)
            {
                Input.Press(KeyCode.BackQuote);
                Player.Frame();
            }
            var entries = UnityEngine.Object.FindObjectsOfType<ConsoleItemController>().Length;
            console.GetComponentInChildren<TMP_InputField>().text = line;
            Input.Press(KeyCode.Return);
            RunUntil(() => UnityEngine.Object.FindObjectsOfType<ConsoleItemController>().Length > entries, 100);
            var text = UnityEngine.Object.FindObjectsOfType<ConsoleItemController>().Last().GetComponentInChildren<TMP_Text>().text;
            return Regex.Replace(text.Substring(text.IndexOf("\n< ") + 3), "<[^>]*>", string.Empty);
        }

        public void Dispose()
        {
            Engine.Quit();
            Server.Dispose();
        }
    }
}
