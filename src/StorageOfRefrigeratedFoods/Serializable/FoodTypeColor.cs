namespace StorageOfRefrigeratedFoods.Serializable
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The colour shown for a food type.
    /// </summary>
    [Serializable]
    public class FoodTypeColor
    {
        public Container.FoodType FoodType;
        public Color Sprite;
    }
}
