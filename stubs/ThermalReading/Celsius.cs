// Stand-in for the ThermalReading library's Celsius unit: a temperature in degrees Celsius.
using System.Globalization;

namespace ThermalReading
{
    public class Celsius : Temperature
    {
        public Celsius(float degrees) : base(degrees, degrees)
        {
        }

        // For example "4.5 °C" or "-18 °C".
        public override string ToString()
        {
            return Degrees.ToString(CultureInfo.InvariantCulture) + " °C";
        }
    }
}
