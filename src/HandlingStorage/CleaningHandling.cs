/*
 * Draggable cleaning materials that sit on shelf snap points. Initialize puts a material on a
 * point, marks the point occupied and picks a random sprite for the material's type. During a drag
 * the material follows the pointer and jumps to any free point within 60 units. On release it
 * claims the new point and raises snapOnSnapPointEvent if the shelf matches its type. Outside a
 * drag, Update slides it back toward its current point. The Occupied flags on the shared SnapPoint
 * objects keep two materials off one point.
 */
using System;
using System.Linq;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GlobalGameScripts;

namespace HandlingStorage
{
  /// <summary>
  /// A slot on a shelf; Occupied is set and cleared by the material that moves in or out.
  /// </summary>
  [Serializable]
  public class SnapPoint
  {
    public bool Occupied = false;
    public Transform Transform;
  }

  public class CleaningMaterial : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
  {
    [SerializeField] Sprite[] acidicSprites;
    [SerializeField] Sprite[] neutralSprites;
    [SerializeField] Sprite[] alkalineSprites;
    [SerializeField] Image image;
    [SerializeField] GameObject falseImage;

    CleaningType cleaningType;
    Shelf[] shelfs;
    SnapPoint currentSnapPoint;
    SnapPoint tempSnapPoint;
    float speed = 2000;
    bool dragging;

    public event Action snapOnSnapPointEvent;

    public CleaningType CleaningType { get { return cleaningType; } }

    void Start()
    {
      falseImage.SetActive(false);
    }

    /// <summary>
    /// Must be called before the first frame, because Update and the drag handlers read
    /// currentSnapPoint and shelfs.
    /// </summary>
    public void Initialize(CleaningType cleaningType, SnapPoint currentSnapPoint, Shelf[] shelfs)
    {
      this.shelfs = shelfs;
      this.cleaningType = cleaningType;
      this.currentSnapPoint = currentSnapPoint;
      transform.position = currentSnapPoint.Transform.position;
      currentSnapPoint.Occupied = true;

      // Neutral is the fallback for any type that is neither Acidic nor Alkaline.
      var correctSprites = cleaningType == CleaningType.Acidic
        ? acidicSprites
        : cleaningType == CleaningType.Alkaline ? alkalineSprites : neutralSprites;

      var chosenSprite = correctSprites[UnityEngine.Random.Range(0, correctSprites.Length)];

      image.sprite = chosenSprite;
      // Sizes the image to the sprite's own rect so each sprite keeps its proportions.
      image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, chosenSprite.rect.width);
      image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, chosenSprite.rect.height);
    }

    public void OnDrag(PointerEventData eventData)
    {
      // The material is drawn 50 units below the pointer; a nearby free snap point overrides that
      // position and is remembered in tempSnapPoint.
      transform.position = Input.mousePosition - Vector3.up * 50;
      var snapPoint = Snap();
      if (snapPoint == null)
        return;
      tempSnapPoint = snapPoint;
      transform.position = snapPoint.Transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
      dragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
      dragging = false;
      var snapPoint = Snap();
      currentSnapPoint.Occupied = false;
      // The point found at release wins, then the last point snapped to during the drag, and
      // otherwise the material returns to where it started, whose point is marked occupied again.
      currentSnapPoint = snapPoint ?? tempSnapPoint ?? currentSnapPoint;
      currentSnapPoint.Occupied = true;
      tempSnapPoint = null;

      // Fires only when this material ends on a shelf of its own type; the container listening to
      // it then checks all materials.
      if (snapOnSnapPointEvent != null && CheckIfCorrect())
      {
        snapOnSnapPointEvent();
      }
    }

    void Update()
    {
      // Vector3 inequality is approximate, so movement stops once the material is within a tiny
      // distance; at speed 2000 it covers about 33 units per frame at 60 fps.
      if (!dragging && currentSnapPoint.Transform.position != transform.position)
      {
        var step = speed * Time.deltaTime; // calculate distance to move
        this.transform.position = Vector3.MoveTowards(this.transform.position, currentSnapPoint.Transform.position, step);
      }
    }

    /// <summary>
    /// Returns the first free snap point, other than the current one, within 60 units of the
    /// material, scanning shelves in array order; null if there is none.
    /// </summary>
    SnapPoint Snap()
    {
      foreach (var snapPoint in shelfs.SelectMany(a => a.SnapPoints))
      {
        if (snapPoint.Occupied)
          continue;
        if (snapPoint.Transform.position == currentSnapPoint.Transform.position)
          continue;
        if (Vector3.Distance(snapPoint.Transform.position, transform.position) < 60)
        {
          return snapPoint;
        }
      }

      return null;
    }

    public void ShowFeedback()
    {
      falseImage.SetActive(!CheckIfCorrect());
    }

    /// <summary>
    /// Finds the shelf owning currentSnapPoint by matching positions and compares its type; returns
    /// false if no shelf has that position.
    /// </summary>
    public bool CheckIfCorrect()
    {
      foreach (var shelf in shelfs)
      {
        foreach (var snapPoint in shelf.SnapPoints)
        {
          if (snapPoint.Transform.position == currentSnapPoint.Transform.position)
          {
            return shelf.CleaningType == cleaningType;
          }
        }
      }

      return false;
    }
  }
}
