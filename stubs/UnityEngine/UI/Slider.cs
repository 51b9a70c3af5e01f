// Stand-in for the Unity engine: UnityEngine.UI.Slider, a value between a minimum and a maximum.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>
        /// Changing minValue, maxValue or wholeNumbers here leaves value untouched. In Unity these
        /// setters clamp and round the current value again, and that can raise onValueChanged.
        /// </summary>
        public float minValue { get; set; }

        public float maxValue { get; set; } = 1;

        public bool wholeNumbers { get; set; }

        public float value
        {
            get { return current; }
            set
            {
                var clamped = Mathf.Clamp(wholeNumbers ? (float)Math.Round(value) : value, minValue, maxValue);
                if (current != clamped)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }
}
