// Stand-in for Zenject (ZenjectSceneLoader): loads a scene additively; with Child, the loaded
// scene's context gets the caller's container as its parent instead of the project-wide one.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class ZenjectSceneLoader
    {
        private static readonly Dictionary<string, DiContainer> parents = new Dictionary<string, DiContainer>();
        private readonly DiContainer container;

        internal ZenjectSceneLoader(DiContainer container)
        {
            this.container = container;
        }

        public void LoadSceneAdditive(string sceneName, LoadSceneContainerMode containerMode)
        {
            if (containerMode == LoadSceneContainerMode.Child)
            {
                parents[sceneName] = container;
            }
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }

        internal static DiContainer TakeParent(string sceneName)
        {
            if (parents.TryGetValue(sceneName, out var parent))
            {
                parents.Remove(sceneName);
            }
            return parent;
        }
    }
}
