using System;
using Autodesk.AutoCAD.ApplicationServices;

namespace TITNYLConverter.CivilHelper
{
    public static class DoubleExtension
    {
        /// <summary>
        /// Each check is a strict absolute difference. A gap of exactly 0.1 counts as unequal.
        /// </summary>
        private const double _1 = 0.1;
        public static bool Equals1DigitPrecision(this double left, double right)
        {
            return Math.Abs(left - right) < _1;
        }

        private const double _2 = 0.01;
        public static bool Equals2DigitPrecision(this double left, double right)
        {
            return Math.Abs(left - right) < _2;
        }

        private const double _3 = 0.001;
        public static bool Equals3DigitPrecision(this double left, double right)
        {
            return Math.Abs(left - right) < _3;
        }

        private const double _4 = 0.0001;
        public static bool Equals4DigitPrecision(this double left, double right)
        {
            // Absolute tolerance, not relative, so it is best suited to values of small magnitude.
            return Math.Abs(left - right) < _4;
        }
    }
}
