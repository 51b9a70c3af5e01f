// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager. A scene is what its
// builder in Engine.Scenes creates (an unknown name loads empty). LoadScene finishes at the start
// of the next frame; LoadSceneAsync's progress climbs to 0.9 over two frames, then it finishes on a
// later frame once allowSceneActivation is set. Objects made while a scene loads, its objects'
// Awake included, belong to it; unloading a scene destroys its objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly List<KeyValuePair<AsyncOperation, LoadSceneMode>> operations = new List<KeyValuePair<AsyncOperation, LoadSceneMode>>();
        private static SceneData active;
        private static SceneData loading;

        internal static SceneData DontDestroyScene { get; private set; } = new SceneData("DontDestroyOnLoad") { isLoaded = true };

        public static Scene GetSceneByName(string name)
        {
            return new Scene(loaded.FirstOrDefault(s => s.name == name));
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation(sceneName);
            operation.progress = 0.9f;
            operations.Add(new KeyValuePair<AsyncOperation, LoadSceneMode>(operation, mode));
        }

        /// <summary>
        /// Unity's mode parameter defaults to LoadSceneMode.Single, but here it must be passed.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation(sceneName);
            operations.Add(new KeyValuePair<AsyncOperation, LoadSceneMode>(operation, mode));
            return operation;
        }

        /// <summary>Unloads the scene at once; false if no scene of that name is loaded.</summary>
        public static bool UnloadScene(string sceneName)
        {
            var scene = loaded.FirstOrDefault(s => s.name == sceneName);
            if (scene == null)
            {
                return false;
            }
            Unload(scene);
            return true;
        }

        private static void Unload(SceneData scene)
        {
            loaded.Remove(scene);
            foreach (var root in new Scene(scene).GetRootGameObjects())
            {
                Engine.DestroyNow(root);
            }
            scene.isLoaded = false;
            if (active == scene)
            {
                active = loaded.FirstOrDefault();
            }
        }

        internal static SceneData SceneForNewObject()
        {
            if (loading != null)
            {
                return loading;
            }
            if (active == null)
            {
                active = new SceneData("Untitled") { isLoaded = true };
                loaded.Add(active);
            }
            return active;
        }

        internal static void ProcessOperations()
        {
            foreach (var entry in operations.ToList())
            {
                var operation = entry.Key;
                if (operation.progress < 0.9f)
                {
                    operation.progress = Mathf.Min(0.9f, operation.progress + 0.45f);
                }
                else if (operation.allowSceneActivation)
                {
                    operations.Remove(entry);
                    Load(operation.sceneName, entry.Value);
                    operation.Finish();
                }
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var scene in loaded.ToList())
                {
                    Unload(scene);
                }
            }
            var data = new SceneData(sceneName);
            loaded.Add(data);
            if (mode == LoadSceneMode.Single || active == null)
            {
                active = data;
            }
            loading = data;
            try
            {
                Engine.DeferAwakes(() =>
                {
                    // Unity instead logs an error and loads nothing for a scene that is missing
                    // from the build.
                    if (Engine.Scenes.TryGetValue(sceneName, out var build))
                    {
                        build();
                    }
                });
            }
            finally
            {
                loading = null;
            }
            data.isLoaded = true;
        }

        internal static void Reset()
        {
            loaded.Clear();
            operations.Clear();
            active = null;
            loading = null;
            DontDestroyScene = new SceneData("DontDestroyOnLoad") { isLoaded = true };
        }
    }
}
