namespace Torrotec.Framework
{
    /// <summary>
    /// The stage of a SceneLoader run.
    /// </summary>
    public enum SceneLoaderState
    {
        Idle,
        LoadingLoadScene,
        WaitingForNextOperation,
        ProcessingOperation,
        ActivatingScenes
    }
}
