/*
 * Builds one TableRelationManager for each DbSet listed by the DbSetManager, all of them in the
 * constructor, and serves them by set object or by table name. Each TableRelationManager gets this
 * instance so it can later look up the relations of other tables. Those lookups come after the
 * constructor has filled every entry.
 */
using Torrotec.Framework.Utilities;
using System.Collections.Generic;
using System.Linq;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
    public class ContextRelationManager
    {
        private DbSetManager dbSetManager;
        private Dictionary<DbSet, TableRelationManager> tableRelationManagers = new Dictionary<DbSet, TableRelationManager>();

        public ContextRelationManager(DbSetManager dbSetManager)
        {
            this.dbSetManager = dbSetManager;

            CreateRelationsForContext();
        }

        /// <summary>
        /// Returns null when the set has no entry, instead of throwing.
        /// </summary>
        public TableRelationManager GetRelationsForTable(DbSet dbSet)
        {
            TableRelationManager trManager = null;
            tableRelationManagers.TryGetValue(dbSet, out trManager);
            return trManager;
        }

        /// <summary>
        /// Resolves the name through the DbSetManager first. It returns null when GetSet yields
        /// null or when that set has no entry.
        /// </summary>
        public TableRelationManager GetRelationsForTable(string tableName)
        {
            DbSet set = dbSetManager.GetSet(tableName);
            
            if (set == null)
            {
                return null;
            }

            TableRelationManager trManager = null;
            tableRelationManagers.TryGetValue(set, out trManager);
            return trManager;
        }

        private void CreateRelationsForContext()
        {
            if (tableRelationManagers.Count > 0)
            {
                tableRelationManagers.Clear();
            }

            IEnumerable<DbSet> sets = dbSetManager.All();
            foreach (var set in sets)
            {
                TableRelationManager trManager = TableRelationManager.Create(this, dbSetManager, set);
                tableRelationManagers.Add(set, trManager);
            }
        }
    }
}
