/*
 * Parses a query string passed to SetRequestParameters into a key-to-value dictionary that HasKey
 * and GetValue read; Done becomes true once a parse has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Extracts any HTTP request parameters received from a Browser context.
    /// Is only relevant in WEBGL builds which are loaded through a browser context.
    /// </summary>
    public class RequestParameters : MonoBehaviour, IRequestParameters
    {
        private const string defaultParameters = "";
        private bool done = false;
        private Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();

        public bool Done
        {
            get
            {
                return done;
            }
        }

        public string GetValue(string key)
        {
            // Throws KeyNotFoundException for an absent key; check HasKey first.
            return parameters[key];
        }

        public bool HasKey(string key)
        {
            return parameters.ContainsKey(key);
        }

        public void SetRequestParameters(string parametersString)
        {
            char[] separators = new char[] { '?', '&' };
            char[] separatorEquals = new char[] {'=' };

            // Example: "?a=1&b&c=x=y" splits into "a=1", "b" and "c=x=y", with empty pieces
            // dropped. These give a = "1" and b = "", and the third piece is logged as an error
            // and skipped. Splitting happens before unescaping, so an encoded %3D inside a value
            // stays part of that value.
            string[] parametersCollection = parametersString.Split(separators, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < parametersCollection.Length; i++)
            {
                string[] parameter = parametersCollection[i].Split(separatorEquals, StringSplitOptions.None);

                if (parameter.Length == 2)
                {
                    string key = WWW.UnEscapeURL(parameter[0]);
                    string value = WWW.UnEscapeURL(parameter[1]);

                    // A repeated key keeps its last value.
                    parameters[key] = value;
                }
                else if (parameter.Length == 1)
                {
                    string key = WWW.UnEscapeURL(parameter[0]);
                    const string value = "";

                    parameters[key] = value;
                }
                else
                {
                    Debug.LogException(new UriFormatException("Invalid URI parameter."));
                }
            }

            // Set even when some pieces were rejected, so Done means that parsing ran, not that
            // every piece was valid.
            done = true;
        }
    }
}
