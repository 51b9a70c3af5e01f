namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Raised when a Timer runs out.
    /// </summary>
    public delegate void TimerDepleted();
}
