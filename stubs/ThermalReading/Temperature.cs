// Stand-in for the ThermalReading library's Temperature: a reading in some unit, comparable across units.
using System;

namespace ThermalReading
{
    public abstract class Temperature
    {
        // The reading in its own unit, for display.
        protected readonly float Degrees;
        // The reading on the common scale that comparisons use.
        private readonly double celsius;

        protected Temperature(float degrees, double celsius)
        {
            Degrees = degrees;
            this.celsius = celsius;
        }

        // T must have a constructor taking the degrees in its unit.
        public static T NewTemperature<T>(float degrees) where T : Temperature
        {
            return (T)Activator.CreateInstance(typeof(T), degrees);
        }

        // Units are linear scales, so two readings of T fix how its degrees map to Celsius.
        internal static T FromCelsius<T>(double celsius) where T : Temperature
        {
            double zero = NewTemperature<T>(0f).celsius;
            double one = NewTemperature<T>(1f).celsius;
            return NewTemperature<T>((float)((celsius - zero) / (one - zero)));
        }

        public static bool operator <(Temperature a, Temperature b)
        {
            return a.celsius < b.celsius;
        }

        public static bool operator >(Temperature a, Temperature b)
        {
            return a.celsius > b.celsius;
        }

        public static bool operator <=(Temperature a, Temperature b)
        {
            return a.celsius <= b.celsius;
        }

        public static bool operator >=(Temperature a, Temperature b)
        {
            return a.celsius >= b.celsius;
        }
    }
}
