namespace Torrotec.Framework
{
    /// <summary>
    /// Whether a tracked property differs from its snapshot.
    /// </summary>
    public enum EntityPropertyState
    {
        Unchanged,
        Modified
    }
}
