// Stand-in for the Unity engine: UnityEngine.CanvasRenderer, draws a UI graphic (only its colour
// is kept here).
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        private Color color = Color.white;

        public Color GetColor()
        {
            return color;
        }

        public void SetColor(Color value)
        {
            color = value;
        }
    }
}
