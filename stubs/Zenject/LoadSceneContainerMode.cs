// Stand-in for Zenject (LoadSceneContainerMode): which container a scene loaded through
// ZenjectSceneLoader gets as its parent.
namespace Zenject
{
    public enum LoadSceneContainerMode
    {
        Child
    }
}
