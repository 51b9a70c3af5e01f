/*
 * Tracks entities of one type against one table as a unit of work. Add, Update, Remove, Attach and
 * Detach only record a state in the shared EntityStateManager; none of them writes to the
 * database. Reads go through the connection's AutoBox using reflection-built accessors made once
 * per set, because the entity type is known only at runtime. Find checks tracked entities before
 * the database. Load and SelectWhere attach untracked rows as Unchanged and keep the tracked
 * instance wherever a key is already tracked, so each key maps to one object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torrotec.Framework.Utilities;

namespace Torrotec.Framework.Database {
	public class DbSet {
		private readonly IConnection connection;
		private readonly EntityStateManager entityStateManager;
		private readonly DbSetMetaData metaData;
		private readonly IMethodAccessor selectKeyDelegate;
		private readonly IMethodAccessor selectDelegate;
		/// <summary>
		/// Reset and reused by every FindByKeyLocal call instead of building a new EntityKey for
		/// each lookup.
		/// </summary>
		private EntityKey localKeyCache = new EntityKey (string.Empty, string.Empty, null);

		/// <summary>
		/// Internal, so sets are created inside the framework. Metadata and both accessors are
		/// derived once from entityType here.
		/// </summary>
		internal DbSet (IConnection connection, EntityStateManager entityStateManager, Type entityType) {
			this.connection = connection;
			this.entityStateManager = entityStateManager;
			this.metaData = new DbSetMetaData (entityType);
			this.selectKeyDelegate = AutoBox.CreateSelectKeyDelegate (entityType);
			this.selectDelegate = AutoBox.CreateSelectDelegate(entityType);
		}

		public Type EntityType {
			get {
				return this.metaData.EntityType;
			}
		}

		public DbSetMetaData MetaData {
			get {
				return this.metaData;
			}
		}

		public object Create () {
			return Activator.CreateInstance (this.EntityType);
		}

		public void Add (object entity) {
			// Accepts the exact entity type or any subclass. A set for Item accepts a Sword
			// deriving from Item but throws for an unrelated type. A null entity throws
			// NullReferenceException at GetType.
			if (this.EntityType != entity.GetType() && !entity.GetType().IsSubclassOf(this.EntityType)) {
				throw new Exception ("Type of entity " + entity.GetType() + " not supported, supply type of " + this.EntityType);
			}
			this.entityStateManager.ChangeObjectState (entity, EntityState.Added);
		}

		public void Update (object entity) {
			if (this.EntityType != entity.GetType() && !entity.GetType().IsSubclassOf(this.EntityType)) {
				throw new Exception ("Type of entity " + entity.GetType() + " not supported, supply type of " + this.EntityType);
			}
			this.entityStateManager.ChangeObjectState (entity, EntityState.Modified);
		}

		public void Remove (object entity) {
            if (this.EntityType != entity.GetType() && !entity.GetType().IsSubclassOf(this.EntityType)) {
				throw new Exception ("Type of entity " + entity.GetType() + " not supported, supply type of " + this.EntityType);
			}
			this.entityStateManager.ChangeObjectState (entity, EntityState.Deleted);
		}

		public void Attach (object entity) {
			if (this.EntityType != entity.GetType() && !entity.GetType().IsSubclassOf(this.EntityType)) {
				throw new Exception ("Type of entity " + entity.GetType() + " not supported, supply type of " + this.EntityType);
			}
			this.entityStateManager.Attach (entity);
		}

		public void Detach (object entity) {
            if (this.EntityType != entity.GetType() && !entity.GetType().IsSubclassOf(this.EntityType)) {
				throw new Exception ("Type of entity " + entity.GetType() + " not supported, supply type of " + this.EntityType);
			}
			this.entityStateManager.ChangeObjectState (entity, EntityState.Detached);
		}

		/// <summary>
		/// A database hit is marked Unchanged, so a second Find for the same key returns the same
		/// instance from the local step. Returns null when neither source has the key.
		/// </summary>
		public object Find (object key) {
			object foundEntity = this.FindByKeyLocal (key);
			if (foundEntity != null) {
				return foundEntity;
			}

			foundEntity = this.FindByKeyDatabase (key);
			if (foundEntity != null) {
				this.entityStateManager.ChangeObjectState (foundEntity, EntityState.Unchanged);
				return foundEntity;
			}

			return null;
		}

		/// <summary>
		/// An entity with no state entry is reported as Detached rather than null.
		/// </summary>
		public EntityState GetEntityState (object entity) {
			EntityStateEntry entry = this.entityStateManager.GetObjectStateEntry (entity);
			if (entry == null) {
				return EntityState.Detached;
			}
			return entry.State;
		}

		public void AddRange (IEnumerable<object> entities) {
			foreach (object entity in entities) {
				this.Add (entity);
			}
		}

		public void AddRange (IEnumerable entities) {
			foreach (object entity in entities) {
				this.Add (entity);
			}
		}

		public void RemoveRange (IEnumerable<object> entities) {
			// Copies the sequence first so enumeration is finished before any Remove changes
			// tracker state.
			List<object> listOfEntities = new List<object> (entities);
			foreach (object entity in listOfEntities) {
				this.Remove (entity);
			}
		}

		/// <summary>
		/// Queries every row with "from " plus the table name and no arguments, then registers each
		/// untracked row as Unchanged.
		/// </summary>
		public void Load () {
			IPropertyAccessor propertyAccessor = PropertyInfoHelper.GetAccessor (this.metaData.GetEntityProperty (this.metaData.PrimaryKey));
			// Wraps the accessor's result in a List of the entity type, so rows can be read by
			// index and replaced.
			IList resultSet = (IList) Activator.CreateInstance (typeof (List<>).MakeGenericType (this.EntityType), this.selectDelegate.Invoke (connection.Box, "from " + this.metaData.TableName, null));
			for (int i = 0; i < resultSet.Count; i++) {
				object entity = resultSet [i];
                // Key is table name, primary key name and this entity's primary key value, read
                // through a property accessor.
                EntityKey key = new EntityKey(this.metaData.TableName, this.metaData.PrimaryKey, propertyAccessor.GetValue(entity));
				if (this.entityStateManager.GetObjectState (key) == EntityState.Detached) {
					this.entityStateManager.ChangeObjectState (entity, EntityState.Unchanged);
				} else {
					resultSet [i] = this.entityStateManager.GetObjectStateEntry (key).Entity;
				}
			}
		}

		/// <summary>
		/// The query is appended after the table. Passing "where X" runs "from &lt;TableName&gt;
		/// where X" with the given arguments, and the list is returned with tracked instances
		/// swapped in.
		/// </summary>
		public IEnumerable SelectWhere (string query, params object[] arguments) {
			IPropertyAccessor propertyAccessor = PropertyInfoHelper.GetAccessor (this.metaData.GetEntityProperty (this.metaData.PrimaryKey));
			IList resultSet = (IList) Activator.CreateInstance (typeof (List<>).MakeGenericType (this.EntityType), this.selectDelegate.Invoke (connection.Box, "from " + this.metaData.TableName + " " + query, arguments));
			for (int i = 0; i < resultSet.Count; i++) {
				object entity = resultSet [i];
                EntityKey key = new EntityKey(this.metaData.TableName, this.metaData.PrimaryKey, propertyAccessor.GetValue(entity));
				if (this.entityStateManager.GetObjectState (key) == EntityState.Detached) {
					this.entityStateManager.ChangeObjectState (entity, EntityState.Unchanged);
				} else {
					resultSet [i] = this.entityStateManager.GetObjectStateEntry (key).Entity;
				}
			}

			return resultSet;
		}

		/// <summary>
		/// Returns the library's rows directly, leaving the tracker untouched, so changes to these
		/// objects are not recorded. The as cast yields null if the result is not enumerable.
		/// </summary>
		public IEnumerable SelectWhereNonTracked (string query, params object[] arguments) {
			return this.selectDelegate.Invoke (connection.Box, "from " + this.metaData.TableName + " " + query, arguments) as IEnumerable;
		}
        
		private object FindByKeyLocal (object key) {
			this.localKeyCache.Reset (this.MetaData.TableName, this.metaData.PrimaryKey, key);
			EntityStateEntry entry = this.entityStateManager.GetObjectStateEntry (this.localKeyCache);
			if (entry == null) {
				return null;
			}
			return entry.Entity;
		}

		/// <summary>
		/// The key is wrapped in a one-element array because SelectKey takes the key as params
		/// object[].
		/// </summary>
		private object FindByKeyDatabase (object key) {
			return this.selectKeyDelegate.Invoke (connection.Box, this.metaData.TableName, new object[] { key });
		}
	}
}
