namespace Torrotec.Framework
{
    /// <summary>
    /// Marks an entity that is sent to the server and records when it was.
    /// </summary>
    public interface ISynchronisableEntity
    {
    }
}
