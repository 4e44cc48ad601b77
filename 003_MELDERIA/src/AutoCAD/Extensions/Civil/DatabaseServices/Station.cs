using System;
using System.Globalization;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    /// <summary>
    ///     A station as the host writes it, such as "1+200.00" or "12+00.00": the '+' only groups the digits, so the
    ///     value is the number without it.
    /// </summary>
    public struct Station
    {
        public Station(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public static Station Parse(string s, IFormatProvider provider) =>
            new Station(double.Parse(s.Replace("+", ""), NumberStyles.Float, provider));
    }
}
