/*
 * Stores a named set of configuration values as a database row, keyed by Guid. The values sit in
 * one object dictionary. GetValue, ValueExists, SetValue and DeleteKey are the typed access to it
 * and create, read or change only the in-memory dictionary. ConfigurationService loads and saves
 * whole Configuration rows.
 */
namespace Torrotec.Framework
{
    using Database;
    using Database.Migrations;

    using System;
    using System.Collections.Generic;
    using System.Collections.Concurrent;

    [Table("Configurations")]
    [Migrate(MigrationType.MergePreferNew)]
    public class Configuration
    {
        public Configuration ()
        {
        }

        [PrimaryKey]
        public Guid Id { get; set; }

        [StringIndex(64, true)]
        public string Name { get; set; }

        /// <summary>
        /// May be null on a row with no entries. Every accessor checks for that, and SetValue
        /// creates it on first write.
        /// </summary>
        public Dictionary<string, object> ConfigurationEntries { get; set; }

        /// <summary>
        /// Throws ArgumentException when the key is missing. The cast is an unboxing cast, so the
        /// stored type must match T exactly. An int stored under a key and read as long throws
        /// InvalidCastException.
        /// </summary>
        public T GetValue<T> (string key)
        {
            if (ConfigurationEntries == null || !ConfigurationEntries.ContainsKey (key)) {
                throw new ArgumentException ("key " + key + " does not exist");
            }

            try {
                return (T)ConfigurationEntries [key];
            } catch {
                // This also covers a null stored value read as a value type, whose failed cast is
                // caught here as well.
                throw new InvalidCastException ("key "+ key + " is not of type " + typeof (T).Name);
            }
        }

        /// <summary>
        /// Returns false for a missing key and also for a key whose stored value is null, because
        /// null is never "is T".
        /// </summary>
        public bool ValueExists<T> (string key)
        {
            if (ConfigurationEntries == null || !ConfigurationEntries.ContainsKey (key)) {
                return false;
            }

            return ConfigurationEntries [key] is T;
        }

        /// <summary>
        /// Removing a key is the only way to store a later value of a different type under it.
        /// </summary>
        public void DeleteKey(string key)  {                
            if (ConfigurationEntries != null && ConfigurationEntries.ContainsKey (key)) {
                ConfigurationEntries.Remove(key);
            }
        }

        /// <summary>
        /// The first non-null write fixes the key's exact type. A later write with a different T,
        /// even a related numeric type, throws, and only DeleteKey lets the type change. Nothing is
        /// persisted until ConfigurationService.Update.
        /// </summary>
        public void SetValue<T> (string key, T value)
        {
            if (ConfigurationEntries == null) {
                ConfigurationEntries = new Dictionary<string, object> ();
            }

            if (!ConfigurationEntries.ContainsKey (key)) {
                ConfigurationEntries.Add (key, value);

            } else if (ConfigurationEntries [key] != null && ConfigurationEntries [key].GetType () != typeof (T)) {

                throw new InvalidCastException ("key " + key + " is already in the configuration but not of type " + typeof (T).Name);

            } else {

            	ConfigurationEntries [key] = value;
            }
        }
    }
}
