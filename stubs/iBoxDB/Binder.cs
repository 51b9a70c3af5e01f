// Stand-in for the iBoxDB binder (iBoxDB.LocalServer.Binder): one table (and key) of a box to write through.
namespace iBoxDB.LocalServer
{
    public class Binder
    {
        private readonly IBox box;
        private readonly string table;
        private readonly object[] key;

        internal Binder(IBox box, string table, object[] key)
        {
            this.box = box;
            this.table = table;
            this.key = key;
        }

        /// <summary>The key comes from the value's key columns.</summary>
        public bool Insert<T>(T value)
        {
            return box.Insert(table, value);
        }

        public bool Update<T>(T value)
        {
            return box.Update(table, key, value);
        }

        public bool Delete()
        {
            return box.Delete(table, key);
        }
    }
}
