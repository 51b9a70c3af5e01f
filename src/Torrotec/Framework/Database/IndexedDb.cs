/*
 * Persists one byte blob and one version string in the browser's IndexedDB by handing JavaScript
 * text to Application.ExternalEval. Every method opens a database named after
 * CurrentBundleVersion.bundleIdentifier at schema version 1. On first open it creates an object
 * store 'main' keyed by each record's 'name'. The blob lives in the record 'iboxdb' as Base64 text
 * and the version in 'iboxdb_version'. Saves only log their outcome to the browser console. Loads
 * answer later by sending a Unity message to a named GameObject, never by invoking the delegates
 * they are given.
 */
using System;
using UnityEngine;

namespace Torrotec.Framework.Database
{
    /// <summary>
    /// Keeps no state on the C# side; everything a call needs is baked into the script string when
    /// the call is made.
    /// </summary>
    public static class IndexedDb
    {
        /// <summary>
        /// Only the Method.Name of a delegate of this type is used: the script passes that name to
        /// SendMessage with an empty string as the value, so it must name a method on a component
        /// of the target GameObject.
        /// </summary>
        public delegate void CallbackCreateNew();

        /// <summary>
        /// The method named by this delegate is sent the record's stored dbData string. For Load
        /// that is Base64 text the receiver has to decode itself; for LoadVersion it is the version
        /// text as saved.
        /// </summary>
        public delegate void CallbackLoad(string encodedData);

