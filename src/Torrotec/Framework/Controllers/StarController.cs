/*
 * Shows one rating star as lit or unlit. TurnOn always enables the image with the lit sprite.
 * TurnOff swaps in the unlit sprite, or hides the image when no unlit sprite is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Torrotec.Framework.Controllers
{
    public class StarController : MonoBehaviour
    {
        [SerializeField] Image starImage;
        [SerializeField] Sprite starOff;
        [SerializeField] Sprite starOn;

        public void TurnOn()
        {
            starImage.enabled = true;
            starImage.sprite = starOn;
        }

        public void TurnOff()
        {
            // Because TurnOn re-enables the image, turning a star off and then on again works in
            // either case.
            if( starOff == null )
            {
                starImage.enabled = false;
            }
            else
            {
                starImage.sprite = starOff;
            }
        }
    }
}
