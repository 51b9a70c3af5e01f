/*
 * Lets any code start and stop coroutines without owning a MonoBehaviour. The first use creates a
 * host object named "Coroutines", and each started coroutine is recorded with an identifier, so
 * DestroyCoroutine can stop every run that shares it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CoroutineCreator : MonoBehaviour
{
    private static CoroutineCreator _instance;
    private static CoroutineCreator instance
    {
        get
        {
            // Unity's == also treats a destroyed host as null, so a new host is made after the old
            // one is destroyed.
            if (_instance == null)
            {
                // AddComponent runs Awake at once on the new active object, so the list exists
                // before the caller uses it.
                _instance = new GameObject("Coroutines").AddComponent<CoroutineCreator>();
            }

            return _instance;
        }
    }

    private List<CoroutineWithIndentifier> coroutines;


    private void Awake()
    {
        coroutines = new List<CoroutineWithIndentifier>();
    }

    public static void RunCoroutine(IEnumerator coroutine)
    {
        // Without an explicit identifier the enumerator's ToString is used, which by default is
        // its type name, so all runs of one iterator method share an identifier.
        RunCoroutine(coroutine, coroutine.ToString());
    }

    public static void RunCoroutine(IEnumerator coroutine, string indentifier)
    {
        // Entries stay in the list after their coroutine finishes; only the two Destroy methods
        // remove them.
        instance.coroutines.Add(new CoroutineWithIndentifier(instance.StartCoroutine(coroutine), indentifier));
    }


    public static void DestroyAllCoroutines()
    {
        instance.StopAllCoroutines();
        instance.coroutines.Clear();
    }

    public static void DestroyCoroutine(string indentifier)
    {
        foreach (var item in instance.coroutines.Where(c => c.Indentifier == indentifier))
        {
            instance.StopCoroutine(item.Coroutine);
        }

        // An unknown identifier stops nothing and removes nothing.
        instance.coroutines.RemoveAll(c => c.Indentifier == indentifier);
    }

    class CoroutineWithIndentifier
    {
        private readonly Coroutine coroutine;
        private readonly string indentifier;

        public CoroutineWithIndentifier(Coroutine coroutine, string indentifier)
        {
            this.coroutine = coroutine;
            this.indentifier = indentifier;
        }

        public Coroutine Coroutine
        {
            get
            {
                return coroutine;
            }
        }

        public string Indentifier
        {
            get
            {
                return indentifier;
            }
        }
    }
}
