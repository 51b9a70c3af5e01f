// Stand-in for the Unity engine: the state of a scene behind its Scene handle.
namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        private static int nextHandle;

        public SceneData(string name)
        {
            this.name = name;
        }

        public readonly int handle = ++nextHandle;
        public readonly string name;
        public bool isLoaded;
    }
}
