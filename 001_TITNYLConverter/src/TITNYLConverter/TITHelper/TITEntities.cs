using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TITNYLConverter.CivilHelper;

using CivilDb = Autodesk.Civil.DatabaseServices;

namespace TITNYLConverter.TITHelper
{
    /// <summary>
    /// Class to represent the *.TIT alignment file: one geometry line followed by one coordinate
    /// line per segment.
    /// </summary>
    public class TITEntities
    {
        /// <summary>
        /// Each field after the 2-character identifier is this wide. Fields may touch, so they are
        /// read by column.
        /// </summary>
        public const int FieldWidth = 11;

        // Segments in station order
        public List<TITData> Collection { get; } = new List<TITData>();
        // Name of the alignment
        public string Name { get; set; }
        // Start chainage of the first segment
        public double StartStation { get; set; }

        /// <summary>
        /// Reads a .TIT file. A line that is not a record of seven fields throws a FormatException
        /// naming the line.
        /// </summary>
        /// <param name="fileName">Path of the .TIT file</param>
        public TITEntities(string fileName)
        {
            Name = Path.GetFileNameWithoutExtension(fileName);

            var records = new List<double[]>();
            var lines = File.ReadAllLines(fileName);
            for (int i = 0; i < lines.Length; ++i)
            {
                if (!string.IsNullOrWhiteSpace(lines[i]))
                {
                    records.Add(ReadRecord(lines[i], i + 1));
                }
            }

            if (records.Count % 2 != 0)
                throw new FormatException($"The last segment of '{fileName}' has no coordinate line.");

            for (int i = 0; i < records.Count; i += 2)
            {
                double[] g = records[i], c = records[i + 1];
                var geometry = new GeometryRecord(g[2], g[3], g[4], g[5]) { Identifier = (int)g[0], SegmentNumber = g[1], Reserved = g[6] };
                // Y comes before X in the coordinate line.
                var coordinates = new CoordinateRecord(c[2], c[1], c[4], c[3], c[5]) { Identifier = (int)c[0], Reserved = c[6] };
                Collection.Add(new TITData(geometry, coordinates));
            }

            if (Collection.Count != 0)
                StartStation = Collection[0].Geometry.StartChainage;
        }

        /// <summary>
        /// Reads the alignment's lines, arcs and spirals in station order. Radii are signed as in
        /// GeometryRecord (positive clockwise, 0 for straight).
        /// </summary>
        /// <param name="alignmentId">ObjectId of Civil 3d alignment</param>
        public TITEntities(ObjectId alignmentId)
        {
            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    var alignment = (Alignment)ta.GetObject(alignmentId, OpenMode.ForRead);
                    this.Name = alignment.Name;
                    this.StartStation = alignment.StartingStation;

                    foreach (var entity in AlignmentHelper.GetSortedEntities(alignment.Entities))
                    {
                        var geometry = new GeometryRecord(entity.StartStation, 0, 0, 0);
                        if (entity is AlignmentArc arc)
                        {
                            var radius = arc.Clockwise ? arc.Radius : -arc.Radius;
                            geometry = new GeometryRecord(entity.StartStation, radius, radius, 0);
                        }
                        else if (entity is AlignmentSpiral spiral)
                        {
                            var sign = spiral.Direction == SpiralDirectionType.DirectionRight ? 1 : -1;
                            geometry = new GeometryRecord(entity.StartStation, SignedRadius(spiral.RadiusIn, sign), SignedRadius(spiral.RadiusOut, sign), spiral.A);
                        }

                        var coordinates = new CoordinateRecord(entity.StartPoint.X, entity.StartPoint.Y, entity.EndPoint.X, entity.EndPoint.Y, entity.EndStation);
                        this.Collection.Add(new TITData(geometry, coordinates));
                    }
                }
                catch (System.Exception ex)
                {
                    CivilDb.Event.Log(CivilDb.Event.Type.Error, "TIT Exporter", ex.Message);
                }
            }, false, false, false);
        }

        /// <summary>
        /// Writes out the .TIT file to the given folder. Nothing is written without segments, and
        /// errors are logged.
        /// </summary>
        public void WriteFile(string OutPutPath)
        {
            if (Collection.Count == 0)
                return;

            string filePath = Path.Combine(OutPutPath, this.Name + ".TIT");
            try
            {
                using (StreamWriter writer = new StreamWriter(filePath, append: false, encoding: Encoding.UTF8))
                {
                    foreach (var item in Collection)
                    {
                        writer.WriteLine(item.Geometry.ToString(FieldWidth));
                        writer.WriteLine(item.Coordinates.ToString(FieldWidth));
                    }
                }
                CivilDb.Event.Log(CivilDb.Event.Type.Information, "TIT Writer", $"TIT file successfully written to: {filePath}");
            }
            catch (Exception e)
            {
                CivilDb.Event.Log(CivilDb.Event.Type.Error, "TIT Writer", "Error writing TIT file: " + e.Message);
            }
        }

        // An infinite radius is written as 0, the TIT mark of a straight end.
        private static double SignedRadius(double radius, int sign) => double.IsInfinity(radius) ? 0 : sign * radius;

        private static double[] ReadRecord(string line, int lineNumber)
        {
            var values = new double[7];
            if (line.Length < 2 + 6 * FieldWidth || !int.TryParse(line.Substring(0, 2), out var identifier))
                throw new FormatException($"Line {lineNumber} is not a TIT record: '{line}'");
            values[0] = identifier;
            for (int i = 1; i < 7; ++i)
            {
                var field = line.Substring(2 + (i - 1) * FieldWidth, FieldWidth);
                if (!double.TryParse(field, NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    throw new FormatException($"Line {lineNumber} has no number in field {i + 1}: '{field}'");
            }
            return values;
        }
    }
}
