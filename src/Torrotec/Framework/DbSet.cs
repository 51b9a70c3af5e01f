/*
 * Typed wrapper over a non-generic DbSet. Every operation forwards to the wrapped set, and results
 * that come back as objects are cast to TEntity. The constructors either build a fresh inner set
 * for typeof(TEntity), from a connection and state manager or from a context's connection and
 * tracker, or they reuse an existing inner set. Reusing an inner set is how
 * DocumentContext.Set<TEntity> shares one underlying set per entity type.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
	public class DbSet<TEntity> where TEntity : class, new()
	{
		private readonly DbSet dbSet;

		public DbSet(Connection connection, EntityStateManager entityStateManager)
		{
			this.dbSet = new DbSet(connection, entityStateManager, typeof(TEntity));
		}

		public DbSet(DocumentContext context)
		{
			this.dbSet = new DbSet(context.Connection, context.EntityTracker, typeof(TEntity));
		}

		public DbSet(DbSet dbSet)
		{
			this.dbSet = dbSet;
		}

		public Type EntityType
		{
			get { return dbSet.EntityType; }
		}

		public DbSetMetaData MetaData
		{
			get { return dbSet.MetaData; }
		}

		public TEntity Create()
		{
			// `as` yields null rather than throwing if the inner set returns an object of another
			// type.
			return dbSet.Create() as TEntity;
		}

		public void Add(TEntity entity)
		{
			dbSet.Add(entity);
		}

		public void Update(TEntity entity)
		{
			dbSet.Update(entity);
		}

		public void Remove(TEntity entity)
		{
			dbSet.Remove(entity);
		}

		public void Attach(TEntity entity)
		{
			dbSet.Attach(entity);
		}

		public void Detach(TEntity entity)
		{
			dbSet.Detach(entity);
		}

		public TEntity Find(object key)
		{
			return dbSet.Find(key) as TEntity;
		}

		public EntityState GetEntityState(TEntity entity)
		{
			return dbSet.GetEntityState(entity);
		}

		public void AddRange(IEnumerable<TEntity> entities)
		{
			// Cast<object> adapts the typed sequence to the inner set's object-based range API;
			// the cast is lazy, so the entities are enumerated only when the inner set consumes
			// them.
			dbSet.AddRange(entities.Cast<object>());
		}

		public void RemoveRange(IEnumerable<TEntity> entities)
        {
            dbSet.RemoveRange(entities.Cast<object>());
        }

		public void Load()
        {
            dbSet.Load();
        }

		public IEnumerable<TEntity> SelectWhere(string query, params object[] arguments)
        {
            // The inner query runs now, but the cast is deferred: elements are converted one by
            // one during enumeration, and an element not assignable to TEntity throws
            // InvalidCastException at that point.
            return dbSet.SelectWhere(query, arguments).Cast<TEntity>();
        }
		
		public IEnumerable<TEntity> SelectWhereNonTracked(string query, params object[] arguments)
        {
            return dbSet.SelectWhereNonTracked(query, arguments).Cast<TEntity>();
        }
	}

}
