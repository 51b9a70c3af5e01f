namespace StorageOfRefrigeratedFoods.Serializable
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The icon shown for a food type.
    /// </summary>
    [Serializable]
    public class FoodTypeIcon
    {
        public Container.FoodType FoodType;
        public Sprite Sprite;
    }
}
