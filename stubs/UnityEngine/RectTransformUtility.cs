// Stand-in for the Unity engine: UnityEngine.RectTransformUtility, screen points in a rectangle's
// local space (for a screen-space overlay UI, where screen and world points are the same).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
