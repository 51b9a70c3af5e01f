/*
 * Fades a UI image: Start sets its alpha to 0 for a fade-in or 1 for a fade-out, and each frame
 * Update then raises or lowers the alpha by speed times the frame time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GlobalGameScripts
{
  public class ImageFade : MonoBehaviour
  {
    public enum FadeType { In, Out }
    [SerializeField] Image image;
    [SerializeField] FadeType fadeType;
    [SerializeField] float speed;

    void Start()
    {
      var alpha = fadeType == FadeType.In ? 0 : 1;

      image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }

    void Update()
    {
      // With speed 2 the alpha goes from 0 to 1 in half a second.
      var t = Time.deltaTime * speed;
      var alpha = fadeType == FadeType.In ? image.color.a + t : image.color.a - t;
      image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }
  }
}
