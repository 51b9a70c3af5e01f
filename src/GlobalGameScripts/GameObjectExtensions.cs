using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GlobalGameScripts
{
    /// <summary>
    /// Random layouts of a game object's children: shuffling where they stand, or showing some of
    /// them and hiding the rest.
    /// </summary>
    public static class GameObjectExtensions
    {
        public static void RandomlySwitchTransformOfChilds(this GameObject gameObject)
        {
            gameObject.RandomlySwitchTransformOfChilds(child => true);
        }

        /// <summary>
        /// Gives the children that pass the filter each other's positions in a random order.
        /// </summary>
        public static void RandomlySwitchTransformOfChilds(this GameObject gameObject, Func<GameObject, bool> filter)
        {
            var children = Children(gameObject).Where(filter).ToList();
            var positions = children.Select(c => c.transform.localPosition).OrderBy(p => UnityEngine.Random.value).ToList();
            for (var i = 0; i < children.Count; i++)
            {
                children[i].transform.localPosition = positions[i];
            }
        }

        public static void ShowRandomChild(this GameObject gameObject)
        {
            gameObject.ShowRandomChilds(1);
        }

        /// <summary>
        /// Shows the given number of children, picked at random, and hides the others.
        /// </summary>
        public static void ShowRandomChilds(this GameObject gameObject, int amount)
        {
            var shuffled = Children(gameObject).OrderBy(c => UnityEngine.Random.value).ToList();
            for (var i = 0; i < shuffled.Count; i++)
            {
                shuffled[i].SetActive(i < amount);
            }
        }

        private static IEnumerable<GameObject> Children(GameObject gameObject)
        {
            return gameObject.transform.Cast<Transform>().Select(t => t.gameObject);
        }
    }
}
