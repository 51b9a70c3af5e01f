// Stand-in for the iBoxDB box (iBoxDB.LocalServer.IBox): a transaction that reads a snapshot and commits all its writes at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace iBoxDB.LocalServer
{
    public class IBox : IDisposable
    {
        private readonly DB database;
        private readonly long version;
        private Dictionary<string, Table> tables;
        private string failure;

        internal IBox(DB database)
        {
            this.database = database;
            version = database.Version;
            tables = database.Tables;
        }

        public Binder Bind(string table, params object[] key)
        {
            return new Binder(this, table, key.Length == 0 ? null : key);
        }

        /// <summary>Not OK when a write of this box failed or another box committed first; nothing is stored then.</summary>
        public CommitResult Commit()
        {
            return failure != null ? new CommitResult(failure) : database.Commit(tables, version);
        }

        /// <summary>Uncommitted writes are dropped.</summary>
        public void Dispose()
        {
        }

        public long NewId(byte name, long step)
        {
            return database.NextId(name, step);
        }

        public IBEnumerable<Local> Select(string QL, params object[] arguments)
        {
            return Run(QL, arguments, ToLocal, (row, column) => { object value; row.TryGetValue(column, out value); return value; });
        }

        public IBEnumerable<V> Select<V>(string QL, params object[] arguments)
        {
            return Run(QL, arguments, row => row.Deserialize<V>(DB.Options), (item, column) => Column(typeof(V), column).GetValue(item));
        }

        public long SelectCount(string QL, params object[] arguments)
        {
            return Select(QL, arguments).Count;
        }

        internal V SelectKey<V>(string table, object[] key)
        {
            JsonObject row = Find(table, key);
            return row == null ? default(V) : row.Deserialize<V>(DB.Options);
        }

        internal Local SelectKey(string table, object[] key)
        {
            JsonObject row = Find(table, key);
            return row == null ? null : ToLocal(row);
        }

        internal bool Insert(string name, object value)
        {
            Table table = Edit(name);
            object[] key = table.KeyOf(value);
            return table.Find(key) < 0 ? Put(table, -1, value) : Fail("DB: insert into " + name + " of a key it holds");
        }

        internal bool Update(string name, object[] key, object value)
        {
            Table table = Edit(name);
            int index = table.Find(key ?? table.KeyOf(value));
            return index >= 0 ? Put(table, index, value) : Fail("DB: update in " + name + " of a key it lacks");
        }

        internal bool Replace(string name, object value)
        {
            return Edit(name).Find(Edit(name).KeyOf(value)) >= 0 ? Update(name, null, value) : Insert(name, value);
        }

        internal bool Delete(string name, object[] key)
        {
            Table table = Edit(name);
            int index = table.Find(key);
            if (index >= 0)
            {
                table.Rows.RemoveAt(index);
            }
            return index >= 0;
        }

        private bool Put(Table table, int index, object value)
        {
            string clash = table.UniqueClash(value, index);
            if (clash != null)
            {
                return Fail("DB: unique index " + clash + " already holds this value");
            }
            JsonObject row = JsonSerializer.SerializeToNode(value, value.GetType(), DB.Options).AsObject();
            if (index < 0)
            {
                table.Rows.Add(row);
            }
            else
            {
                table.Rows[index] = row;
            }
            return true;
        }

        private bool Fail(string message)
        {
            failure = failure ?? message;
            return false;
        }

        // The first write copies the tables, so the database keeps its own until Commit.
        private Table Edit(string name)
        {
            if (tables == database.Tables)
            {
                tables = tables.ToDictionary(t => t.Key, t => t.Value.Copy());
            }
            Table table;
            if (!tables.TryGetValue(name, out table))
            {
                throw new Exception("DB: no table " + name);
            }
            return table;
        }

        private JsonObject Find(string name, object[] key)
        {
            Table table;
            if (!tables.TryGetValue(name, out table))
            {
                return null;
            }
            int index = table.Find(key);
            return index < 0 ? null : table.Rows[index];
        }

        private IBEnumerable<R> Run<R>(string ql, object[] arguments, Func<JsonObject, R> make, Func<R, string, object> get)
        {
            Query query = new Query(ql, arguments ?? new object[0]);
            Table table;
            IEnumerable<R> rows = tables.TryGetValue(query.Table, out table) ? table.Rows.Select(make).ToList() : new List<R>();
            rows = rows.Where(row => query.Where(column => get(row, column)));
            if (query.OrderBy != null)
            {
                rows = query.Descending ? rows.OrderByDescending(row => get(row, query.OrderBy), Query.Order) : rows.OrderBy(row => get(row, query.OrderBy), Query.Order);
            }
            return new IBEnumerable<R>(rows.Skip(query.Skip).Take(query.Take));
        }

        private static Local ToLocal(JsonObject row)
        {
            Local local = new Local();
            foreach (var column in row)
            {
                local[column.Key] = Table.Plain(column.Value);
            }
            return local;
        }

        private static System.Reflection.PropertyInfo Column(Type type, string name)
        {
            var property = type.GetProperty(name);
            if (property == null)
            {
                throw new Exception("DB: " + type.Name + " has no column " + name);
            }
            return property;
        }
    }
}
