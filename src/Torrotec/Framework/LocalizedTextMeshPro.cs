/*
 * A TextMeshPro UGUI component whose text is a translation looked up by key, optionally formatted
 * with parameters. Zenject injects the service and formatter through MonoConstructor, which
 * subscribes Refresh to language changes and renders once, while OnDestroy unsubscribes. Rendering
 * chooses, in order, placeholder filler, a fallback message when no language is available, or the
 * translation; InternalSetExplicit makes the same choice with services passed in.
 */
using System.Collections.Generic;
using Torrotec.Framework.MessageFormat;
using TMPro;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework
{
    public class LocalizedTextMeshPro : TextMeshProUGUI
    {
        [SerializeField]
        private string TranslationKey = string.Empty;

        [SerializeField]
        private PlaceHolderText placeHolderText = new PlaceHolderText();
        
        private ILocalisationService localisationService;
        private IMessageFormatter messageFormatter;
        /// <summary>
        /// Null until ApplyParameters runs; passed to every lookup, so parameters persist across
        /// key and language changes.
        /// </summary>
        private IDictionary<string, object> textParameters;

        public string Key
        {
            get
            {
                return TranslationKey;
            }

            set
            {
                TranslationKey = value;
                // Setting a key turns the placeholder off, so the new key is rendered at once.
                placeHolderText.Enabled = false;
                Refresh();
            }
        }

        public PlaceHolderText PlaceHolderText
        {
            get { return placeHolderText; }
        }

        public void Refresh()
        {
            if (placeHolderText.Enabled)
            {
                // The placeholder takes priority; for example MaxLength 12 shows the first 12
                // characters of LoremIpsum.Get, and a negative MaxLength is clamped to 0, giving
                // an empty string.
                text = LoremIpsum.Get.Substring(0, Mathf.Max(0, placeHolderText.MaxLength));
                return;
            }

            // Also reached before injection, while the service is still null.
            if (localisationService == null || !localisationService.IsLanguageSet)
            {
                text = "No Language set.";
                return;
            }

            // Set localised text.            
            text = localisationService.GetTranslation(Key, this.messageFormatter, this.textParameters);
        }

        public void ApplyParameters(IDictionary<string, object> textParameters)
        {
            placeHolderText.Enabled = false;
            
            // Unlike Refresh, this throws rather than showing the fallback, and only after the
            // placeholder has already been disabled.
            if (this.localisationService == null)
            {
                throw new System.Exception("Cannot apply parameters: LocalisationService is null.");
            }

            if (!localisationService.IsLanguageSet)
            {
                throw new System.Exception("Cannot apply parameters: No language available.");
            }

            this.textParameters = textParameters;
            this.Refresh();
        }
        
        public void InternalSetExplicit(
            ILocalisationService explicitLocalisationService,
            IMessageFormatter explicitMessageFormatter)
        {
            // Only warns; the method still runs in play mode.
            if (UnityEngine.Application.isPlaying)
            {
                UnityEngine.Debug.LogWarning("Do not invoke this method in playmode.");
            }
            
            if (placeHolderText.Enabled)
            {
                text = LoremIpsum.Get.Substring(0, Mathf.Max(0, placeHolderText.MaxLength));
                return;
            }

            if (explicitLocalisationService == null || !explicitLocalisationService.IsLanguageSet)
            {
                text = "No Language set.";
                return;
            }

            // Set localised text.
            text = explicitLocalisationService.GetTranslation(
                Key,
                explicitMessageFormatter,
                this.textParameters);
                
        }

        [Inject]
        public void MonoConstructor(ILocalisationService localisationService, IMessageFormatter messageFormatter)
        {
            this.localisationService = localisationService;
            this.messageFormatter = messageFormatter;
            // Removed again in OnDestroy so the service keeps no reference to a destroyed
            // component.
            localisationService.OnLanguageChanged += Refresh;
            this.Refresh();
        }

        public void OnDestroy()
        {
            if (this.localisationService != null)
            {
                this.localisationService.OnLanguageChanged -= Refresh;   
            }
            
            base.OnDestroy();
        }
    }
}
