// Stand-in for the Unity engine: UnityEngine.CanvasRenderer, draws a UI graphic (only its alpha
// is kept here).
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        private float alpha = 1;

        public float GetAlpha()
        {
            return alpha;
        }

        public void SetAlpha(float value)
        {
            alpha = value;
        }
    }
}
