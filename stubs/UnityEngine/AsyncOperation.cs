// Stand-in for the Unity engine: UnityEngine.AsyncOperation, a scene load or unload that finishes
// on a later frame (see SceneManager).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;

        internal AsyncOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }

        public float progress { get; internal set; }

        public bool isDone { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            progress = 1;
            isDone = true;
        }

        internal static AsyncOperation Completed()
        {
            var operation = new AsyncOperation(null);
            operation.Finish();
            return operation;
        }
    }
}
