// Stand-in for the iBoxDB database config (iBoxDB.LocalServer.DatabaseConfig.Config): declares tables and indexes.
using System;
using iBoxDB.LocalServer;

namespace iBoxDB.LocalServer.DatabaseConfig
{
    public class Config
    {
        public readonly Settings DBConfig = new Settings();
        private readonly DB database;

        internal Config(DB database)
        {
            this.database = database;
        }

        public void EnsureTable<T>(string tableName, params string[] keys)
        {
            if (database.Tables.ContainsKey(tableName))
            {
                throw new Exception("DB:TableIndexExisted " + tableName);
            }
            foreach (string key in keys)
            {
                Column<T>(key);
            }
            database.Tables[tableName] = new Table(keys);
        }

        /// <summary>A column given as "Name(64)" is the column Name; a unique index refuses a second row with its value.</summary>
        public void EnsureIndex<T>(string tableName, bool isUnique, params string[] columns)
        {
            Table table = database.Tables[tableName];
            foreach (string column in columns)
            {
                // The length in a column such as "Name(64)" is cut off and ignored here, whereas
                // iBoxDB uses it as the maximum length of the indexed value.
                string name = column.Split('(')[0];
                Column<T>(name);
                if (table.Indexes.ContainsKey(name))
                {
                    throw new Exception("DB:TableIndexExisted " + tableName + "." + name);
                }
                table.Indexes[name] = isUnique;
            }
        }

        private static void Column<T>(string name)
        {
            if (typeof(T).GetProperty(name) == null)
            {
                throw new Exception("DB: " + typeof(T).Name + " has no column " + name);
            }
        }

        public class Settings
        {
            /// <summary>
            /// FileIncSize is stored but never read in this stub, whereas iBoxDB grows its file by
            /// this many bytes at a time.
            /// </summary>
            public long FileIncSize;
        }
    }
}
