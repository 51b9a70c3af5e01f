/*
 * Wraps an iBoxDB box and forwards each call to it unchanged: binding to a table or a keyed
 * record, selecting rows by query string, counting, generating ids and committing. Dispose
 * disposes the wrapped box, so the wrapper owns it and must not be used afterwards.
 */
using System;
using System.Linq;
using iBoxDB.LocalServer;

namespace Torrotec.Framework.Database
{
    public class IBox : IDisposable
    {
        private iBoxDB.LocalServer.IBox iBox;

        public IBox(DB database, iBoxDB.LocalServer.IBox iBox)
        {
            this.iBox = iBox;
        }

        public iBoxDB.LocalServer.Binder Bind(string tableName)
        {
            return iBox.Bind(tableName);
        }

        /// <summary>
        /// A single key argument resolves to this overload, not the params one.
        /// </summary>
        public iBoxDB.LocalServer.Binder Bind(string tableName, object key)
        {
            return iBox.Bind(tableName, key);
        }

        public iBoxDB.LocalServer.Binder Bind(string tableName, params object[] key)
        {
            return iBox.Bind(tableName, key);
        }

        /// <summary>
        /// Returns the library's CommitResult instead of throwing, so callers such as
        /// TransactionManager compare it with OK.
        /// </summary>
        public CommitResult Commit()
        {
            return iBox.Commit();
        }

        public void Dispose()
        {
            iBox.Dispose();
        }

        public long NewId(byte name, long step)
        {
            return iBox.NewId(name, step);
        }

        public IBEnumerable<Local> Select(string QL, params object[] arguments)
        {
            return iBox.Select(QL, arguments);
        }

        public IBEnumerable<V> Select<V>(string QL, params object[] arguments) where V : class, new()
        {
            return iBox.Select<V>(QL, arguments);
        }

        public long SelectCount(string QL, params object[] arguments)
        {
            return iBox.SelectCount(QL, arguments);
        }
    }
}
