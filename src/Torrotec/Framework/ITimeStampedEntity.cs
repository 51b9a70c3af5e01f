namespace Torrotec.Framework
{
    /// <summary>
    /// Marks an entity that records when it started, changed and ended.
    /// </summary>
    public interface ITimeStampedEntity
    {
    }
}
