using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;

namespace Syleto.Import.TraHelper
{
    /// <summary>
    /// The element codes of a .TRA record's id.
    /// </summary>
    public enum TraEntityType
    {
        Line = 0,
        Arc = 1,
        Clothoid = 2,
        StationJump = 6
    }

    /// <summary>
    /// One 78-byte record of a .TRA file. The public fields are in file order: start and end
    /// radius (0 for infinite, positive turning right), X, Y, tangent angle, chainage, id (Int16),
    /// length, start and end cant (mm), c (Single). The other members only serve records built from
    /// an alignment.
    /// </summary>
    public class TrackRecord
    {
        public double startRadius;
        public double endRadius;
        public double X;
        public double Y;
        public double tangentAngle;
        public double chainage;
        public short id;
        public double length;
        public double startCant;
        public double endCant;
        public float c;

        public double RawStation { get; set; }
        public Point2d EndPoint { get; set; }
        public double EndDirection { get; set; }
        public double EndJumpedStation { get; set; }

        public TrackRecord()
        {
        }

        /// <summary>
        /// A station jump: chainage is the station back, length the jump to the station ahead.
        /// </summary>
        public TrackRecord(int id, double x, double y, double chainage, double length, double rawStation)
        {
            this.id = (short)id;
            X = x;
            Y = y;
            this.chainage = chainage;
            this.length = length;
            RawStation = rawStation;
        }

        /// <summary>
        /// The closing record, at the end of the last element.
        /// </summary>
        public TrackRecord(double startRadius, double endRadius, double x, double y, double tangentAngle, double chainage, int id)
        {
            this.startRadius = startRadius;
            this.endRadius = endRadius;
            X = x;
            Y = y;
            this.tangentAngle = tangentAngle;
            this.chainage = chainage;
            this.id = (short)id;
        }

        /// <summary>
        /// An element, with where it ends for the closing record and its raw station for sorting.
        /// </summary>
        public TrackRecord(double startRadius, double endRadius, double x, double y, double tangentAngle, double chainage, int id, double length, double startCant, double endCant,
            double rawStation, Point2d endPoint, double endDirection, double endJumpedStation) : this(startRadius, endRadius, x, y, tangentAngle, chainage, id)
        {
            this.length = length;
            this.startCant = startCant;
            this.endCant = endCant;
            RawStation = rawStation;
            EndPoint = endPoint;
            EndDirection = endDirection;
            EndJumpedStation = endJumpedStation;
        }

        public TraEntityType GetEntityType() => (TraEntityType)id;

        /// <summary>
        /// The id of a spiral of that kind; only clothoids have one.
        /// </summary>
        public static int GetSyletoSpiralID(SpiralType spiralType) =>
            spiralType == SpiralType.Clothoid ? (int)TraEntityType.Clothoid : throw new NotSupportedException($"No TRA element for a {spiralType} spiral.");
    }
}
