/*
 * Unit-of-work context over a database connection, and the order of construction matters. First
 * the state manager, set registry and transaction manager are created. Next every public DbSet<T>
 * property on the context (including a derived one) is filled with a set registered in the
 * registry, and tables and indexes are ensured for every registered set. Only then is the relation
 * manager built from the populated registry, followed by the ContextConstructed hook. SaveChanges
 * persists tracked changes in one transaction and afterwards either accepts or reverts the tracked
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Torrotec.Framework.Database;
using Torrotec.Framework.Utilities;

namespace Torrotec.Framework
{
	public class DocumentContext
	{
		private readonly IConnection connection;
		private readonly EntityStateManager entityStateManager;
		private readonly ContextRelationManager relationManager;
		private readonly DbSetManager dbSetManager;
		private readonly TransactionManager transactionManager;
		private readonly ModelFactory modelManager;

		public DocumentContext(IConnection connection)
		{
			this.connection = connection;

			// Passing `this` lets the state manager call back into Set and RelationManager;
			// RelationManager is still null at this point, so entity tracking must not start
			// before the constructor finishes.
			this.entityStateManager = new EntityStateManager(this);
			this.dbSetManager = new DbSetManager();
			this.transactionManager = new TransactionManager(connection, dbSetManager, entityStateManager);
			this.modelManager = new ModelFactory(connection);

			// Must run before InstantiateModel, which only sees sets already registered in
			// dbSetManager.
			InstantiateDbSetPropertiesOnContext();

			InstantiateModel();

			// Created after the sets are registered, since it is given the populated set registry.
			this.relationManager = new ContextRelationManager(dbSetManager);

			// Virtual hook called from the constructor: an override runs before the derived
			// class's own constructor body.
			ContextConstructed();
		}

		public event EventHandler SavingChanges;

		public IConnection Connection
		{
			get { return connection; }
		}

		public EntityStateManager EntityTracker
		{
			get { return entityStateManager; }
		}

		public ContextRelationManager RelationManager
		{
			get { return relationManager; }
		}

		public void SaveChanges()
		{
			// Handlers run before the transaction begins, so they can still change tracked
			// entities before anything is persisted.
			if (SavingChanges != null)
				SavingChanges(this, new EventArgs());

			transactionManager.BeginTransaction();

			try
			{
				transactionManager.PersistContextChanges();

				transactionManager.Commit();

				// Tracked state is updated only after Commit returns.
				UpdateTrackedEntities();
			}
			catch (Exception ex)
			{
				// Roll back first, then restore in-memory entities from their original values,
				// then rethrow so the caller sees the failure.
				transactionManager.Rollback();
				RevertTrackedEntities();
				throw ex;
			}
		}

		private void UpdateTrackedEntities()
		{
			IEnumerable<EntityStateEntry> addedEntries = entityStateManager.GetObjectStateEntries(EntityState.Added);
			foreach (EntityStateEntry entry in addedEntries)
				entry.AcceptChanges();

			IEnumerable<EntityStateEntry> modifiedEntries = entityStateManager.GetObjectStateEntries(EntityState.Modified);
			foreach (EntityStateEntry entry in modifiedEntries)
				entry.AcceptChanges();

			// ToList snapshots the deleted entries, because detaching removes them from the
			// dictionary this query reads; the added and modified loops only change entry state,
			// not the dictionaries.
			IEnumerable<EntityStateEntry> removedEntries = entityStateManager.GetObjectStateEntries(EntityState.Deleted).ToList();
			foreach (EntityStateEntry entry in removedEntries)
				entityStateManager.ChangeObjectState(entry.Entity, EntityState.Detached);

		}

		private void RevertTrackedEntities()
		{
			// RejectChanges leaves entries without original values (such as newly added ones) in
			// their current state; entries with original values become Unchanged and stay tracked,
			// including those that were Deleted.
			IEnumerable<EntityStateEntry> addedEntries = entityStateManager.GetObjectStateEntries(EntityState.Added);
			foreach (EntityStateEntry entry in addedEntries)
				entry.RejectChanges();

			IEnumerable<EntityStateEntry> modifiedEntries = entityStateManager.GetObjectStateEntries(EntityState.Modified);
			foreach (EntityStateEntry entry in modifiedEntries)
				entry.RejectChanges();

			IEnumerable<EntityStateEntry> removedEntries = entityStateManager.GetObjectStateEntries(EntityState.Deleted);
			foreach (EntityStateEntry entry in removedEntries)
				entry.RejectChanges();
		}

		/// <summary>
		/// Returns the registered set for the type, creating and registering one on first request,
		/// so every caller shares one DbSet per entity type.
		/// </summary>
		public DbSet Set(Type type)
		{
			DbSet requestedSet = dbSetManager.GetSet(type);

			if (requestedSet != null)
				return requestedSet;

			DbSet newSet = new DbSet(connection, entityStateManager, type);
			dbSetManager.AddSet(newSet);

			return newSet;
		}

		/// <summary>
		/// Preserve keeps Unity's managed code stripping from removing this method.
		/// </summary>
		[UnityEngine.Scripting.Preserve]
		public DbSet<TEntity> Set<TEntity>() where TEntity : class, new()
		{
			// Same lookup as Set(Type), but each call wraps the shared non-generic set in a new
			// DbSet<TEntity>; the wrappers differ, but the state behind them is shared.
			Type type = typeof(TEntity);
			DbSet requestedSet = dbSetManager.GetSet(type);

			if (requestedSet != null)
				return new DbSet<TEntity>(requestedSet);

			DbSet newSet = new DbSet(connection, entityStateManager, typeof(TEntity));
			dbSetManager.AddSet(newSet);

			return new DbSet<TEntity>(newSet);
		}

		public virtual void ContextConstructed()
		{

		}

		/// <summary>
		/// For each registered set this ensures the table, keyed on the set's primary key, then one
		/// index per property carrying StringIndexAttribute or IndexAttribute; when a property
		/// carries both, only the string index is created.
		/// </summary>
		public virtual void InstantiateModel()
		{
			foreach (DbSet set in dbSetManager.All())
			{
				DbSetMetaData meta = set.MetaData;
				modelManager.CreateTable(set.EntityType, meta.TableName, meta.PrimaryKey);

				foreach (string propertyName in meta.PropertyNames)
				{
					StringIndexAttribute stringIndex = meta.GetEntityAttribute<StringIndexAttribute>(propertyName);
					IndexAttribute index = meta.GetEntityAttribute<IndexAttribute>(propertyName);

					if (stringIndex != null)
						modelManager.CreateStringIndex(set.EntityType, meta.TableName, stringIndex.IsUnique, propertyName, stringIndex.Length);
					else if (index != null)
						modelManager.CreateIndex(set.EntityType, meta.TableName, index.IsUnique, propertyName);
				}
			}
		}

		private void InstantiateDbSetPropertiesOnContext()
		{
			foreach (var propertyInfo in this.GetType().GetProperties())
			{
				Type setType = propertyInfo.PropertyType;

				// Skips every property whose type is not a closed DbSet<T>; for example, a
				// DbSet<Item> property passes with Item as the set type.
				if (!setType.IsGenericType || (setType.IsGenericType && setType.GetGenericTypeDefinition() != typeof(DbSet<>)))
					continue;

				DbSet publicSet = Set(setType.GetGenericArguments()[0]);

				// Uses the DbSet<TEntity>(DbSet) constructor, so the property wraps the registered
				// set instead of creating a second one.
				object publicSetInstance = Activator.CreateInstance(setType, publicSet);

				propertyInfo.SetValue(this, publicSetInstance, null);
			}
		}
	}
}
