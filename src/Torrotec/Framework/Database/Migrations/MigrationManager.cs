/*
 * Builds a fresh in-memory database from two existing ones when the application is upgraded.
 * MigrateUp first scans the loaded assemblies for classes marked with TableAttribute and declares
 * their tables and indexes on the memory database. It then opens all three databases and, for each
 * entity type that also carries MigrateAttribute, calls MigrateTable through reflection so the
 * generic row type matches the entity. The MigrationType picks the row source: the persistent
 * database, the streaming one, a primary-key merge of both, or per-record IManualMigratable logic.
 * The two sources are then disposed and the memory database is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using iBoxDB.LocalServer;
using UnityEngine;

namespace Torrotec.Framework.Database.Migrations
{
    public class MigrationManager
    {
        /// <summary>
        /// May be null. In that case every migrated table is copied from the persistent database
        /// and no version is recorded.
        /// </summary>
        private VersionService versionService;

        public MigrationManager(VersionService versionService)
        {
            this.versionService = versionService;
        }

        public DB MigrateUp(DB persistentDatabase, DB streamingDatabase)
        {
            // GetMethods without binding flags sees only public methods, so MigrateTable must stay
            // public and keep this name. First throws if it is missing.
            MethodInfo generalMigrateTableMethod = GetType().GetMethods().First(m => m.Name == "MigrateTable" && m.IsGenericMethod == true);

            DB memoryDatabase = new DB(new byte[0]);

            ModelFactory dbFactory = new ModelFactory(new Connection(memoryDatabase));
            memoryDatabase.MinConfig();
            memoryDatabase.GetConfig().DBConfig.FileIncSize = 1;

            List<DbSetMetaData> dbSetMetaDatas = MigrateModel(dbFactory);

            DB.AutoBox memoryDb = memoryDatabase.Open();
            DB.AutoBox persistentDb = persistentDatabase.Open();
            DB.AutoBox streamingDb = streamingDatabase.Open();

            MigrateTables(generalMigrateTableMethod, persistentDb, streamingDb, memoryDb, dbSetMetaDatas);

            persistentDatabase.Dispose();
            streamingDatabase.Dispose();

            if (versionService != null)
            {
                versionService.MigrationDone();
            }
            else
            {
                Debug.Log("Warning: Version service null.");
            }

            return memoryDatabase;
        }

        /// <summary>
        /// Passes the same database as both sources, so every migration type reads the same rows. A
        /// merge then keeps one copy per key, because the second pass finds every key already
        /// present.
        /// </summary>
        public DB Cleanup(DB streamingDatabase)
        {
            return MigrateUp(streamingDatabase, streamingDatabase);
        }

        /// <summary>
        /// Only classes whose own declaration carries TableAttribute become tables, since inherited
        /// attributes are ignored. For each property a StringIndexAttribute wins over an
        /// IndexAttribute, so a property with both gets only the string index of the given length.
        /// </summary>
        private List<DbSetMetaData> MigrateModel(ModelFactory modelManager)
        {
            List<DbSetMetaData> dbSetMetaDatas = new List<DbSetMetaData>();

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                // Any exception here is logged and skips the rest of that assembly only, including
                // one from GetTypes on an assembly that cannot load all its types. Types already
                // added stay in the list.
                try
                {
                    Type[] types = assembly.GetTypes();
                    foreach (var type in types)
                    {
                        object[] attributes = type.GetCustomAttributes(typeof(TableAttribute), false);
                        if (attributes != null && attributes.Length > 0)
                        {
                            DbSetMetaData metaData = new DbSetMetaData(type);
                            dbSetMetaDatas.Add(metaData);

                            modelManager.CreateTable(metaData.EntityType, metaData.TableName, metaData.PrimaryKey);
                            foreach (var p in metaData.PropertyNames)
                            {
                                StringIndexAttribute stringIndexAttribute = metaData.GetEntityAttribute<StringIndexAttribute>(p);
                                IndexAttribute indexAttribute = metaData.GetEntityAttribute<IndexAttribute>(p);

                                if (stringIndexAttribute != null)
                                {
                                    modelManager.CreateStringIndex(metaData.EntityType, metaData.TableName, stringIndexAttribute.IsUnique, p, stringIndexAttribute.Length);
                                }
                                else if (indexAttribute != null)
                                {
                                    modelManager.CreateIndex(metaData.EntityType, metaData.TableName, indexAttribute.IsUnique, p);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return dbSetMetaDatas;
        }

        /// <summary>
        /// Tables without MigrateAttribute are declared but receive no rows, so they start empty.
        /// </summary>
        private void MigrateTables(MethodInfo generalMigrateTableMethod, DB.AutoBox persistentDatabase, DB.AutoBox streamingDatabase, DB.AutoBox memoryDatabase, List<DbSetMetaData> dbSetMetaDatas)
        {
            foreach (var metaData in dbSetMetaDatas)
            {
                object[] attributes = metaData.EntityType.GetCustomAttributes(typeof(MigrateAttribute), false);

                if (attributes != null && attributes.Length > 0)
                {
                    MethodInfo generalMethod = generalMigrateTableMethod.MakeGenericMethod(metaData.EntityType);

                    // AllowMultiple is false, so the first attribute is the only one.
                    generalMethod.Invoke(this, new object[] { metaData, persistentDatabase, streamingDatabase, memoryDatabase, (attributes[0] as MigrateAttribute).MigrationType });
                }
            }
        }

        /// <summary>
        /// In the calls from MigrateTables, currentDb is the persistent database and newDb the
        /// streaming one. When there is no version service, every table is copied from currentDb
        /// whatever its type.
        /// </summary>
        public void MigrateTable<T>(DbSetMetaData metaData, DB.AutoBox currentDb, DB.AutoBox newDb, DB.AutoBox memoryDb, MigrationType migrationType) where T : class, new()
        {
            if (versionService == null)
            {
                CopyToMemoryDb<T>(metaData, currentDb, memoryDb);
                return;
            }

            switch (migrationType)
            {
                case MigrationType.NoMigrate:
                    {
                        Truncate(metaData);
                    }
                    break;
                case MigrationType.MigrateOld:
                    {
                        CopyToMemoryDb<T>(metaData, currentDb, memoryDb);
                    }
                    break;
                case MigrationType.MigrateNew:
                    {
                        CopyToMemoryDb<T>(metaData, newDb, memoryDb);
                    }
                    break;
                case MigrationType.MergePreferOld:
                    {
                        MergeWithPreference<T>(metaData, currentDb, newDb, memoryDb);
                    }
                    break;
                case MigrationType.MergePreferNew:
                    {
                        MergeWithPreference<T>(metaData, newDb, currentDb, memoryDb);
                    }
                    break;
                case MigrationType.Manual:
                    {
                        MigrateManual<T>(metaData, currentDb, newDb, memoryDb);
                    }
                    break;
            }
        }

        private void Truncate(DbSetMetaData metaData)
        {
        }

        /// <summary>
        /// Reads the whole table into an array and inserts it in one call. Any failure is logged
        /// and the migration goes on with the next table.
        /// </summary>
        private void CopyToMemoryDb<T>(DbSetMetaData metaData, DB.AutoBox dbToCopyFrom, DB.AutoBox memoryDb) where T : class, new()
        {
            try
            {
                IBEnumerable<T> oldSet = dbToCopyFrom.Select<T>("from " + metaData.TableName);
                memoryDb.Insert(metaData.TableName, oldSet.ToArray());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Example: preferred keys 1 and 2 with other keys 2 and 3 give rows 1 and 2 from the
        /// preferred database plus row 3 from the other. Keys are read by reflection from the
        /// primary-key property, so duplicate keys make ToDictionary throw.
        /// </summary>
        private void MergeWithPreference<T>(DbSetMetaData metaData, DB.AutoBox preferredDb, DB.AutoBox otherDb, DB.AutoBox memoryDb) where T : class, new()
        {
            // Starts empty so that, if reading the preferred table throws in ToDictionary, the
            // second pass inserts every record of the other database.
            Dictionary<object, T> preferredDictionary = new Dictionary<object, T>();

            try
            {
                preferredDictionary = preferredDb.Select<T>("from " + metaData.TableName).ToDictionary(
                           record => typeof(T).GetProperty(metaData.PrimaryKey).GetValue(record, null),
                           record => record);
                memoryDb.Insert(metaData.TableName, preferredDictionary.Values.ToArray());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            try
            {
                Dictionary<object, T> otherDictionaty = otherDb.Select<T>("from " + metaData.TableName).ToDictionary(
                   record => typeof(T).GetProperty(metaData.PrimaryKey).GetValue(record, null),
                   record => record);

                // Only keys absent from the preferred table are inserted, which keeps one row per
                // primary key.
                T[] records = otherDictionaty.Where(i => !preferredDictionary.ContainsKey(i.Key)).Select(i => i.Value).ToArray();
                memoryDb.Insert(metaData.TableName, records);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Runs only when versionService is set, because MigrateTable returns earlier otherwise.
        /// Exceptions thrown here are not caught, so they reach the caller of MigrateUp wrapped by
        /// the reflection Invoke.
        /// </summary>
        private void MigrateManual<T>(DbSetMetaData metaData, DB.AutoBox oldDb, DB.AutoBox newDb, DB.AutoBox memoryDb) where T : class, new()
        {
            if (!typeof(IManualMigratable<T>).IsAssignableFrom(metaData.EntityType))
            {
                throw new NotSupportedException("Implement IManualMigratable on the set: " + metaData.TableName);
            }

            Dictionary<object, T> oldDictionary = oldDb.Select<T>("from " + metaData.TableName).ToDictionary(
                record => typeof(T).GetProperty(metaData.PrimaryKey).GetValue(record, null),
                record => record);

            Dictionary<object, T> newDictionary = newDb.Select<T>("from " + metaData.TableName).ToDictionary(
                record => typeof(T).GetProperty(metaData.PrimaryKey).GetValue(record, null),
                record => record);

            // Migrate is called on the old instance with its matching new record, or null.
            // Example: old keys 1 and 2 with new keys 2 and 3 give Migrate(old1, null) and
            // Migrate(old2, new2), then Migrate(null, new3) in the second loop.
            foreach (var pair in oldDictionary)
            {
                T newRecord;

                newDictionary.TryGetValue(pair.Key, out newRecord);

                T result = (pair.Value as IManualMigratable<T>).Migrate(pair.Value, newRecord, versionService.SavedVersion, versionService.ApplicationVersion);

                // A null result drops the record. Its matching new record is then not removed, so
                // the second loop offers it again with a null old value.
                if (result == null)
                {
                    continue;
                }

                memoryDb.Insert<T>(metaData.TableName, result);

                newDictionary.Remove(pair.Key);
            }

            foreach (var pair in newDictionary)
            {
                T result = (pair.Value as IManualMigratable<T>).Migrate(null, pair.Value, versionService.SavedVersion, versionService.ApplicationVersion);

                if (result == null)
                {
                    continue;
                }

                memoryDb.Insert<T>(metaData.TableName, result);
            }
        }

        /// <summary>
        /// True when either the application version or the build number is greater than the saved
        /// one; equal or lower values need no migration.
        /// </summary>
        public static bool NeedMigrate(VersionService service)
        {
            return service.ApplicationVersion > service.SavedVersion || service.BuildNumber > service.SavedBuildNumber;
        }
    }
}
