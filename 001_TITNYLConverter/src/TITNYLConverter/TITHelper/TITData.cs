using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Globalization;
using TITNYLConverter.CivilHelper;

namespace TITNYLConverter.TITHelper
{
    public class TITData
    {
        public GeometryRecord Geometry { get; set; }
        public CoordinateRecord Coordinates { get; set; }
     
        /// <summary>
        /// Uses the coordinate record's end chainage and the geometry record's start chainage,
        /// which must belong to the same segment; e.g. 100.000 to 250.500 gives 150.5.
        /// </summary>
        public double Length { get { return (this.Coordinates.EndChainage - this.Geometry.StartChainage); } }
        public bool IsAlreadyCreated { get; set; }
        public Autodesk.Civil.DatabaseServices.AlignmentEntity CivilAlignmentEntity { get; set; }

        public TITData()
        {

        }
        /// <summary>
        /// Pairs the geometry and coordinate records of one segment.
        /// </summary>
        public TITData(GeometryRecord geometryRecord, CoordinateRecord coordinates)
        {
            Geometry = geometryRecord;
            Coordinates = coordinates;
        }

    }

    /// <summary>
    /// Contains geometric data for TIT file segments.
    /// Fields in order: identifier, segment number, start chainage, radius at start, radius at end, transition parameter, reserved field. (Reserved field is filled with zero.)
    /// </summary>
    public class GeometryRecord
    {
        /// <summary>
        /// always 10
        /// </summary>
        public int Identifier { get; set; }
        /// <summary>
        /// Always a zero. When importing tit files in Civil3D the segment number is mostly 0 and Civil fixes the segmentnumbers in increments from the start.
        /// </summary>
        public double SegmentNumber { get; set; }
        /// <summary>
        /// Start point chainage of each segment. This is relative to the start of the Alignment, e.g. 0 for the start of the road.
        /// </summary>
        public double StartChainage { get; set; }
        /// <summary>
        /// Radius at the start of the segment. A positive value means clockwise arc, negative value means counterclockwise arc.
        /// </summary>
        public double RadiusStart { get; set; }
        /// <summary>
        /// Radius at the end of the segment. A positive value means clockwise arc, negative value means counterclockwise arc.
        /// </summary>
        public double RadiusEnd { get; set; }
        /// <summary>
        /// transition parameter (A, K, or √A) or zero for tangents and curves.
        /// </summary>
        public double TransitionParam { get; set; }
        /// <summary>
        /// Just a filler field with zero value.
        /// </summary>
        public double Reserved { get; set; }
        /// <summary>
        /// Check to see if the current segment is a curve. Curves have the same, but non-zero, value for RadiusStart and RadiusEnd.
        /// </summary>
        public bool IsCurve { get { return RadiusStart != 0 && RadiusStart == RadiusEnd; } }
        /// <summary>
        /// Check to see if current segment is a line. Lines have a zero value for both RadiusStart and RadiusEnd.
        /// </summary>
        public bool IsLine { get { return RadiusStart == 0 && RadiusEnd == 0; } }
        /// <summary>
        /// Check to see if current segment is a spiral. Spirals have different non-zero values for RadiusStart and RadiusEnd.
        /// </summary>
        public bool IsSpiral { get { return RadiusStart != RadiusEnd; } }
        /// <summary>
        /// Check to see if current segment is ClockWise
        /// </summary>
        public bool IsClockWise
        {
            get
            {
                // True when neither radius is negative, so a line (both zero) also counts as
                // clockwise; e.g. 0 to -300 is counterclockwise.
                if (!(this.RadiusStart < 0) && !(this.RadiusEnd < 0))
                {
                    return true;
                }
                return false;
            }
        }
        public double CivilStartRadius 
        {
            get 
            {
                // Civil takes an unsigned radius with infinity for a straight end, e.g. -250 gives
                // 250 and 0 gives positive infinity; direction comes from IsClockWise.
                if (this.RadiusStart != 0)
                {
                    return Math.Abs(this.RadiusStart);
                }
                return double.PositiveInfinity;
            }
        }
        public double CivilEndRadius
        {
            get
            {
                if (this.RadiusEnd != 0)
                {
                    return Math.Abs(this.RadiusEnd);
                }
                return double.PositiveInfinity;
            }
        }
        public GeometryRecord()
        {

        }
        /// <summary>
        /// SegmentNumber is left at 0 here.
        /// </summary>
        public GeometryRecord(double startStation, double StartRadius, double EndRadius, double transitionParam)
        {
            this.Identifier = 10;
            this.StartChainage = startStation;
            this.RadiusStart = StartRadius;
            this.RadiusEnd = EndRadius;
            this.TransitionParam = transitionParam;
            this.Reserved = 0;
        }
        public string ToString(int width)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            // Identifier is left-aligned in two characters, then six fields right-aligned to width
            // with three decimals; a value wider than width pushes later columns right.
            string Format = $"{{0,-{2}}}{{1,{width}:F3}}{{2,{width}:F3}}{{3,{width}:F3}}{{4,{width}:F3}}{{5,{width}:F3}}{{6,{width}:F3}}";
            // Invariant culture keeps '.' as the decimal separator on any system locale.
            return string.Format(ci, Format, this.Identifier, this.SegmentNumber, this.StartChainage, this.RadiusStart, this.RadiusEnd, this.TransitionParam, this.Reserved);
        }
    }
    /// <summary>
    /// Contains X, Y, and Chainage information for the start and end of segments in a TIT file.
    /// Fields in order: Identifier, Start Y, Start X, Finish Y, Finish X, End Chainage, (blank field).
    /// </summary>
    public class CoordinateRecord
    {
        /// <summary>
        /// always 10
        /// </summary>
        public int Identifier { get; set; }
        public double StartX { get; set; }
        public double StartY { get; set; }
        public double EndX { get; set; }
        public double EndY { get; set; }
        /// <summary>
        ///  Absolute chainage for the end of the segmenent. Since the chainages are absolute, and not relative, this means that the final stating chainage of one segment and the end chainage of the
        /// preceding segment will overlap.
        /// </summary>
        public double EndChainage { get; set; }
        /// <summary>
        /// Never set by the constructors, so it is written as 0.000.
        /// </summary>
        public double Reserved { get; set; }
        public Point3d StartPoint { get { return new Point3d(StartX, StartY, 0); } }
        public Point3d EndPoint { get { return new Point3d(EndX, EndY, 0); } }

        public CoordinateRecord()
        {

        }

        public CoordinateRecord(double startX, double startY, double endX, double endY, double endStation)
        {
            this.Identifier = 10;
            this.StartX = startX;
            this.StartY = startY;
            this.EndX = endX;
            this.EndY = endY;
            this.EndChainage = endStation;

        }
        public string ToString(int width)
        {
            var ci = CultureInfo.InvariantCulture;
            string Format = $"{{0,-{2}}}{{1,{width}:F3}}{{2,{width}:F3}}{{3,{width}:F3}}{{4,{width}:F3}}{{5,{width}:F3}}{{6,{width}:F3}}";
            // Y is written before X for both start and end, matching the field order in the class
            // summary.
            return string.Format(ci, Format, this.Identifier, this.StartY, this.StartX, this.EndY, this.EndX, this.EndChainage, this.Reserved);
        }
    }


}
