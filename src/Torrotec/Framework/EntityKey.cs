/*
 * Identity of a tracked entity, made of a table (set) name, the primary-key property name and the
 * key value. EntityStateManager uses it as a dictionary key to find entries and to reject a second
 * entity with the same key in the same table. Equality compares all three parts: the names by
 * string value and the key through its Equals.
 */
using System;

namespace Torrotec.Framework
{
	public class EntityKey : IEquatable<EntityKey>
    {
        private string setName;
        private string keyName;
        private object key;

        public EntityKey(string setName, string keyName, object key)
        {
            this.setName = setName;
            this.keyName = keyName;
            this.key = key;
        }

        public string SetName
        {
            get { return setName; }
        }

        public string KeyName
        {
            get { return keyName; }
        }

        public object Key
        {
            get { return key; }
        }

        /// <summary>
        /// Reset changes the fields that GetHashCode depends on, so a key changed while it sits in
        /// a hash dictionary can no longer be found there.
        /// </summary>
        public void Reset(string setName, string keyName, object key)
        {
            this.setName = setName;
            this.keyName = keyName;
            this.key = key;
        }

        public override int GetHashCode()
        {
            // XOR of the three hashes; equal keys hash equally as long as the key value's
            // GetHashCode agrees with its Equals.
            return setName.GetHashCode() ^ keyName.GetHashCode() ^ key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            EntityKey entityKeyCompare = obj as EntityKey;

            if (entityKeyCompare == null)
                return false;

            // Key values are compared with Equals, so a boxed int 5 and a boxed long 5 are
            // different keys.
            if (setName != entityKeyCompare.setName || keyName != entityKeyCompare.keyName || !this.key.Equals(entityKeyCompare.key))
                return false;

            return true;
        }

        public bool Equals(EntityKey other)
        {
            if (setName != other.setName || keyName != other.keyName || !this.key.Equals(other.key))
                return false;

            return true;
        }
    }

}
