// Stand-in for the Unity engine: UnityEngine.Component, a part attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken;
        internal bool enabledState;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }
}
