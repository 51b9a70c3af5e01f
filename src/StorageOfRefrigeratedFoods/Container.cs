/*
 * A draggable food container for the refrigerated storage game. Construct, called through the
 * Zenject factory, sets the container type and food and picks the matching sprites and colour.
 * While dragged, the container follows the mouse and remembers a free snap slot of the
 * ContainerHolder within reach. Whenever it is not being dragged, Update moves it toward that
 * slot. PlacedEvent fires when the container rests at its snap position, either on release or on
 * arrival.
 */
namespace StorageOfRefrigeratedFoods
{
    using System;
    using System.Linq;
    using Zenject;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Serializable;

    [RequireComponent(typeof(Image))]
    public class Container : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private Image color;
        [SerializeField] private Image icon;
        [SerializeField] private FoodTypeIcon[] foodTypeIcons;
        [SerializeField] private FoodTypeColor[] foodTypeColors;
        [SerializeField] private FoodContainer[] foodContainers;

        private Image container;
        private ContainerType containerType;
        private FoodType foodType;
        private ContainerHolder containerHolder;
        private bool dragging;
        private Vector3 snapPosition;
        private float floatSpeed = 900.0f;

        public event Action PlacedEvent;

        public ContainerType Box { get { return containerType; } }
        public FoodType Food { get { return foodType; } }

        [Inject]
        public void Construct(ContainerType containerType, FoodType foodType, ContainerHolder containerHolder)
        {
            container = GetComponent<Image>();
            this.containerType = containerType;
            this.foodType = foodType;
            this.containerHolder = containerHolder;
            // First throws when a serialized array has no entry for the given type, so each array
            // needs an entry for every enum value in use.
            container.sprite = foodContainers.Where((c) => c.ContainerType == containerType).First().Sprite;
            color.color = foodTypeColors.Where((c) => c.FoodType == foodType).First().Sprite;
            icon.sprite = foodTypeIcons.Where((c) => c.FoodType == foodType).First().Sprite;
        }

        private void Start()
        {
            // The starting position is the fallback target, so a container dropped away from every
            // free slot floats back there and also raises PlacedEvent on arrival.
            snapPosition = transform.position;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            transform.position = Input.mousePosition;
            // Every free slot closer than 100 units overwrites snapPosition, so with several in
            // reach the last one in SnapPositions order wins. A slot chosen earlier in the drag is
            // kept after the pointer moves away.
            foreach (Vector3 position in containerHolder.SnapPositions)
            {
                if (containerHolder.IsPositionEmpty(position) && Vector3.Distance(position, transform.position) < 100.0f)
                {
                    snapPosition = position;
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
            if (transform.position == snapPosition && PlacedEvent != null)
            {
                PlacedEvent();
            }
        }

        private void Update()
        {
            if (!dragging)
            {
                FloatBack();
            }
        }

        private void FloatBack()
        {
            if (transform.position != snapPosition)
            {
                // Moves at most 900 units per second and lands exactly on snapPosition, so the
                // equality check below can succeed.
                float step = floatSpeed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, snapPosition, step);
                if (transform.position == snapPosition && PlacedEvent != null)
                {
                    PlacedEvent();
                }
            }
        }

        public enum ContainerType
        {
            Steel, Plastic
        }

        public enum FoodType
        {
            Meat, Fish, Poultry, Vegetables
        }

        /// <summary>
        /// Zenject factory that creates a container and passes the three values on to Construct.
        /// </summary>
        public class Factory : Factory<ContainerType, FoodType, ContainerHolder, Container>
        {
        }
    }
}
