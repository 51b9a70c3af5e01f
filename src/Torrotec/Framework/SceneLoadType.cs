namespace Torrotec.Framework
{
    /// <summary>
    /// Whether a scene operation loads or unloads its scene.
    /// </summary>
    public enum SceneLoadType
    {
        Load,
        Unload
    }
}
