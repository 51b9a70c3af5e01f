// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene, a handle of a scene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data?.name; }
        }

        public bool isLoaded
        {
            get { return data != null && data.isLoaded; }
        }

        public int handle
        {
            get { return data == null ? 0 : data.handle; }
        }

        /// <summary>
        /// There is no loaded check here, whereas Unity throws an ArgumentException when the scene
        /// is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            var self = data;
            return Engine.LiveObjects().Where(g => g.transform.parent == null && g.sceneData == self).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.data == b.data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.data != b.data;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && scene == this;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }
}
