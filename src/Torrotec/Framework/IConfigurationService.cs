namespace Torrotec.Framework
{
    /// <summary>
    /// Looks up and stores the content configurations.
    /// </summary>
    public interface IConfigurationService
    {
        Configuration GetByName (string name);

        void Update (Configuration configuration);
    }
}
