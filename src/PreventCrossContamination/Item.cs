/*
 * A food item with a type set in the Inspector. Its 2D trigger callbacks track whether it overlaps
 * the colliders of both mask objects, named "MaskRight" and "MaskLeft", that MouseSlicer creates
 * during a drag. InsideMasks is true only while both flags are set.
 */
namespace PreventCrossContamination
{
    using UnityEngine;

    public class Item : MonoBehaviour
    {
        #region Public Enums

        public enum Type { None, CheeseAndDairy, ChickenAndPoultry, FishAndSeaFood, Meat, VegetablesAndFruits}
        #endregion Public Enums

        #region Public Properties

        public Type FoodType { get { return type; } }

        /// <summary>
        /// Requires both halves of the cut to overlap the item, so a drag that only grazes one side
        /// does not count.
        /// </summary>
        public bool InsideMasks { get { return insideMaskRight && insideMaskLeft; } }

        /// <summary>
        /// The lazy lookup lets MouseSlicer.Start read item sizes without relying on this item's
        /// own Awake or Start order.
        /// </summary>
        public RectTransform RectTransform { get { if (rectTransform == null) rectTransform = GetComponent<RectTransform>(); return rectTransform; } }

        #endregion Public Properties

        #region Private Fields

        [SerializeField]
        private Type type;
        private RectTransform rectTransform;
        private bool insideMaskRight;
        private bool insideMaskLeft;
        private PolygonCollider2D coll2D;

        #endregion Private Fields

        #region Private Methods

        private void OnTriggerEnter2D(Collider2D coll)
        {
            // Once a flag is true, further enters keep it true. Only a collider named exactly
            // "MaskRight" or "MaskLeft" can set it.
            insideMaskRight = insideMaskRight ? insideMaskRight : coll.gameObject.name == "MaskRight";
            insideMaskLeft = insideMaskLeft ? insideMaskLeft : coll.gameObject.name == "MaskLeft";
        }

        private void OnTriggerExit2D(Collider2D coll)
        {
            // A flag clears when a mask of its name leaves (only the current drag's masks collide);
            // other colliders exiting keep it.
            insideMaskRight = insideMaskRight ? coll.gameObject.name != "MaskRight" : insideMaskRight;
            insideMaskLeft = insideMaskLeft ? coll.gameObject.name != "MaskLeft" : insideMaskLeft;
        }

        private void Start()
        {
            coll2D = GetComponent<PolygonCollider2D>();
        }

        #endregion Private Methods
    }
}
