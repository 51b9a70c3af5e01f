/*
 * Starts coroutines on a single MonoBehaviour that it creates on first use, so callers do not need
 * their own component.
 */
using UnityEngine;
using System.Collections;

namespace JsonApi
{
    public class CoroutineFactory : MonoBehaviour
    {
        void Awake()
        {
            instance = this;
        }

        static CoroutineFactory instance;
        public static void Create(IEnumerator coroutine)
        {
            if (!instance)
            {
                // Adding the component runs its Awake at once, which sets instance before
                // StartCoroutine below.
                new GameObject("Coroutines", typeof(CoroutineFactory));
            }

            instance.StartCoroutine(coroutine);
        }
    }
}
