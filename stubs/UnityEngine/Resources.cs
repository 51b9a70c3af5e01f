// Stand-in for the Unity engine: UnityEngine.Resources. The project ships no Resources folder, so
// every asset loads as null, as the engine answers for a missing one.
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return AsyncOperation.Completed();
        }
    }
}
