/*
 * Shows which food type the knife last cut and lets the player clean it. Start subscribes to the
 * MouseSlicer's SliceEvent, and each slice enables the button and swaps this Image's sprite to the
 * knife matching MouseSlicer.LastType. Clicking restores the plain knife icon and disables the
 * button until the next slice. PlayCleanKnife plays its clip through the AudioSource fetched in
 * Awake.
 */
namespace PreventCrossContamination
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(Button))]
    public class CleanKnifeButton : MonoBehaviour
    {
        #region Private Fields

        [SerializeField]
        private MouseSlicer mouseSlicer;
        [SerializeField]
        private Sprite knifeCheeseAndDairy;
        [SerializeField]
        private Sprite knifeChickenAndPoultry;
        [SerializeField]
        private Sprite knifeFishAndSeafood;
        [SerializeField]
        private Sprite knifeIcon;
        [SerializeField]
        private Sprite knifeMeat;
        [SerializeField]
        private Sprite knifeVegetablesAndFruit;
        [SerializeField]
        private AudioClip cleanKnifeSound;
        private AudioSource audioSource;
        private Image image;
        private Button button;

        #endregion Private Fields

        #region Public Methods

        public void PlayCleanKnife()
        {
            // With no clip assigned, nothing is played.
            if (cleanKnifeSound == null) return;
            audioSource.PlayOneShot(cleanKnifeSound);
        }

        #endregion Public Methods

        #region Private Methods

        private void Awake()
        {
            image = GetComponent<Image>();
            button = GetComponent<Button>();
            audioSource = GetComponent<AudioSource>();
        }

        private void MouseSlicer_SliceEvent()
        {
            button.interactable = true;
            // The plain icon is the fallback for any type not matched below, as well as for None.
            Sprite sprite = knifeIcon;
            if (mouseSlicer.LastType == Item.Type.CheeseAndDairy)
                sprite = knifeCheeseAndDairy;
            if (mouseSlicer.LastType == Item.Type.ChickenAndPoultry)
                sprite = knifeChickenAndPoultry;
            if (mouseSlicer.LastType == Item.Type.FishAndSeaFood)
                sprite = knifeFishAndSeafood;
            if (mouseSlicer.LastType == Item.Type.Meat)
                sprite = knifeMeat;
            if (mouseSlicer.LastType == Item.Type.None)
                sprite = knifeIcon;
            if (mouseSlicer.LastType == Item.Type.VegetablesAndFruits)
                sprite = knifeVegetablesAndFruit;
            this.image.sprite = sprite;
        }

        private void Start()
        {
            // Starts disabled: there is nothing to clean before the first cut.
            button.interactable = false;
            mouseSlicer.SliceEvent += MouseSlicer_SliceEvent;
            // The click only resets this button's look and state; it does not change
            // MouseSlicer.LastType.
            button.onClick.AddListener(() => {
                image.sprite = knifeIcon;
                button.interactable = false;
            });
        }

        #endregion Private Methods
    }
}
