/*
 * Renames its GameObject to IntentFilter in Awake and logs the string passed to OnIntentFilter,
 * the method name held in EVENT_ON_INTENT_FILTER.
 */
using UnityEngine;
using Zenject;

namespace UcIntentHandler
{
    public class IntentFilter : MonoBehaviour
    {
        public const string EVENT_ON_INTENT_FILTER = "OnIntentFilter";

        public void Awake ()
        {
            name = "IntentFilter";
        }

        public void OnIntentFilter (string intentData)
        {
            Debug.Log("OnIntentFilter with intentData=" + intentData);
        }
    }
}
