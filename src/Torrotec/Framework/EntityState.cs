namespace Torrotec.Framework
{
    /// <summary>
    /// Where a tracked entity stands against the database.
    /// </summary>
    public enum EntityState
    {
        Detached,
        Unchanged,
        Added,
        Modified,
        Deleted
    }
}
