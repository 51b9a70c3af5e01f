// Stand-in for the ThermalReading library's FindAndReplace: rewrites temperatures in a text in one unit.
using System.Globalization;
using System.Text.RegularExpressions;

// In the global namespace: its caller (src/Quiz/QuestionDataPersistence.cs) imports no namespace of this library.
public static class FindAndReplace
{
    // A number with a decimal point or comma, then a degree sign and C, e.g. "4,5°C" or "-18 °C".
    private static readonly Regex CelsiusReading = new Regex(@"(?<![\d.,])(-?\d+(?:[.,]\d+)?)\s*°\s*C\b");

    // Replaces each Celsius reading found in the text by the display text of the same temperature in unit T.
    public static string Temperature<T>(string text) where T : ThermalReading.Temperature
    {
        return CelsiusReading.Replace(text, match =>
        {
            double celsius = double.Parse(match.Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
            return ThermalReading.Temperature.FromCelsius<T>(celsius).ToString();
        });
    }
}
