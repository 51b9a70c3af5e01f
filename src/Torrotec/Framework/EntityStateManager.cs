/*
 * Tracks entities for a DocumentContext in two dictionaries kept in step, one keyed by EntityKey
 * and one by the entity object, both pointing at the same EntityStateEntry. ChangeObjectState
 * dispatches to add, attach-from-database, update, delete or detach, then notifies entities that
 * implement INotifyObjectStateChanged. Each transition looks up the entity's DbSet through the
 * context. All transitions except detach also consult the context's relation manager for that
 * table, so the context must be fully constructed before they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Torrotec.Framework.Utilities;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
	public class EntityStateManager
    {
        private DocumentContext context;
        private readonly Dictionary<EntityKey, EntityStateEntry> entitiesByKey = new Dictionary<EntityKey, EntityStateEntry>();
        /// <summary>
        /// Keyed by the entity object itself, so lookups use the entity's own Equals and
        /// GetHashCode.
        /// </summary>
        private readonly Dictionary<object, EntityStateEntry> entitiesObjectMapped = new Dictionary<object, EntityStateEntry>();

        public EntityStateManager(DocumentContext context)
        {
            this.context = context;
        }

        public IEnumerable<EntityStateEntry> GetObjectStateEntries(EntityState state)
       {
           // Lazy query over the live dictionary: callers that add or remove entries while
           // enumerating must materialise it first, as the context does for deletions.
           return entitiesByKey.Where(e => e.Value.State.Equals(state)).Select(e => e.Value);
       }

        public EntityStateEntry GetObjectStateEntry(EntityKey entityKey)
        {
            EntityStateEntry result = null;
            entitiesByKey.TryGetValue(entityKey, out result);

            return result;
        }

		public EntityStateEntry GetObjectStateEntry(object entity)
 		{
   			EntityStateEntry result = null;
   			entitiesObjectMapped.TryGetValue(entity, out result);

   			return result;
 		}

        /// <summary>
        /// An unknown key reports Detached rather than throwing; the object overload below behaves
        /// the same way.
        /// </summary>
        public EntityState GetObjectState(EntityKey entityKey)
        {
            EntityStateEntry result = null;

            if (!entitiesByKey.TryGetValue(entityKey, out result))
                return EntityState.Detached;

            return result.State;
        }

        public EntityState GetObjectState(object entity)
        {
            EntityStateEntry result = null;

            if (!entitiesObjectMapped.TryGetValue(entity, out result))
                return EntityState.Detached;

            return result.State;
        }

        public void ChangeObjectState(object entity, EntityState state)
        {
            switch (state)
            {
                case EntityState.Added:
                    AddAndLoadObject(entity);
                    break;
                case EntityState.Unchanged:
                    AttachAndLoadObject(entity);
                    break;
                case EntityState.Modified:
                    UpdateObject(entity);
                    break;
                case EntityState.Deleted:
                    RemoveExistingObject(entity);
                    break;
                case EntityState.Detached:
                    DetachObject(entity);
                    break;
            }

            // The notification is sent after the transition, so an entity is not notified if the
            // transition throws.
            INotifyObjectStateChanged entityChanged = entity as INotifyObjectStateChanged;

            if (entityChanged != null)
                entityChanged.OnObjectStateChanged(state);
        }

        private void DetachObject(object entity)
        {
            EntityStateEntry entry = GetObjectStateEntry(entity);

            if (entry == null)
                throw new Exception("Cannot set entity to detached as it is not attached.");

            // The entry is marked Detached before it is removed, so code still holding the entry
            // can see that it left tracking.
            entry.State = EntityState.Detached;

            entitiesByKey.Remove(entry.EntityKey);
            entitiesObjectMapped.Remove(entity);
        }

        private void AttachAndLoadObject(object entity)
        {
            // Attached with original values, since the entity is taken to match the database; its
            // principal relations are then loaded.
            EntityStateEntry entry = AttachInternal(entity, true);

            DbSet dbSet = context.Set(entity.GetType());
            TableRelationManager tableRelations = context.RelationManager.GetRelationsForTable(dbSet);
            tableRelations.LoadPrincipleRelationsFromDatabase(entry);
        }

        /// <summary>
        /// The public Attach tracks the entity as Unchanged, without original values and without
        /// loading relations.
        /// </summary>
        public EntityStateEntry Attach(object entity)
        {
            return AttachInternal(entity, false);
        }

        private EntityStateEntry AttachInternal(object entity, bool isFromDatabase)
        {
            EntityStateEntry entry = GetObjectStateEntry(entity);

            // An entity already tracked, in any state, cannot be attached again.
            if (entry != null)
                throw new Exception("Cannot set entity to unchanged if it is already tracked.");

            DbSet set = context.Set(entity.GetType());

            // The key is read from the property named by the set's PrimaryKey metadata; an entity
            // in table T whose primary key Id is 7 gets the key (T, Id, 7).
            object key = PropertyInfoHelper.GetAccessor(set.MetaData.GetEntityProperty(set.MetaData.PrimaryKey)).GetValue(entity);
            EntityKey setKey = new EntityKey(set.MetaData.TableName, set.MetaData.PrimaryKey, key);
            // The entry, and with it its validated snapshots, is built before the duplicate-key
            // check, so a validation error is raised ahead of a duplicate-key error.
            EntityStateEntry newEntry = new EntityStateEntry(set, entity, setKey, isFromDatabase, EntityState.Unchanged);

            // A different object with the same table and key value is rejected, so each key has at
            // most one tracked object.
            if (entitiesByKey.ContainsKey(setKey))
                throw new Exception("Cannot add object, key already exists.");

            entitiesByKey.Add(setKey, newEntry);
            entitiesObjectMapped.Add(entity, newEntry);

            return newEntry;
        }

        private void AddAndLoadObject(object entity)
        {
            EntityStateEntry entry = GetObjectStateEntry(entity);

            if (entry != null)
                throw new Exception("Cannot add entity as it is already tracked. " + entry.State);

            DbSet set = context.Set(entity.GetType());

            object key = PropertyInfoHelper.GetAccessor(set.MetaData.GetEntityProperty(set.MetaData.PrimaryKey)).GetValue(entity);
            EntityKey setKey = new EntityKey(set.MetaData.TableName, set.MetaData.PrimaryKey, key);
            // Added entries have no original values; AcceptChanges creates them after a successful
            // save.
            EntityStateEntry newEntry = new EntityStateEntry(set, entity, setKey, false, EntityState.Added);

            if (entitiesByKey.ContainsKey(setKey))
                throw new Exception("Cannot add object, key already exists.");

            entitiesByKey.Add(setKey, newEntry);
            entitiesObjectMapped.Add(entity, newEntry);

            // Dependent relations are added and the entity is placed in the local cache only after
            // it is tracked in both dictionaries.
            TableRelationManager tableRelations = context.RelationManager.GetRelationsForTable(set);
            tableRelations.AddDependentRelationsToContext(newEntry);
			tableRelations.AddEntityToLocalCache(this, newEntry);
        }

        private void UpdateObject(object entity)
        {
            EntityStateEntry entry = GetObjectStateEntry(entity);

            if (entry == null)
                throw new Exception("cannot update entity as it is not found / detached.");

            // Compares the live values with the snapshot; the result decides whether the state
            // changes below.
            bool hasModifiedProperties = entry.UpdateProperties();

            DbSet set = context.Set(entity.GetType());
            TableRelationManager tableRelations = context.RelationManager.GetRelationsForTable(set);
            // Dependent relations are marked for update even when no property of this entity
            // changed.
            tableRelations.MarkDependentRelationsForUpdate(this, entry);

            // Only Unchanged moves to Modified; an Added entity stays Added and a Deleted one
            // stays Deleted.
            if (hasModifiedProperties && entry.State == EntityState.Unchanged)
                entry.State = EntityState.Modified;
        }

        private void RemoveExistingObject(object entity)
        {
            EntityStateEntry entry = GetObjectStateEntry(entity);

            if (entry == null)
                throw new Exception("cannot remove entity as it is not found / detached.");

            DbSet set = context.Set(entity.GetType());
            TableRelationManager tableRelations = context.RelationManager.GetRelationsForTable(set);

            // The snapshot is refreshed from the live entity before it is marked Deleted; the
            // entry stays in both dictionaries until the context detaches it after a commit.
            entry.UpdateProperties();
            entry.State = EntityState.Deleted;

			tableRelations.RemoveEntityFromLocalCache(this, entry);
        }
    }
}
