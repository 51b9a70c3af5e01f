namespace Torrotec.Framework
{
    /// <summary>
    /// What a foreign key does to the rows that refer to a removed row.
    /// </summary>
    public enum ConstrainmentType
    {
        Default,
        Restrict,
        Cascade,
        SetNull
    }
}
