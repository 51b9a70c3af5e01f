// Stand-in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue != value)
                {
                    enabledValue = value;
                    Engine.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledState; }
        }
    }
}
