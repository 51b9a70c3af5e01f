// The player: does the Unity engine's part for the game here, the way the engine starts it. It
// reads the settings assets, builds the initializer scene (a scene context with the project
// installer, and the ApplicationRouter), loads it and runs frames in real time.
using System.Diagnostics;
using System.IO;
using System.Threading;
using Torrotec.Framework.Console;
using Torrotec.Framework.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public static class Player
{
    public static T Settings<T>(string name) where T : ScriptableObject
    {
        return JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(Application.dataPath, "Settings", name + ".json")));
    }

    /// <summary>Loads the initializer scene; it starts on the next frame.</summary>
    public static void Start(FrameworkConfiguration production, SceneConfiguration scenes)
    {
        Engine.Scenes[scenes.InitializerScene] = () =>
        {
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            var installer = context.gameObject.AddComponent<ProjectInstaller>();
            Engine.Serialize(installer, "production", production);
            Engine.Serialize(installer, "ConsolePrefab", ConsolePrefab.Build());
            Engine.Serialize(installer, "sceneConfiguration", scenes);
            context.Installers.Add(installer);
            new GameObject("ApplicationRouter").AddComponent<ApplicationRouter>();
        };
        SceneManager.LoadScene(scenes.InitializerScene);
    }

    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private static double lastFrame;

    /// <summary>Runs one frame as long as the time since the last one, at most 60 a second.</summary>
    public static void Frame()
    {
        Thread.Sleep(15);
        var now = clock.Elapsed.TotalSeconds;
        Engine.Step((float)(now - lastFrame));
        lastFrame = now;
    }
}
