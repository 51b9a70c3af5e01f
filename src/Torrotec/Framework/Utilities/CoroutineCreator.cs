/*
 * Gives static code a MonoBehaviour to run coroutines on. The injected instance registers itself
 * in a static field, and MakeCoroutine starts each coroutine on it.
 */
using System;
using UnityEngine;
using System.Collections;
using Zenject;

namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Helper class to enable starting Coroutines from Sate Machine behaviours.
    /// </summary>
    public class CoroutineCreator : MonoBehaviour
    {
        private static CoroutineCreator instance;

        [Inject]
        private void MonoConstructor()
        {
            // Unity's bool check is false for a destroyed object, so a replacement can register
            // after the earlier instance is destroyed.
            if (instance)
            {
                throw new Exception("Instance already not initialized");
            }

            instance = this;
        }

        public static void MakeCoroutine(IEnumerator coroutine)
        {
            if (!instance)
            {
                throw new Exception("Instance not initialized");
            }

            instance.StartCoroutine(coroutine);
        }
    }
}
