/*
 * Drives one draggable food item. It picks a random colour, follows the pointer while dragged, and
 * snaps to the first chopping board within 100 units, reporting through placedEvent whether that
 * board's type matches its own. After reporting it fades out over about a second and destroys
 * itself; when it is dropped away from every board it glides back to where it started. ItemSpawner
 * supplies the boards and listens to placedEvent.
 */
using GlobalGameScripts;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace ChoppingBoard
{
    public class ChoppingBoardItem : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        public enum FoodType
        {
            Green,
            Red,
            Yellow,
            Blue,
            White
        }

        [SerializeField]
        private GameObject green;
        [SerializeField]
        private GameObject yellow;
        [SerializeField]
        private GameObject red;
        [SerializeField]
        private GameObject blue;
        [SerializeField]
        private GameObject white;

        [Inject]
        private IGlobalGameController globalGameController;

        private FoodType type;
        public event Action<bool> placedEvent;

        private Vector3 startingPosition;
        private float speed = 2000f;
        private Choppingboard currentChoppingboard;
        private bool dragging;

        private bool removeAnimation;

        private Image itemImage;

        public string ItemName { get { return itemImage.name; } }

        void Start()
        {
            SetRandomType();
            startingPosition = transform.position;
        }

        public void SetRandomType()
        {
            // The upper bound is exclusive, so difficulty 0 gives Green or Red, 1 adds Yellow, 2
            // adds Blue, and 3 allows all five.
            type = (FoodType)UnityEngine.Random.Range(0, globalGameController.Difficulty + 2);

            green.SetActive(type == FoodType.Green);
            red.SetActive(type == FoodType.Red);
            yellow.SetActive(type == FoodType.Yellow);
            blue.SetActive(type == FoodType.Blue);
            white.SetActive(type == FoodType.White);

            // This comes after the SetActive calls because GetComponentsInChildren by default
            // returns components on active objects only, so the image found is on this object or
            // on a child that is shown.
            itemImage = GetComponentsInChildren<Image>()[0];
            currentChoppingboard = null;
        }

        private Choppingboard[] choppingboards;
        public void SetChoppinBoards(Choppingboard[] choppingboards)
        {
            this.choppingboards = choppingboards;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Each drag frame re-checks the snap, so dragging away from a board clears
            // currentChoppingboard; placedEvent still fires only on the first snap.
            transform.position = Input.mousePosition;
            var snap = Snap();
            currentChoppingboard = snap;
            if (snap != null)
            {
                transform.position = snap.Transform.position;

                ItemPlaced();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }

        private void ItemPlaced()
        {
            // removeAnimation also serves as the placed flag, so later snaps do not report again.
            if (removeAnimation)
            {
                return;
            }

            if (placedEvent != null)
            {
                placedEvent(currentChoppingboard.Type == type);
            }

            removeAnimation = true;
        }

        private void AnimateRemove()
        {
            if (!removeAnimation)
            {
                return;
            }


            // Alpha drops by the frame time, so an opaque item reaches 0 and is destroyed after
            // roughly one second.
            itemImage.color = new Color(itemImage.color.r, itemImage.color.g, itemImage.color.b, itemImage.color.a - Time.deltaTime);

            if(itemImage.color.a <= 0)
            {
                Destroy(gameObject);
            }
        }

        void Update()
        {
            AnimateRemove();

            // The item heads home only when it is released, away from its start, and not on a
            // board.
            if (dragging || transform.position == startingPosition || currentChoppingboard != null)
            {
                return;
            }

            // At 2000 units per second, an item 500 units away is back in a quarter of a second.
            float step = speed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, startingPosition, step);
        }

        /// <summary>
        /// Returns the first board in array order that lies within 100 units, or null; where boards
        /// overlap, that order decides.
        /// </summary>
        private Choppingboard Snap()
        {
            foreach (var item in choppingboards)
            {
                if (Vector3.Distance(item.Transform.position, transform.position) < 100)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
