/*
 * Registry of DbSets kept in two dictionaries, one by table name and one by entity type, so a set
 * can be reached either way. Type lookups also try the type's direct base class, which lets a
 * subclass resolve to its parent's set.
 */
using System;
using System.Collections.Generic;
using Torrotec.Framework.Database;

namespace Torrotec.Framework {
	public class DbSetManager {
		private Dictionary<string, DbSet> dbSetsByName = new Dictionary<string, DbSet> (100);
		private Dictionary<Type, DbSet> dbSetsByType = new Dictionary<Type, DbSet> (100);

		public DbSetManager () {
		}

		public IEnumerable<DbSet> All () {
			return this.dbSetsByType.Values;
		}

		public DbSet GetSet (string name) {
			DbSet set = null;
			this.dbSetsByName.TryGetValue (name, out set);
			return set;
		}

		/// <summary>
		/// With Sword deriving from Item, GetSet(typeof(Sword)) finds Item's set, but a class two
		/// levels below Item does not. If BaseType is null, as for object, the second lookup
		/// throws.
		/// </summary>
		public DbSet GetSet (Type setType) {
			DbSet set = null;
			this.dbSetsByType.TryGetValue (setType, out set);
			if (set == null) {
				this.dbSetsByType.TryGetValue (setType.BaseType, out set);
			}
			return set;
		}

		public bool SetExists (Type setType) {
			if (this.dbSetsByType.ContainsKey (setType)) {
				return true;
			} else if (this.dbSetsByType.ContainsKey (setType.BaseType)) {
				return true;
			}
			return false;
		}

		public bool SetExists (string setName) {
			return this.dbSetsByName.ContainsKey (setName);
		}

		/// <summary>
		/// Both maps are checked before either Add, so a duplicate leaves them unchanged and in
		/// step.
		/// </summary>
		public void AddSet (DbSet set) {
			if (this.dbSetsByName.ContainsKey (set.MetaData.TableName) || this.dbSetsByType.ContainsKey (set.EntityType)) {
				throw new Exception ("Cannot add set to the manager: duplicate.");
			}
			this.dbSetsByName.Add (set.MetaData.TableName, set);
			this.dbSetsByType.Add (set.EntityType, set);
		}
	}
}
