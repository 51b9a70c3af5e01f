namespace Torrotec.Framework
{
    /// <summary>
    /// An entity that is told when its tracked state changes.
    /// </summary>
    public interface INotifyObjectStateChanged
    {
        void OnObjectStateChanged(EntityState state);
    }
}
