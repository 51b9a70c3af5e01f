namespace Torrotec.Framework
{

    using JsonApi;

    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    
    using UnityEngine;

    using Zenject;

    /// <summary>
    /// Reads and writes Configuration rows through the injected ConfigurationContext. Lookups
    /// return null when nothing matches. Update both marks the row as changed and saves it at once.
    /// </summary>
    public class ConfigurationService : IConfigurationService
    {
        [Inject]
        public ConfigurationService (ConfigurationContext configurationContext)
        {
            this.configurationContext = configurationContext;
        }

        protected ConfigurationContext configurationContext;

        public Configuration GetByName (string name)
        {
            // Only the first matching row is returned. Null is returned when no row has that name.
            return configurationContext.Configurations.SelectWhere ("WHERE Name == ?", name).FirstOrDefault ();
        }

        public Configuration GetById (Guid id)
        {
            return configurationContext.Configurations.Find (id);
        }
        
        public void Update (Configuration configuration)
        {
            // Update alone only stages the change. SaveChanges is what writes it, so the two calls
            // must stay together.
            configurationContext.Configurations.Update (configuration);
            configurationContext.SaveChanges ();
        }
    }
}
