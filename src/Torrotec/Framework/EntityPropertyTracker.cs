/*
 * Holds one EntityProperty snapshot per mapped property of an entity, keyed by property name, and
 * skips properties marked NoColumnAttribute. Building it reads the current value of every mapped
 * property, so it captures the entity as it is at that moment. EntityStateEntry keeps two of
 * these, one for original values and one for current values.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Torrotec.Framework
{
	public class EntityPropertyTracker
    {
        private Dictionary<string, EntityProperty> properties;

        public EntityPropertyTracker(object entity, EntityKey key, DbSetMetaData metaData)
        {
            properties = new Dictionary<string, EntityProperty>(metaData.PropertyNames.Count);

            for (int idx = 0; idx < metaData.PropertyNames.Count; idx++)
            {
                if (metaData.GetEntityAttribute<NoColumnAttribute>(metaData.PropertyNames[idx]) != null)
                    continue;

                EntityProperty property = new EntityProperty(metaData, metaData.PropertyNames[idx], entity, EntityPropertyState.Unchanged);
                properties.Add(metaData.PropertyNames[idx], property);
            }
        }

        public EntityProperty GetEntityProperty(string name)
        {
            EntityProperty result = null;
            // Returns null for an unknown name or for a property marked NoColumn.
            properties.TryGetValue(name, out result);

            return result;
        }

        public IEnumerable<EntityProperty> All
        {
            get { return properties.Values; }
        }

        public IEnumerable<EntityProperty> ModifiedProperties
        {
            // Lazy filter that is re-evaluated on each enumeration, so it reflects state changes
            // made since it was obtained.
            get { return properties.Values.Where(p => p.State == EntityPropertyState.Modified); }
        }

    }

}
