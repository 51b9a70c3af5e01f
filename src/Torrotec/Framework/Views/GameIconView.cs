/*
 * Calls SetNativeSize on the image every frame, in edit mode as well as play mode because of
 * ExecuteInEditMode.
 */
using UnityEngine;


namespace Torrotec.Framework.Views
{
    [ExecuteInEditMode]
    public class GameIconView : MonoBehaviour
    {

        [SerializeField]
        private LocalizedImage image;
        

        public void Update()
        {
            this.image.SetNativeSize();
        }

    }
}
