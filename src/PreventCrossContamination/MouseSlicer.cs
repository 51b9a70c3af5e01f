/*
 * Turns a mouse drag into a knife cut across UI food items. OnBeginDrag creates two masked objects
 * with colliders at the pointer. OnDrag stretches and turns them along the drag and resizes their
 * colliders, so Item's triggers set InsideMasks. OnEndDrag slices the active item nearest the drag
 * start that lies inside both masks: it records the item's type, raises SliceEvent, copies the
 * item's image into each mask, flashes a cut line and hides the item. It ends the scenario on a
 * type mismatch or on the last item. Update then slides each sliced pair apart and fades it.
 */
namespace PreventCrossContamination
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Zenject;
    using GlobalGameScripts;

    [RequireComponent(typeof(AudioSource))]
    public class MouseSlicer : MonoBehaviour, IDragHandler, IBeginDragHandler
        , IEndDragHandler
    {
        #region Public Events

        /// <summary>
        /// Raised from Slice after lastType is updated, so handlers reading LastType see the new
        /// type.
        /// </summary>
        public event Action SliceEvent;

        #endregion Public Events

        #region Public Properties

        public Item.Type LastType { get { return lastType; } }

        #endregion Public Properties

        #region Private Fields

        [SerializeField]
        private Sprite sliceImage;
        [SerializeField]
        private AudioClip[] sliceClips;
        private List<Sliced> oldSliceds = new List<Sliced>();
        [Inject]
        IGlobalGameController globalGameController; 
        private AudioSource audioSource;
        private RectTransform maskRight;
        private BoxCollider2D colliderRight;
        private RectTransform maskLeft;
        private BoxCollider2D colliderLeft;
        private float speed = 400f;
        private Vector3 startDragging;
        private List<Item> objectsToSlice;
        private Item.Type lastType;
        /// <summary>
        /// Largest width or height among all items, computed in Start and used as the mask width so
        /// one half can hold any item. For example, items of 120x80 and 90x150 give 150.
        /// </summary>
        private float objectToSliceMax = 0;

        #endregion Private Fields

        #region Private Methods

        private void AddMaskObjects()
        {
            // Pivot (0,0) makes the right mask grow rightward from the pointer, and pivot (1,0)
            // makes the left mask grow leftward, so the two masks meet on the drag line. The names
            // must match the strings Item checks.
            maskRight = AddMaskObject("MaskRight", new Vector2(0, 0));
            colliderRight = maskRight.gameObject.AddComponent<BoxCollider2D>();
            maskLeft = AddMaskObject("MaskLeft", new Vector2(1, 0));
            colliderLeft = maskLeft.gameObject.AddComponent<BoxCollider2D>();
        }

        private void Awake()
        {
            // The item list is fixed here; items added later are never sliced.
            objectsToSlice = FindObjectsOfType<Item>().ToList();
            audioSource = GetComponent<AudioSource>();
        }

        private RectTransform AddMaskObject(string name, Vector2 pivot)
        {
            GameObject go = new GameObject(name);
            RectTransform maskTransform = go.AddComponent<RectTransform>();
            Image image = go.AddComponent<Image>();
            go.transform.SetParent(transform, false);
            maskTransform.pivot = pivot;
            // Height starts at 0; OnDrag sets it to the drag length.
            maskTransform.sizeDelta = new Vector2(objectToSliceMax, 0);
            // A Mask with its graphic hidden clips its children to its rectangle, so each copy
            // shows only the part on its side of the cut.
            Mask mask = go.AddComponent<Mask>();
            mask.showMaskGraphic = false;
            // Placed at the pointer, the same point OnBeginDrag stores as the drag start.
            go.transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            return maskTransform;
        }

        /// <summary>
        /// Makes an unparented image with the original's sprite and size; the caller parents and
        /// positions it.
        /// </summary>
        private RectTransform CopyImage(RectTransform original)
        {
            GameObject go = new GameObject("Image");
            RectTransform recTrans = go.AddComponent<RectTransform>();
            Image image = go.AddComponent<Image>();
            image.sprite = original.gameObject.GetComponent<Image>().sprite;
            recTrans.sizeDelta = original.sizeDelta;
            return recTrans;
        }

        /// <summary>
        /// Draws the cut line, 46 units wide and as long as the right mask, placed on that mask and
        /// turned with it. The coroutine helper gets a condition (alpha &gt; 0), a step that lowers
        /// alpha by Time.deltaTime, and a final action that destroys the line.
        /// </summary>
        private void ShowSliceImage()
        {
            GameObject slice = new GameObject("slice");
            RectTransform recTrans = slice.AddComponent<RectTransform>();
            recTrans.pivot = new Vector2(0.5f, 0.5f);
            Image image = slice.AddComponent<Image>();
            slice.transform.SetParent(transform, false);
            image.sprite = sliceImage;
            slice.transform.position = maskRight.position;
            recTrans.sizeDelta = new Vector2(46, maskRight.sizeDelta.y);
            slice.transform.rotation = maskRight.gameObject.transform.rotation;
            StartCoroutine(image.Coroutine(i => i.color.a > 0, i => i.color = new Color(i.color.r, i.color.g, i.color.b, i.color.a - Time.deltaTime), a => Destroy(slice)));
        }

        private void Slice(Item objectToSlice)
        {
            // Runs before SliceEvent, and after OnEndDrag's type comparison, which must still see
            // the previous type.
            lastType = objectToSlice.FoodType;
            SliceEvent?.Invoke();
            // The int Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
            audioSource.clip = sliceClips[UnityEngine.Random.Range(0, sliceClips.Length)];
            audioSource.Play();
            maskRight.pivot = new Vector2(0, .5f);
            // Lengthens the mask past the drag ends so a copy is not clipped where the item sticks
            // out. For example, a drag of 200 with a maximum item size of 150 gives a height of
            // 350.
            maskRight.sizeDelta = new Vector2(maskRight.sizeDelta.x, maskRight.sizeDelta.y + objectToSliceMax);
            var rightSlice = CopyImage(objectToSlice.RectTransform);
            // Parented keeping world position, then the scale is reset and the copy is placed on
            // the item, so it overlays the original exactly while the mask clips it.
            rightSlice.transform.SetParent(maskRight, true);
            rightSlice.transform.localScale = Vector3.one;
            rightSlice.gameObject.transform.position = objectToSlice.gameObject.transform.position;
            maskLeft.pivot = new Vector2(1, .5f);
            maskLeft.sizeDelta = new Vector2(maskLeft.sizeDelta.x, maskLeft.sizeDelta.y + objectToSliceMax);
            var leftSlice = CopyImage(objectToSlice.RectTransform);
            leftSlice.transform.SetParent(maskLeft, true);
            leftSlice.transform.localScale = Vector3.one;
            leftSlice.gameObject.transform.position = objectToSlice.gameObject.transform.position;
        }

        private void Start()
        {
            lastType = Item.Type.None;
            foreach (var os in objectsToSlice)
            {
                // Takes the larger of width and height, so the value holds whichever way a drag
                // crosses an item.
                objectToSliceMax = Mathf.Max(objectToSliceMax, os.RectTransform.sizeDelta.x, os.RectTransform.sizeDelta.y);
            }
        }

        /// <summary>
        /// Each frame, each right mask moves along its own right axis and each left mask moves the
        /// opposite way at speed units per second, while both copies lose alpha. After 0.5 s, each
        /// half has moved 200 units and its alpha has fallen from 1 to 0.5.
        /// </summary>
        void Update()
        {
            foreach (var item in oldSliceds)
            {
                item.MaskRight.localPosition += item.MaskRight.right * Time.deltaTime * speed;
                item.MaskLeft.localPosition -= item.MaskLeft.right * Time.deltaTime * speed;
                item.LeftImage.color = new Color(item.LeftImage.color.r, item.LeftImage.color.g, item.LeftImage.color.b, item.LeftImage.color.a - Time.deltaTime);
                item.RightImage.color = new Color(item.RightImage.color.r, item.RightImage.color.g, item.RightImage.color.b, item.RightImage.color.a - Time.deltaTime);
            }
        }

        /// <summary>
        /// The offsets place each box over its rectangle for its pivot. With width 150 and height
        /// 200, the right box spans x 0..150 and the left box spans x -150..0, both over y 0..200.
        /// </summary>
        private void UpdateCollider()
        {
            colliderRight.size = maskRight.sizeDelta;
            colliderRight.offset = (maskRight.sizeDelta * 0.5f);
            colliderLeft.size = maskLeft.sizeDelta;
            colliderLeft.offset = new Vector3(maskLeft.sizeDelta.x * -0.5f, maskLeft.sizeDelta.y * 0.5f);
        }

        #endregion Private Methods

        #region Public Methods

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Each drag builds a fresh pair of masks; the previous pair was either kept in
            // oldSliceds or destroyed.
            AddMaskObjects();
            startDragging = Input.mousePosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Height is the pointer's distance from the drag start. LookRotation with forward
            // along Z turns each mask's up axis toward the drag, so its height runs along the cut.
            // Dragging from (100,100) to (100,300) gives a height of 200 and no turn.
            maskRight.sizeDelta = new Vector3(maskRight.sizeDelta.x, Vector3.Distance(startDragging, Input.mousePosition), 0);
            maskRight.gameObject.transform.rotation = Quaternion.LookRotation(Vector3.forward, Input.mousePosition - startDragging);

            maskLeft.sizeDelta = new Vector3(maskLeft.sizeDelta.x, Vector3.Distance(startDragging, Input.mousePosition), 0);
            maskLeft.gameObject.transform.rotation = Quaternion.LookRotation(Vector3.forward, Input.mousePosition - startDragging);
            UpdateCollider();
        }

        /// <summary>
        /// After this, the next slice of any type passes the contamination check.
        /// </summary>
        public void RemoveLastFoodType()
        {
            lastType = Item.Type.None;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Counted before the loop, so a value of 1 means the item being sliced is the last
            // active one.
            var countObjectsToSlice = objectsToSlice.Where(os => os.gameObject.activeSelf).Count();
            // Ordered by distance from the drag start. Because of the return below, a drag slices
            // at most one item, the nearest one inside both masks.
            foreach (var objectToSlice in objectsToSlice.Where(os => os.gameObject.activeSelf).OrderBy(os => Vector2.Distance(startDragging, os.transform.position)))
            {
                if (objectToSlice.InsideMasks && objectToSlice.gameObject.activeSelf)
                {
                    // Cutting a different type after a recorded one ends the scenario as failed;
                    // the slice itself still goes ahead. None means nothing has been cut yet, or
                    // the type was reset.
                    if (lastType != Item.Type.None && lastType != objectToSlice.FoodType)
                    {
                        globalGameController.EndScenario(false);
                    }
                    Slice(objectToSlice);
                    ShowSliceImage();
                    // GetComponentsInChildren includes the mask's own Image at index 0, so index 1
                    // is the copied item image.
                    oldSliceds.Add(new Sliced()
                    {
                        MaskRight = maskRight,
                        MaskLeft = maskLeft,
                        RightImage = maskRight.GetComponentsInChildren<Image>()[1],
                        LeftImage = maskLeft.GetComponentsInChildren<Image>()[1]
                    });
                    objectToSlice.gameObject.SetActive(false);
                    if (countObjectsToSlice == 1)
                    {
                        globalGameController.EndScenario(true);
                    }
                    // Returning skips the destroy below, so these masks stay as the sliced halves;
                    // their colliders go off, so sliding on they no longer touch the foods.
                    colliderRight.enabled = false;
                    colliderLeft.enabled = false;
                    return;
                }
            }
            // No item lay inside both masks, so the pair of masks is discarded.
            Destroy(maskRight.gameObject);
            Destroy(maskLeft.gameObject);
        }

        #endregion Public Methods
    }

    /// <summary>
    /// One sliced pair that Update keeps moving apart and fading.
    /// </summary>
    public class Sliced
    {

        #region Public Fields

        public RectTransform MaskRight;
        public RectTransform MaskLeft;
        public Image RightImage;
        public Image LeftImage;

        #endregion Public Fields
    }
}
