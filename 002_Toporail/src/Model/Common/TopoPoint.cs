/*
 * Holds one survey point. It is built either from the split fields of a point line or from a COGO
 * point in the drawing, and it writes itself back as a tab-separated P line.
 */
using System.Globalization;
using System.IO;
using Autodesk.Civil.DatabaseServices;

namespace Toporail.Model.Common
{
    /// <summary>
    /// A point line of an .xtr file: P, code, number, easting, northing, elevation.
    /// </summary>
    public class TopoPoint
    {
        /// <summary>
        /// elements[0], the P tag, is not read. Fewer than six fields throws
        /// IndexOutOfRangeException, and all numbers parse with the invariant culture, so the
        /// decimal separator is a dot.
        /// </summary>
        public TopoPoint(string[] elements)
        {
            Code = elements[1];
            Number = uint.Parse(elements[2], CultureInfo.InvariantCulture);
            Easting = double.Parse(elements[3], NumberStyles.Float, CultureInfo.InvariantCulture);
            Northing = double.Parse(elements[4], NumberStyles.Float, CultureInfo.InvariantCulture);
            Elevation = double.Parse(elements[5], NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public TopoPoint(CogoPoint point)
        {
            Code = point.RawDescription;
            Number = point.PointNumber;
            Easting = point.Easting;
            Northing = point.Northing;
            Elevation = point.Elevation;
        }

        public string Code { get; }
        public uint Number { get; }
        public double Easting { get; }
        public double Northing { get; }
        public double Elevation { get; }

        /// <summary>
        /// The R format round-trips each double, so a written line, once split, parses back to the
        /// same values through the array constructor.
        /// </summary>
        public void WritePointEntities(StreamWriter sw) =>
            sw.WriteLine(string.Join("\t", "P", Code, Number, Easting.ToString("R", CultureInfo.InvariantCulture), Northing.ToString("R", CultureInfo.InvariantCulture), Elevation.ToString("R", CultureInfo.InvariantCulture)));
    }
}
