/*
 * Wraps iBoxDB's DB.AutoBox together with its DB, forwarding each data call unchanged so the rest
 * of the framework talks to this type rather than to the library. The static helpers use
 * reflection to find this class's generic SelectKey or Select, close it over an entity type known
 * only at runtime, and return an accessor that DbSet invokes with an AutoBox instance as its
 * target.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Torrotec.Framework.Utilities;
using iBoxDB.LocalServer;

namespace Torrotec.Framework.Database {
    public class AutoBox {
        private DB.AutoBox autoBox;
        private DB database;

        /// <summary>
        /// Both arguments are stored as given. GetDatabase returns the DB passed here, not the one
        /// the box reports.
        /// </summary>
        public AutoBox (DB database, DB.AutoBox autoBox) {
            this.database = database;
            this.autoBox = autoBox;
        }

        public Dictionary<string, object> Schema {
            get {
                return this.autoBox.GetDatabase ().GetSchemata ();
            }
        }

        public IBox Cube () {
            return new IBox (this.database, this.autoBox.Cube ());
        }

        public bool Delete (string table, params object[] key) {
            return this.autoBox.Delete (table, key);
        }

        public DB GetDatabase () {
            return this.database;
        }

        public bool Insert<V> (string table, params V[] values) where V : class {
            return this.autoBox.Insert<V> (table, values);
        }

        /// <summary>
        /// Forwards to the library's id generator for the given name byte; step defaults to 1.
        /// </summary>
        public long NewId (byte name, long step = 1) {
            return this.autoBox.NewId (name, step);
        }

        public bool Replace<V> (string table, params V[] values) where V : class {
            return this.autoBox.Replace<V> (table, values);
        }

        public IBEnumerable<Local> Select (string QL, params object[] arguments) {
            return this.autoBox.Select (QL, arguments);
        }

        /// <summary>
        /// The class and new() constraints match the library's typed Select, which builds V
        /// instances from rows.
        /// </summary>
        public IBEnumerable<V> Select<V> (string QL, params object[] arguments) where V : class, new () {
            return this.autoBox.Select<V> (QL, arguments);
        }

        public long SelectCount (string QL, params object[] arguments) {
            return this.autoBox.SelectCount (QL, arguments);
        }

        public V SelectKey<V> (string table, params object[] key) where V : class, new () {
            return this.autoBox.SelectKey<V> (table, key);
        }

        public Local SelectKey (string table, params object[] key) {
            return this.autoBox.SelectKey (table, key);
        }

        public bool Update<V> (string table, params V[] values) where V : class {
            return this.autoBox.Update<V> (table, values);
        }

        public bool Update<V> (string table, object key, V value) where V : class {
            return this.autoBox.Update<V> (table, key, value);
        }

        public bool Update<V> (string table, object[] key, V value) where V : class {
            return this.autoBox.Update<V> (table, key, value);
        }

        /// <summary>
        /// Lets DbSet call SelectKey&lt;V&gt; when it holds only a Type. For typeof(Item), the
        /// accessor runs SelectKey&lt;Item&gt;(table, key) on whatever AutoBox it is invoked with.
        /// </summary>
        public static IMethodAccessor CreateSelectKeyDelegate (Type selectType) {
            var genericMethod = GetGenericMethod ("SelectKey");
            var specializedMethod = genericMethod.MakeGenericMethod (selectType);
            return MethodInfoHelper.GetAccessor (specializedMethod);
        }

        /// <summary>
        /// Same as CreateSelectKeyDelegate, but for Select&lt;V&gt;(QL, arguments).
        /// </summary>
        public static IMethodAccessor CreateSelectDelegate (Type selectType) {
            var genericMethod = GetGenericMethod ("Select");
            var specializedMethod = genericMethod.MakeGenericMethod (selectType);
            return MethodInfoHelper.GetAccessor (specializedMethod);
        }

        /// <summary>
        /// Returns the first public method with this name that is generic. For "SelectKey" this
        /// skips the overload returning Local, and for "Select" the one yielding Local, since each
        /// name has one generic overload here. With no match it returns null, and MakeGenericMethod
        /// in the callers then throws.
        /// </summary>
        private static MethodInfo GetGenericMethod (string name) {
            MethodInfo[] methods = typeof (AutoBox).GetMethods ();
            foreach (MethodInfo method in methods) {
                if (method.Name == name) {
                    if (method.IsGenericMethod) {
                        return method;
                    }
                }
            }
            return null;
        }
    }
}
