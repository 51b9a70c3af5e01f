/*
 * Tracking record for one entity, holding its set, key, state and two property snapshots. The
 * current-values snapshot is always present; the original-values snapshot exists when the entity
 * came from the database or after changes have been accepted. UpdateProperties compares the
 * current snapshot with the live object and marks differences as Modified. AcceptChanges copies
 * modified current values into the originals after a save, while RejectChanges copies the
 * originals back into the current snapshot and then writes it onto the live entity.
 * EntityStateManager creates entries and drives updates, and DocumentContext calls accept or
 * reject after a transaction.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
	public class EntityStateEntry
    {
        private readonly DbSet dbSet;
        private readonly object entity;
        private readonly EntityKey entityKey;

        private EntityPropertyTracker originalValues;
        private EntityPropertyTracker currentValues;
        private EntityState state;

        public EntityStateEntry(DbSet dbSet, object entity, EntityKey entityKey, bool hasOriginalValues, EntityState state)
        {
            this.dbSet = dbSet;
            this.state = state;
            this.entity = entity;
            this.entityKey = entityKey;

            // Original values are captured only when requested; an added entity has no database
            // version to return to.
            if (hasOriginalValues)
                originalValues = new EntityPropertyTracker(entity, entityKey, dbSet.MetaData);

            // When both snapshots are built here they read the entity at the same moment, so they
            // start out equal.
            currentValues = new EntityPropertyTracker(entity, entityKey, dbSet.MetaData);
        }

        public DbSet DbSet
        {
            get { return dbSet; }
        }

        public object Entity
        {
            get { return entity; }
        }

        public EntityKey EntityKey
        {
            get { return entityKey; }
        }

        public EntityPropertyTracker OriginalValues
        {
            get { return originalValues; }
        }

        public EntityPropertyTracker CurrentValues
        {
            get { return currentValues; }
        }

        public EntityState State
        {
            get { return state; }
            set { state = value; }
        }

        public void AcceptChanges()
        {
            // An entity that had no original values, such as a newly added one, first gets them
            // from its live values; the modified current values are then copied over them.
            if (originalValues == null)
                originalValues = new EntityPropertyTracker(Entity, this.EntityKey, dbSet.MetaData);

            AcceptCurrentValuesAsOriginalValues();
            state = EntityState.Unchanged;
        }

        public void RejectChanges()
        {
            if (originalValues == null)
            {
                // Without original values there is nothing to restore to; only live properties
                // that differ from the current snapshot are overwritten, and the state is left as
                // it was.
                RevertToCurrentValues();
                return;
            }

            // The order matters: the snapshot is restored from the originals first, and only then
            // is it pushed onto the live entity.
            AcceptOriginalValuesAsCurrentValues();
            RevertToCurrentValues();

            state = EntityState.Unchanged;
        }

        /// <summary>
        /// Writes each snapshot value back onto the entity wherever the live value differs, and
        /// marks those properties Unchanged; for example, if the snapshot holds "A" and the entity
        /// now holds "B", the entity gets "A" again.
        /// </summary>
        internal void RevertToCurrentValues()
        {
            foreach (EntityProperty currentProperty in currentValues.All)
            {
                object valueOnObject = currentProperty.RetrieveValueFromObject(entity);

                if (currentProperty.Value == null && valueOnObject == null)
                    continue;

                if (currentProperty.Value == null && valueOnObject != null || !currentProperty.Value.Equals(valueOnObject))
                {
                    currentProperty.ApplyValueToObject(entity);
                    currentProperty.State = EntityPropertyState.Unchanged;
                }
            }
        }

        /// <summary>
        /// Reads each mapped property from the live entity and compares it with the current
        /// snapshot using Equals. Any difference replaces the snapshot value through the Value
        /// setter, whose immutability and validation checks apply, so a changed primary key throws
        /// here. Such properties are marked Modified, and the method returns true if at least one
        /// property changed.
        /// </summary>
        internal bool UpdateProperties()
        {
            bool hasModifiedProperties = false;

            foreach (EntityProperty property in currentValues.All)
            {
                object newValue = property.RetrieveValueFromObject(entity);

                // Two nulls count as equal and are skipped.
                if (property.Value == null && newValue == null)
					continue;
				
				if (property.Value == null && newValue != null || property.Value != null && newValue == null || !property.Value.Equals(newValue))
                {
                    property.Value = newValue;
                    property.State = EntityPropertyState.Modified;
					hasModifiedProperties = true;
                }
                else
                {
                    if (property.Type.IsGenericType && typeof(IDictionary).IsAssignableFrom(property.Type.GetGenericTypeDefinition()))
					{
						if (!(property as IDictionary is IDictionary) && newValue as IDictionary is IDictionary)
						{
							property.Value = newValue;
							property.State = EntityPropertyState.Modified;
							hasModifiedProperties = true;
							continue;
						}

						IEnumerator keyOne = (property as IDictionary).Keys.GetEnumerator();
						IEnumerator keyTwo = (newValue as IDictionary).Keys.GetEnumerator();
						IEnumerator valOne = (property as IDictionary).Values.GetEnumerator();
						IEnumerator valTwo = (newValue as IDictionary).Values.GetEnumerator();
						
						while(keyOne.MoveNext())
						{
							bool next = keyTwo.MoveNext();

							if(!next || keyOne.Current != keyTwo.Current || valOne != valTwo)
							{
								property.Value = newValue;
							    property.State = EntityPropertyState.Modified;
							    hasModifiedProperties = true;
							}
						}
					}

					if (property.Type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(property.Type.GetGenericTypeDefinition()))
					{
						if (!(property as IEnumerable is IEnumerable) && newValue as IEnumerable is IEnumerable)
						{
							property.Value = newValue;
							property.State = EntityPropertyState.Modified;
							hasModifiedProperties = true;
						}
						else
						{
							IEnumerator oldEnum = (property as IEnumerable).GetEnumerator();
							IEnumerator newEnum = (newValue as IEnumerable).GetEnumerator();

							while(oldEnum.MoveNext())
							{
								bool next = newEnum.MoveNext();

								if(!next || oldEnum.Current != newEnum.Current)
								{
									property.Value = newValue;
							    	property.State = EntityPropertyState.Modified;
							    	hasModifiedProperties = true;
								}
							}
						}
					}
                }
            }

            return hasModifiedProperties;
        }

        private void AcceptOriginalValuesAsCurrentValues()
        {
            // Only properties marked Modified are restored, each taking the value that the
            // original snapshot holds under the same name.
            foreach (EntityProperty modifiedProperty in currentValues.ModifiedProperties)
            {
                modifiedProperty.Value = originalValues.GetEntityProperty(modifiedProperty.Name).Value;
                modifiedProperty.State = EntityPropertyState.Unchanged;
            }
        }

        /// <summary>
        /// After a save, modified current values become the new originals and both snapshots are
        /// marked Unchanged; entities implementing INotifyPropertyChanged are told about each such
        /// property.
        /// </summary>
        private void AcceptCurrentValuesAsOriginalValues()
        {
            // For an entity that does not implement the interface, notifyChanged is null and no
            // notification is sent.
            INotifyPropertyChanged notifyChanged = entity as INotifyPropertyChanged;

            foreach (EntityProperty modifiedProperty in currentValues.ModifiedProperties)
            {
                originalValues.GetEntityProperty(modifiedProperty.Name).Value = modifiedProperty.Value;
                originalValues.GetEntityProperty(modifiedProperty.Name).State = EntityPropertyState.Unchanged;
                modifiedProperty.State = EntityPropertyState.Unchanged;

                if (notifyChanged != null)
                    notifyChanged.FirePropertyChanged(modifiedProperty.Name, modifiedProperty.Value);
            }
        }
    }

}
