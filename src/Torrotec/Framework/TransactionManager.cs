/*
 * Runs one database transaction at a time over the connection's box and writes the tracked entity
 * changes into it. BeginTransaction opens the transaction, and PersistContextChanges writes added,
 * then modified, then deleted entries through table binders. Commit or Rollback ends it, and
 * persisting or committing with no open transaction throws. Binder Insert and Update are generic,
 * so their closed MethodInfo is built once per entity type and cached.
 */
using Torrotec.Framework.Utilities;
using iBoxDB.LocalServer;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
    public class TransactionManager
    {
        readonly Database.IConnection connection;
        /// <summary>
        /// Non-null exactly while a transaction is open; BeginTransaction throws if it is already
        /// set.
        /// </summary>
        private Database.IBox transaction;

        private readonly DbSetManager dbSetManager;
        private readonly EntityStateManager entityStateManager;

        private readonly MethodInfo binderInsertMethodInfo;
        private readonly MethodInfo binderUpdateMethodInfo;

        private readonly Dictionary<Type, MethodInfo> insertMethodInfoForType = new Dictionary<Type, MethodInfo>();
        private readonly Dictionary<Type, MethodInfo> updateMethodInfoForType = new Dictionary<Type, MethodInfo>();

        public TransactionManager(Database.IConnection connection, DbSetManager dbSetManager, EntityStateManager entityStateManager)
        {
            this.connection = connection;

            this.dbSetManager = dbSetManager;
            this.entityStateManager = entityStateManager;

            // Looked up by name once as generic definitions, then closed per entity type when
            // first needed.
            binderInsertMethodInfo = typeof(iBoxDB.LocalServer.Binder).GetMethod("Insert");
            binderUpdateMethodInfo = typeof(iBoxDB.LocalServer.Binder).GetMethod("Update");
        }

        public void BeginTransaction()
        {
            if (transaction != null)
            {
                throw new Exception("Transaction conflict.");
            }

            transaction = connection.Box.Cube();
        }

        public void Commit()
        {
            if (transaction == null)
            {
                throw new Exception("No active transaction.");
            }

            // A failed commit throws before the transaction is disposed and cleared. The caller
            // must therefore call Rollback before BeginTransaction can succeed again.
            CommitResult result = transaction.Commit();
            if (result != CommitResult.OK)
            {
                throw new Exception(result.name);
            }

            transaction.Dispose();
            transaction = null;
        }

        /// <summary>
        /// Disposes without committing and may be called when no transaction is open.
        /// </summary>
        public void Rollback()
        {
            if (transaction != null)
            {
                transaction.Dispose();
            }
            transaction = null;
        }

        public void PersistContextChanges()
        {
            if (transaction == null)
            {
                throw new Exception("No active transaction.");
            }

            PersistNewEntities();
            PersistUpdatedEntities();
            PersistDeletedEntities();
        }

        private void PersistDeletedEntities()
        {
            foreach (var entry in entityStateManager.GetObjectStateEntries(EntityState.Deleted))
            {
                entry.RevertToCurrentValues();

                string tableName = dbSetManager.GetSet(entry.EntityKey.SetName).MetaData.TableName;

                var binder = transaction.Bind(tableName, entry.EntityKey.Key);
                binder.Delete();
            }
        }

        private void PersistUpdatedEntities()
        {
            foreach (var entry in entityStateManager.GetObjectStateEntries(EntityState.Modified))
            {
                entry.RevertToCurrentValues();

                DbSet dbSet = dbSetManager.GetSet(entry.EntityKey.SetName);
                string tableName = dbSet.MetaData.TableName;

                var binder = transaction.Bind(tableName, entry.EntityKey.Key);

                Type entityType = entry.Entity.GetType();

                MethodInfo method = null;
                // Keyed by the runtime type of the entity, which may be a subclass of the set's
                // declared type.
                if (!updateMethodInfoForType.TryGetValue(entityType, out method))
                {
                    method = binderUpdateMethodInfo.MakeGenericMethod(entityType);
                    updateMethodInfoForType.Add(entityType, method);
                }

                // Invokes Update<T> on the key-bound binder with the entity, through the helper's
                // accessor for the cached method.
                var accessor = MethodInfoHelper.GetAccessor(method);
                accessor.Invoke(binder, entry.Entity);
            }
        }

        private void PersistNewEntities()
        {
            foreach (var entry in entityStateManager.GetObjectStateEntries(EntityState.Added))
            {
                entry.RevertToCurrentValues();

                string tableName = dbSetManager.GetSet(entry.EntityKey.SetName).MetaData.TableName;

                var binder = transaction.Bind(tableName, entry.EntityKey.Key);

                Type entityType = entry.Entity.GetType();

                MethodInfo method = null;
                // Insert gets the same per-type caching as Update, in its own dictionary.
                if (!insertMethodInfoForType.TryGetValue(entityType, out method))
                {
                    method = binderInsertMethodInfo.MakeGenericMethod(entityType);
                    insertMethodInfoForType.Add(entityType, method);
                }

                var accessor = MethodInfoHelper.GetAccessor(method);
                accessor.Invoke(binder, entry.Entity);
            }
        }
    }
}
