namespace Torrotec.Framework.Database.Migrations
{
    /// <summary>
    /// How a table's rows are carried over when a new version of the shipped database arrives.
    /// </summary>
    public enum MigrationType
    {
        NoMigrate,
        MigrateOld,
        MigrateNew,
        MergePreferOld,
        MergePreferNew,
        Manual
    }
}
