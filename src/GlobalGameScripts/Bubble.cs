/*
 * A tappable UI bubble that its Zenject factory creates from a Parameters object holding a sprite
 * and a localisation key. Construct applies the sprite to the Image and the key to the localized
 * text, and keeps the Parameters as State; BubbleSpawner compares that State by reference. Pressed
 * tells pressentEvent listeners about this bubble and then destroys its GameObject.
 */
using System;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace GlobalGameScripts {
    [RequireComponent(typeof(Image))]
    public class Bubble : MonoBehaviour
    {
        [SerializeField] private LocalizedTextMeshPro description;

        #region  Parameters
        [Serializable]
        public class Parameters
        {
            public Sprite Sprite;
            public string DescriptionKey;
        }
        #endregion

        #region  Factory
        public class Factory : Factory<Parameters, Bubble>
        {}
        #endregion

        public Action<Bubble> pressentEvent;

        private Image image;
        private Parameters state;

        public Parameters State { get { return state; } }

        [Inject]
        private void Construct(Parameters parameters)
        {
            image = GetComponent<Image>();
            image.sprite = parameters.Sprite;

            state = parameters;
            description.Key = parameters.DescriptionKey;
        }

        public void Pressed()
        {
            // Without a listener, pressing only destroys the bubble.
            if (pressentEvent != null)
            {
                pressentEvent(this);
            }

            Destroy(gameObject);
        }
    }
}
