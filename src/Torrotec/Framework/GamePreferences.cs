/*
 * A stored record of typed preferences kept in a key-to-object dictionary, with Set, Get, Remove
 * and Exists methods for int, string, bool, float and Guid that all pass to generic helpers. The
 * helpers treat a value's runtime type as its type: storing a different type under an existing key
 * fails, and reads, removals and existence checks also compare types. Values starts as null and is
 * created by the first Set.
 */
using System.Collections.Generic;
using System;
using Torrotec.Framework.Database.Migrations;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
    [Migrate(MigrationType.MergePreferOld)]
    [Torrotec.Framework.Table("GamePreferences")]
    public class GamePreferences
    {
        [PrimaryKey]
        public System.Guid Id { get; set; }
        public Dictionary<string, object> Values { get; set; }

        #region Method 

        public void SetInt(string key, int value)
            => this.SetPreference(key, value);

        public void SetString(string key, string value)
            => this.SetPreference(key, value);

        public void SetBool(string key, bool value)
            => this.SetPreference(key, value);

        public void SetFloat(string key, float value)
            => this.SetPreference(key, value);

        public void SetGuid(string key, Guid value)
            => this.SetPreference(key, value);

        public void RemoveInt(string key)
            => this.RemovePreference<int>(key);

        public void RemoveString(string key)
            => this.RemovePreference<string>(key);

        public void RemoveBool(string key)
            => this.RemovePreference<bool>(key);

        public void RemoveFloat(string key)
            => this.RemovePreference<float>(key);

        public void RemoveGuid(string key)
            => this.RemovePreference<Guid>(key);

        public int GetInt(string key)
            => this.GetPreference<int>(key);

        public string GetString(string key)
            => this.GetPreference<string>(key);

        public bool GetBool(string key)
            => this.GetPreference<bool>(key);

        public float GetFloat(string key)
            => this.GetPreference<float>(key);

        public Guid GetGuid(string key)
            => this.GetPreference<Guid>(key);

        public bool IntExists(string key)
            => this.PreferenceExists<int>(key);

        public bool StringExists(string key)
            => this.PreferenceExists<string>(key);

        public bool BoolExists(string key)
            => this.PreferenceExists<bool>(key);

        public bool FloatExists(string key)
            => this.PreferenceExists<float>(key);

        public bool GuidExists(string key)
            => this.PreferenceExists<Guid>(key);

        #endregion

        #region Private methods

        /// <summary>
        /// A missing key or a null dictionary returns the type's default (0, null, false, 0f or
        /// Guid.Empty). The cast unboxes, so the type must match exactly: an int 5 read by
        /// GetFloat, or a null read by GetInt, is rethrown as InvalidCastException.
        /// </summary>
        private T GetPreference<T>(string key)
        {
            if (this.Values == null || !this.Values.ContainsKey(key))
                return default(T);

            try
            {
                return (T)this.Values[key];
            }
            catch
            {
                throw new InvalidCastException("key " + key + " is not of type " + typeof(T).Name);
            }
        }

        /// <summary>
        /// A new key, or a key holding null, accepts any type; otherwise the type must match, e.g.
        /// SetInt("volume", 3) followed by SetFloat("volume", 0.5f) throws and keeps 3.
        /// </summary>
        private void SetPreference<T>(string key, T value)
        {
            if (this.Values == null)
                this.Values = new Dictionary<string, object>();

            if (!this.Values.ContainsKey(key))
            {
                this.Values.Add(key, value);
                return;
            }

            if (this.Values[key] == null)
            {
                this.Values[key] = value;
                return;
            }

            if (this.Values[key].GetType() != typeof(T))
                throw new InvalidCastException("key " + key + " is already in the configuration but not of type " + typeof(T).Name);
            
            this.Values[key] = value;
        }

        /// <summary>
        /// A null value is removed whatever T is, but a value of another type is kept without
        /// error, so RemoveFloat on an int key does nothing.
        /// </summary>
        private void RemovePreference<T>(string key)
        {
            if (this.Values == null)
                return;

            if (!this.Values.ContainsKey(key))
                return;

            if (this.Values[key] == null)
            {
                this.Values.Remove(key);
                return;
            }

            if (this.Values[key].GetType() != typeof(T))
                return;

            this.Values.Remove(key);
        }

        /// <summary>
        /// Null values and values of another type both count as absent, so IntExists returns false
        /// for a key that holds a float.
        /// </summary>
        private bool PreferenceExists<T>(string key)
        {
            if (this.Values == null)
                return false;

            if (!this.Values.ContainsKey(key))
                return false;

            if (this.Values[key] == null)
                return false;

            if (this.Values[key].GetType() != typeof(T))
                return false;

            return true;
        }
        #endregion
    }
}
