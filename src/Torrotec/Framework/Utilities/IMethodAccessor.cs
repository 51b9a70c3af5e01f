namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Calls a method on a source object through a compiled delegate or reflection.
    /// </summary>
    public interface IMethodAccessor
    {
        object Invoke(object source, params object[] param);
    }
}
