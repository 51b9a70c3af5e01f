// Stand-in for the Unity engine: UnityEngine.Assertions, which four framework files import and
// none calls yet.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
