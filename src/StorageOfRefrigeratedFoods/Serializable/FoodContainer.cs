namespace StorageOfRefrigeratedFoods.Serializable
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The image of a container type.
    /// </summary>
    [Serializable]
    public class FoodContainer
    {
        public Container.ContainerType ContainerType;
        public Sprite Sprite;
    }
}
