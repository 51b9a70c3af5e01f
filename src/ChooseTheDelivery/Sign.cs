/*
 * Writes a temperature as text and picks one of three sprites for it: below 0 °C is cold, 0 °C up
 * to 15 °C is medium, and above 15 °C is hot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ChooseTheDelivery
{
    public class Sign : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI degree;
        [SerializeField] private Image temperatureSign;

        [SerializeField] private Sprite cold;
        [SerializeField] private Sprite medium;
        [SerializeField] private Sprite hot;

        public void Set(ThermalReading.Temperature temperature)
        {
            degree.text = temperature.ToString();
            // The checks run in order and a later match overwrites an earlier one, so 20 °C sets
            // medium and then hot, while exactly 15 °C stays medium.
            if (temperature < ThermalReading.Temperature.NewTemperature<ThermalReading.Celsius>(0f))
            {
                temperatureSign.sprite = cold;
            }

            if (temperature >= ThermalReading.Temperature.NewTemperature<ThermalReading.Celsius>(0f))
            {
                temperatureSign.sprite = medium;
            }

            if (temperature > ThermalReading.Temperature.NewTemperature<ThermalReading.Celsius>(15f))
            {
                temperatureSign.sprite = hot;
            }
        }
    }
}