        /// <summary>
        /// Encodes data to Base64 in C# and writes it with a put, which replaces any earlier
        /// 'iboxdb' record because the store is keyed by name. The call returns before the write
        /// finishes, and failures are only logged, so the caller gets no signal of success.
        /// </summary>
        public static void Save(byte[] data)
        {
            // onupgradeneeded runs before onsuccess when the database is new, so the store exists
            // by the time the transaction opens it. Base64 uses only letters, digits, '+', '/' and
            // '=', so the spliced text cannot end the single-quoted literal early.
            Application.ExternalEval(
                @"
            
                var db;
            
                try {
                    var dbOpenRequest = window.indexedDB.open('" + CurrentBundleVersion.bundleIdentifier + @"', 1);
                } catch(err) {
                    console.log('IndexedDB not available', err);
                }
                            
                if (dbOpenRequest) {
                    dbOpenRequest.onerror = function(event) {
                        console.log('Error opening DB', event);
                    };
            
                    dbOpenRequest.onupgradeneeded = function(event) {
                        console.log('Upgrading');
                        db = event.target.result;
                        var objectStore = db.createObjectStore('main', { keyPath : 'name' });
                    };
            
                    dbOpenRequest.onsuccess = function(event) {
                        console.log('Success opening DB');
                        db = event.target.result;
            
                        var transaction = db.transaction(['main'], 'readwrite');
                        transaction.oncomplete = function(event) {
                            console.log('Write transaction completed');
                        };
            
                        transaction.onerror = function(event) {
                            console.log('Write transaction failed');
                        };
            
                        var objectStore = transaction.objectStore('main');
                        var objectStoreRequest = objectStore.put({name: 'iboxdb', dbData: '" + Convert.ToBase64String(data) +
                @"'});
            
                        objectStoreRequest.onsuccess = function(event) {
                            console.log('succes saving to object store');
                        };
                        objectStoreRequest.onerror = function(event) {
                            console.log('error saving to object store');
                        };
                    };
                }

            ");
        }

        /// <summary>
        /// Reads the 'iboxdb' record and replies through SendMessage to gameObjectName. The load
        /// method's name is sent with dbData when the record exists. The create-new method's name
        /// is sent with an empty string when open throws, the open fails, or no record exists yet.
        /// A failed get only writes to the console and sends neither message. The reply arrives
        /// after this method returns.
        /// </summary>
        public static void Load(string gameObjectName, CallbackLoad callbackLoad, CallbackCreateNew callbackCreateNew)
        {
            // gameObjectName and both method names go into single-quoted script literals, so they
            // must contain no single quote. On a brand-new database the upgrade step creates an
            // empty store, the get returns undefined, and the create-new reply follows.
            Application.ExternalEval(
                @"

                var db;
            
                try {
                    var dbOpenRequest = window.indexedDB.open('" + CurrentBundleVersion.bundleIdentifier + @"', 1);
                } catch(err) {
                    console.log('IndexedDB not available: calling unity to proceed with creating a new database.', err);
                    UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                }
            
                if (dbOpenRequest) {
                    dbOpenRequest.onerror = function (event) {
                        console.log('Error opening database.', event);
                        UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                    };
            
                    dbOpenRequest.onupgradeneeded = function (event) {
                        console.log('Upgrading database.');
                        db = event.target.result;
                        var objectStore = db.createObjectStore('main', { keyPath : 'name' });
                    };
            
                    dbOpenRequest.onsuccess = function (event) {
                        console.log('Successfully opening database.');
                        db = event.target.result;
                        var getRequest = db.transaction(['main'], 'readwrite').objectStore('main').get('iboxdb');
            
                        getRequest.onsuccess = function (event) {
                            if (getRequest.result == undefined) {
                                UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                            } else {
                                UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackLoad.Method.Name + @"', event.target.result.dbData);
                            }
                        };
            
                        getRequest.onerror = function (event) {
                            console.log('error getting db.');
                        }
                    };
                }

            ");
        }

        /// <summary>
        /// Same flow as Load, but reads the 'iboxdb_version' record written by SaveVersion, so the
        /// load reply carries the version text rather than Base64 data.
        /// </summary>
        public static void LoadVersion(string gameObjectName, CallbackLoad callbackLoad, CallbackCreateNew callbackCreateNew)
        {
            // The version shares the one database and 'main' store with the blob, so a database
            // that does not exist yet leads both LoadVersion and Load to the create-new reply.
            Application.ExternalEval(
                @"

                var db;
            
                try {
                    var dbOpenRequest = window.indexedDB.open('" + CurrentBundleVersion.bundleIdentifier + @"', 1);
                } catch(err) {
                    console.log('IndexedDB not available: calling unity to proceed with creating a new database.', err);
                    UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                }
            
                if (dbOpenRequest) {
                    dbOpenRequest.onerror = function (event) {
                        console.log('Error opening database.', event);
                        UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                    };
            
                    dbOpenRequest.onupgradeneeded = function (event) {
                        console.log('Upgrading database.');
                        db = event.target.result;
                        var objectStore = db.createObjectStore('main', { keyPath : 'name' });
                    };
            
                    dbOpenRequest.onsuccess = function (event) {
                        console.log('Successfully opening database.');
                        db = event.target.result;
                        var getRequest = db.transaction(['main'], 'readwrite').objectStore('main').get('iboxdb_version');
            
                        getRequest.onsuccess = function (event) {
                            if (getRequest.result == undefined) {
                                UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                            } else {
                                UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackLoad.Method.Name + @"', event.target.result.dbData);
                            }
                        };
            
                        getRequest.onerror = function (event) {
                            console.log('error getting db.');
                        }
                    };
                }

            ");
        }

        /// <summary>
        /// Stores version under 'iboxdb_version' with a put, replacing the previous value. Like
        /// Save, it returns at once and reports nothing back to Unity.
        /// </summary>
        public static void SaveVersion(string version)
        {
            // version is placed between single quotes without escaping, so it must contain no
            // single quote; text from SymanticVersion.ToString, made of digits and dots, fits.
            Application.ExternalEval(
                @"
            
                var db;
            
                try {
                    var dbOpenRequest = window.indexedDB.open('" + CurrentBundleVersion.bundleIdentifier + @"', 1);
                } catch(err) {
                    console.log('IndexedDB not available', err);
                }
            
                if (dbOpenRequest) {
                    dbOpenRequest.onerror = function(event) {
                        console.log('Error opening DB', event);
                    };
            
                    dbOpenRequest.onupgradeneeded = function(event) {
                        console.log('Upgrading');
                        db = event.target.result;
                        var objectStore = db.createObjectStore('main', { keyPath : 'name' });
                    };
            
                    dbOpenRequest.onsuccess = function(event) {
                        console.log('Success opening DB');
                        db = event.target.result;
            
                        var transaction = db.transaction(['main'], 'readwrite');
                        transaction.oncomplete = function(event) {
                            console.log('Write transaction completed');
                        };
            
                        transaction.onerror = function(event) {
                            console.log('Write transaction failed');
                        };
            
                        var objectStore = transaction.objectStore('main');
                        var objectStoreRequest = objectStore.put({name: 'iboxdb_version', dbData: '" + version + @"'});
            
                        objectStoreRequest.onsuccess = function(event) {
                            console.log('succes saving to object store');
                        };
                        objectStoreRequest.onerror = function(event) {
                            console.log('error saving to object store');
                        };
                    };
                }

            ");
        }
    }
}
