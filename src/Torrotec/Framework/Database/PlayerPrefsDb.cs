/*
 * Stores the database blob and a version string in Unity PlayerPrefs, compressing the blob with
 * LZ4 and keeping it as Base64 under 'db1.box'. Unlike the browser stores, loads call their
 * delegates directly, before returning.
 */
using LZ4;
using UnityEngine;

namespace Torrotec.Framework.Database
{
    public static class PlayerPrefsDb
    {
        public delegate void CallbackCreateNew();

        public delegate void CallbackLoad(byte[] encodedData);

        public delegate void CallbackLoadVersion(string encodedData);

        /// <summary>
        /// The uncompressed length goes under 'outputLength' because LZ4Codec.Decode needs it. Load
        /// uses that key's presence to tell whether a save exists.
        /// </summary>
        public static void Save(byte[] data)
        {
            try
            {
                PlayerPrefs.SetString("db1.box",
                    System.Convert.ToBase64String(LZ4Codec.Encode(data, 0, data.Length)));
                PlayerPrefs.SetInt("outputLength", data.Length);
                PlayerPrefs.Save();
            }
            catch (PlayerPrefsException e)
            {
                // The exception is logged and not rethrown, so the caller cannot tell the save
                // failed.
                Debug.LogException(e);
            }
        }

        public static void Load(CallbackLoad callbackLoad, CallbackCreateNew callbackCreateNew)
        {
            if (!PlayerPrefs.HasKey("outputLength"))
            {
                callbackCreateNew();
                return;
            }
            var compressedData = System.Convert.FromBase64String(PlayerPrefs.GetString("db1.box"));
            var result = LZ4Codec.Decode(compressedData, 0, compressedData.Length, PlayerPrefs.GetInt("outputLength"));
            callbackLoad(result);
        }

        public static void LoadVersion(CallbackLoadVersion callbackLoad, CallbackCreateNew callbackCreateNew)
        {
            // The version lives under its own 'version' key, independent of the blob keys.
            if (!PlayerPrefs.HasKey("version"))
            {
                callbackCreateNew();
                return;
            }
            callbackLoad(PlayerPrefs.GetString("version"));
        }

        public static void SaveVersion(string version)
        {
            PlayerPrefs.SetString("version", version);
            PlayerPrefs.Save();
        }
    }
}
