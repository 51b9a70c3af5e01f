/*
 * Creates database tables and indexes for entity types through reflection, calling the generic
 * EnsureTable and EnsureIndex methods on the connection's Config object and closing them over the
 * entity type at call time. The constructor looks these methods up once and uses the first generic
 * method found under each name. Errors whose message contains the table-or-index-exists marker are
 * swallowed, so ensuring an existing table or index returns quietly. Any other failure is rethrown
 * as its inner exception.
 */
using System;
using System.Reflection;
using System.Linq;

using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
	public class ModelFactory
    {
        private IConnection connection;
        private MethodInfo ensureTableNonGeneric;
        private MethodInfo ensureIndexNonGeneric;

        public ModelFactory(IConnection connection)
        {
            this.connection = connection;

            Type type = connection.Config.GetType();
            MethodInfo[] methodInfos = type.GetMethods();

            // First throws InvalidOperationException if the Config type has no generic method with
            // that name, so construction fails right away.
            ensureTableNonGeneric = methodInfos.First(m => m.Name == "EnsureTable" && m.IsGenericMethod == true);
            ensureIndexNonGeneric = methodInfos.First(m => m.Name == "EnsureIndex" && m.IsGenericMethod == true);
        }

        public void CreateTable(Type entityType, string tableName, string primaryKey)
        {
            MethodInfo info = ensureTableNonGeneric.MakeGenericMethod(entityType);

            try
            {
                // Arguments are the table name and a one-element array holding the key column.
                info.Invoke(connection.Config, new object[] { tableName, new string[] { primaryKey } });
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps exceptions thrown by the target method in
                // TargetInvocationException; the inner exception carries the database error.
                if (e.InnerException.Message.Contains("DB:TableIndexExisted"))
                    return;

                throw e.InnerException;
            }
        }

        public void CreateIndex(Type entityType, string tableName, bool isUnique, string indexColumn)
        {
            MethodInfo info = ensureIndexNonGeneric.MakeGenericMethod(entityType);

            try
            {
                info.Invoke(connection.Config, new object[] { tableName, isUnique, new string[] { indexColumn } });
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException.Message.Contains("DB:TableIndexExisted"))
                    return;

                throw e.InnerException;
            }
        }

        public void CreateStringIndex(Type entityType, string tableName, bool isUnique, string indexColumn, int indexLength)
        {
            MethodInfo info = ensureIndexNonGeneric.MakeGenericMethod(entityType);

            try
            {
                // The column is passed with a prefix length: column "Name" with length 32 becomes
                // "Name(32)".
                info.Invoke(connection.Config, new object[] { tableName, isUnique, new string[] { indexColumn + "(" + indexLength + ")" } });
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException.Message.Contains("DB:TableIndexExisted"))
                    return;

                throw e.InnerException;
            }
        }
    }
}
