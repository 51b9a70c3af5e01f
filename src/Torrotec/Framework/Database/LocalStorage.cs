/*
 * Gives the same contract as IndexedDb but is backed by the browser's localStorage. The blob is
 * stored as Base64 under the key bundleIdentifier + '_db' and the version under bundleIdentifier +
 * '_version'. Loads reply by SendMessage to a named GameObject, using the callback method names.
 */
using UnityEngine;

namespace Torrotec.Framework.Database
{
    public static class LocalStorage
    {
        /// <summary>
        /// Only Method.Name is used; the receiving method gets an empty string.
        /// </summary>
        public delegate void CallbackCreateNew();

        public delegate void CallbackLoad(string encodedData);

        /// <summary>
        /// setItem overwrites the previous value. When localStorage is undefined nothing is written
        /// and only a console line results.
        /// </summary>
        public static void Save(byte[] data)
        {
            Application.ExternalEval(
                @"

                if (localStorage === undefined) {
                    console.log('IndexedDB not available');
                } else {
                    localStorage.setItem('" + CurrentBundleVersion.bundleIdentifier + @"_db', '" +
                System.Convert.ToBase64String(data) + @"');
                }
            ");
        }

        /// <summary>
        /// The read is synchronous in the browser, yet the result still reaches Unity through
        /// SendMessage rather than a return value. A null from getItem, meaning the key was never
        /// set, leads to the create-new reply.
        /// </summary>
        public static void Load(string gameObjectName, CallbackLoad callbackLoad, CallbackCreateNew callbackCreateNew)
        {
            Application.ExternalEval(
                @"

                if (localStorage === undefined) {
                    console.log('IndexedDB not available');
                    UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                } else {
                    var dbData = localStorage.getItem('" + CurrentBundleVersion.bundleIdentifier + @"_db');
                    if (dbData === null) {
                        UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                    } else {
                        UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackLoad.Method.Name + @"', dbData);
                    }   
                }
            ");
        }

        /// <summary>
        /// Same as Load but for the '_version' key written by SaveVersion.
        /// </summary>
        public static void LoadVersion(string gameObjectName, CallbackLoad callbackLoad,
            CallbackCreateNew callbackCreateNew)
        {
            Application.ExternalEval(
                @"

                if (localStorage === undefined) {
                    console.log('IndexedDB not available');
                    UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                } else {
                    var dbData = localStorage.getItem('" + CurrentBundleVersion.bundleIdentifier + @"_version');
                    if (dbData === null) {
                        UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackCreateNew.Method.Name + @"', '');
                    } else {
                        UnityObject2.instances[0].getUnity().SendMessage('" + gameObjectName + "', '" +
                callbackLoad.Method.Name + @"', dbData);
                    }   
                }
            ");
        }

        /// <summary>
        /// version is placed in a single-quoted script literal, so it must contain no single quote.
        /// </summary>
        public static void SaveVersion(string version)
        {
            Application.ExternalEval(
                @"

                if (localStorage === undefined) {
                    console.log('IndexedDB not available');
                } else {
                    localStorage.setItem('" + CurrentBundleVersion.bundleIdentifier + @"_version', '" + version + @"');
                }
            ");
        }
    }
}
