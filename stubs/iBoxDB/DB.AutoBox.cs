// Stand-in for the iBoxDB auto box (iBoxDB.LocalServer.DB.AutoBox): each write runs in its own box and commits at once.
using System;
using System.Linq;

namespace iBoxDB.LocalServer
{
    public partial class DB
    {
        public class AutoBox
        {
            private readonly DB database;

            internal AutoBox(DB database)
            {
                this.database = database;
            }

            public DB GetDatabase()
            {
                return database;
            }

            public IBox Cube()
            {
                return new IBox(database);
            }

            public IBEnumerable<Local> Select(string QL, params object[] arguments)
            {
                return Cube().Select(QL, arguments);
            }

            public IBEnumerable<V> Select<V>(string QL, params object[] arguments)
            {
                return Cube().Select<V>(QL, arguments);
            }

            public long SelectCount(string QL, params object[] arguments)
            {
                return Cube().SelectCount(QL, arguments);
            }

            public V SelectKey<V>(string table, params object[] key)
            {
                return Cube().SelectKey<V>(table, key);
            }

            public Local SelectKey(string table, params object[] key)
            {
                return Cube().SelectKey(table, key);
            }

            public bool Insert<V>(string table, params V[] values)
            {
                return Write(box => values.All(value => box.Insert(table, value)));
            }

            public bool Update<V>(string table, params V[] values)
            {
                return Write(box => values.All(value => box.Update(table, null, value)));
            }

            public bool Update<V>(string table, object key, V value)
            {
                return Write(box => box.Update(table, new[] { key }, value));
            }

            public bool Update<V>(string table, object[] key, V value)
            {
                return Write(box => box.Update(table, key, value));
            }

            public bool Replace<V>(string table, params V[] values)
            {
                return Write(box => values.All(value => box.Replace(table, value)));
            }

            public bool Delete(string table, params object[] key)
            {
                return Write(box => box.Delete(table, key));
            }

            public long NewId(byte name, long step)
            {
                long id = database.NextId(name, step);
                database.Save();
                return id;
            }

            private bool Write(Func<IBox, bool> change)
            {
                IBox box = Cube();
                return change(box) && box.Commit() == CommitResult.OK;
            }
        }
    }
}
