namespace Torrotec.Framework.Database.Migrations
{
    /// <summary>
    /// An entity of a Manual table: it merges its old row (null when only the new database has
    /// it) with the new row (null when only the old one has it); null drops the row.
    /// </summary>
    public interface IManualMigratable<T>
    {
        T Migrate(T oldRecord, T newRecord, SymanticVersion oldVersion, SymanticVersion newVersion);
    }
}
