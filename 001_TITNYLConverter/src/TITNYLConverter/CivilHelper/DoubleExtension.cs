/*
 * Extension methods that treat two doubles as equal when their absolute difference is strictly
 * below 0.1, 0.01, 0.001 or 0.0001; 1.000 and 1.004 pass the two-digit test, while 1.000 and 1.02
 * fail it.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;

namespace TITNYLConverter.CivilHelper
{
    public static class DoubleExtension
    {
        private const double OneDigitTolerance = 0.1;
        /// <summary>
        /// A NaN or infinite difference fails the &lt; test, so such input always compares unequal.
        /// </summary>
        public static bool Equals1DigitPrecision(this double left, double right)
        {
            return Math.Abs(left - right) < OneDigitTolerance;
        }

        private const double TwoDigitTolerance = 0.01;
        public static bool Equals2DigitPrecision(this double left, double right)
        {
            return Math.Abs(left - right) < TwoDigitTolerance;
        }

        private const double ThreeDigitTolerance = 0.001;
        public static bool Equals3DigitPrecision(this double left, double right)
        {
            return Math.Abs(left - right) < ThreeDigitTolerance;
        }

        private const double FourDigitTolerance = 0.0001;
        public static bool Equals4DigitPrecision(this double left, double right)
        {
            return Math.Abs(left - right) < FourDigitTolerance;
        }
    }
}
