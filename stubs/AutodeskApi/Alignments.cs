// Stand-in for the host's Civil 3D alignments: only the members the add-ins call. Entities are
// computed from what the caller gives: directions are radians clockwise from north, spirals are
// clothoids. There is no solver: where the host would fit an entity, it is joined plainly to the
// given neighbours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>Named as the add-ins call it: HAlignment is the horizontal alignment root.</summary>
    public enum AlignmentType { Centerline, Offset, CurbReturn, Utility, Rail, HAlignment }

    public enum SpiralParamType { AValue, Length }

    public enum CurveParamType { CurveLength }

    public enum SpiralDirectionType { DirectionRight, DirectionLeft }

    public enum StationEquationType { Increasing, Decreasing }

    public class Alignment : Entity
    {
        private Point2d? referencePoint;

        internal Alignment()
        {
            Entities = new AlignmentEntityCollection(this);
            StationEquations = new StationEquationCollection();
        }

        public string Name { get; set; }
        public AlignmentType AlignmentType { get; private set; }
        public AlignmentEntityCollection Entities { get; }
        public StationEquationCollection StationEquations { get; }
        public CANTCurveCollection CANTCurves { get; } = new CANTCurveCollection();
        public ObjectId StyleId { get; set; }
        public ObjectId LabelStyleId { get; set; }
        public ObjectId LayerId { get; set; }
        internal List<ObjectId> ProfileIds { get; } = new List<ObjectId>();

        /// <summary>The station at ReferencePoint, which defaults to the start of the first entity added.</summary>
        public double ReferencePointStation { get; set; }

        public Point2d ReferencePoint
        {
            get => referencePoint ?? new Point2d();
            set => referencePoint = value;
        }

        public double StartingStation
        {
            get
            {
                // Stations run from the reference point; it is taken at the entity start nearest to it.
                var curves = Entities.Curves.ToList();
                if (curves.Count == 0 || referencePoint == null) return ReferencePointStation;
                double offset = 0, along = 0, nearest = double.MaxValue;
                foreach (var curve in curves)
                {
                    double distance = curve.StartPoint.GetDistanceTo(referencePoint.Value);
                    if (distance < nearest) { nearest = distance; offset = along; }
                    along += curve.Length;
                }
                return ReferencePointStation - offset;
            }
        }

        public double EndingStation => StartingStation + Entities.Curves.Sum(c => c.Length);

        public RailAlignmentInfo RailAlignmentInfo => new RailAlignmentInfo(this);

        /// <summary>The point at a raw station, offset to the right of the alignment.</summary>
        public void PointLocation(double station, double offset, ref double easting, ref double northing)
        {
            var curve = (AlignmentCurve)Entities.EntityAtStation(station);
            double distance = station - curve.StartStation, heading = curve.HeadingAt(distance);
            Point2d point = curve.PointAt(distance);
            easting = point.X + offset * Math.Cos(heading);
            northing = point.Y - offset * Math.Sin(heading);
        }

        /// <summary>The station as the equations number it, one within 1e-6 counted, shown as kilometres+metres to two decimals.</summary>
        public string GetStationStringWithEquations(double rawStation)
        {
            if (rawStation < StartingStation - 1e-6 || rawStation > EndingStation + 1e-6)
                throw new ArgumentException($"Station {rawStation} is off the alignment.", nameof(rawStation));
            double station = rawStation + StationEquations.Where(e => e.RawStationBack <= rawStation + 1e-6).Sum(e => e.StationAhead - e.StationBack);
            double metres = Math.Round(Math.Abs(station), 2);
            return (station < 0 ? "-" : "") + Math.Floor(metres / 1000).ToString(System.Globalization.CultureInfo.InvariantCulture) + "+"
                + (metres % 1000).ToString("000.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The distance from the point at a station of this alignment to the other alignment, and the station there.</summary>
        public void DistanceToAlignment(double stationOnThisAlignment, Alignment alignment, out double distanceToAlignment, out double stationOnAlignment)
        {
            double x = 0, y = 0;
            PointLocation(stationOnThisAlignment, 0, ref x, ref y);
            var point = new Point2d(x, y);
            Func<double, double> distanceAt = station =>
            {
                double e = 0, n = 0;
                alignment.PointLocation(station, 0, ref e, ref n);
                return point.GetDistanceTo(new Point2d(e, n));
            };
            const double step = 1;
            double best = alignment.StartingStation;
            for (double station = alignment.StartingStation; station <= alignment.EndingStation; station += step)
                if (distanceAt(station) < distanceAt(best)) best = station;
            double low = Math.Max(alignment.StartingStation, best - step), high = Math.Min(alignment.EndingStation, best + step);
            for (int i = 0; i < 60; i++)
            {
                double a = low + (high - low) / 3, b = high - (high - low) / 3;
                if (distanceAt(a) < distanceAt(b)) high = b; else low = a;
            }
            stationOnAlignment = (low + high) / 2;
            distanceToAlignment = distanceAt(stationOnAlignment);
        }

        public ObjectIdCollection GetProfileIds()
        {
            var ids = new ObjectIdCollection();
            ids.AddRange(ProfileIds);
            return ids;
        }

        internal void FirstEntityAdded(AlignmentCurve curve)
        {
            if (referencePoint == null) referencePoint = curve.StartPoint;
        }

        /// <summary>Adds the alignment to model space; the name must not be taken.</summary>
        public static ObjectId Create(CivilDocument document, string alignmentName, ObjectId siteId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId, AlignmentType alignmentType)
        {
            // document and siteId are not used in this stub; Civil 3D places the new alignment in
            // the given site.
            var database = HostApplicationServices.WorkingDatabase;
            if (AllIn(database).Any(a => a.Name == alignmentName))
                throw new ArgumentException($"An alignment named '{alignmentName}' exists.", nameof(alignmentName));
            var modelSpace = (BlockTableRecord)database.GetObject(((BlockTable)database.GetObject(database.BlockTableId))[BlockTableRecord.ModelSpace]);
            return modelSpace.AppendEntity(new Alignment { Name = alignmentName, AlignmentType = alignmentType, LayerId = layerId, StyleId = styleId, LabelStyleId = labelSetId });
        }

        /// <summary>The name itself when free, else the name with the first free number in brackets.</summary>
        public static string GetNextUniqueName(string baseName)
        {
            var names = new HashSet<string>(AllIn(HostApplicationServices.WorkingDatabase).Select(a => a.Name));
            string name = baseName;
            for (int i = 1; names.Contains(name); i++) name = $"{baseName} ({i})";
            return name;
        }

        private static IEnumerable<Alignment> AllIn(Database database) => database.ModelSpaceObjects.OfType<Alignment>();
    }

    public abstract class AlignmentEntity
    {
        internal readonly List<AlignmentSubEntity> SubEntities = new List<AlignmentSubEntity>();

        public int EntityId { get; internal set; }
        internal Alignment Alignment { get; set; }
        public int SubEntityCount => SubEntities.Count;
        public AlignmentSubEntity this[int index] => SubEntities[index];
    }

    /// <summary>A piece of a compound entity; its stations follow from where it lies in its entity.</summary>
    public abstract class AlignmentSubEntity
    {
        internal AlignmentCurve Parent { get; set; }
        internal double Offset { get; set; }
        public Point2d StartPoint { get; internal set; }
        public Point2d EndPoint { get; internal set; }
        public double Length { get; internal set; }
        public double StartStation => Parent.StartStation + Offset;
        public double EndStation => StartStation + Length;
    }

    public class AlignmentSubEntityLine : AlignmentSubEntity
    {
        public double Direction { get; internal set; }
    }

    public class AlignmentSubEntityArc : AlignmentSubEntity
    {
        public double Radius { get; internal set; }
        public bool Clockwise { get; internal set; }
        public double StartDirection { get; internal set; }
        public double EndDirection { get; internal set; }
    }

    public class AlignmentSubEntitySpiral : AlignmentSubEntity
    {
        /// <summary>
        /// SpiralDefinition is always Clothoid in this stub, here and on AlignmentSpiral, whatever
        /// spiral type the caller passed; Civil 3D reports the definition the spiral was built
        /// with.
        /// </summary>
        public SpiralType SpiralDefinition => SpiralType.Clothoid;
        public double RadiusIn { get; internal set; }
        public double RadiusOut { get; internal set; }
        public SpiralDirectionType Direction { get; internal set; }
        public double StartDirection { get; internal set; }
        public double EndDirection { get; internal set; }
    }

    public class StationEquation
    {
        internal StationEquationCollection Collection { get; set; }
        public double RawStationBack { get; internal set; }
        public double StationAhead { get; internal set; }
        public StationEquationType EquationType { get; internal set; }

        /// <summary>The station just before the equation, as the equations before it number it.</summary>
        public double StationBack => RawStationBack + Collection.TakeWhile(e => e != this).Sum(e => e.StationAhead - e.StationBack);
    }

    /// <summary>Station equations in raw station order.</summary>
    public class StationEquationCollection : IEnumerable<StationEquation>
    {
        private readonly List<StationEquation> items = new List<StationEquation>();

        public int Count => items.Count;

        public StationEquation Add(double rawStationBack, double stationAhead, StationEquationType equationType)
        {
            var equation = new StationEquation { Collection = this, RawStationBack = rawStationBack, StationAhead = stationAhead, EquationType = equationType };
            items.Insert(items.Count(e => e.RawStationBack <= rawStationBack), equation);
            return equation;
        }

        public IEnumerator<StationEquation> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A cant curve; its critical stations carry the applied cant.</summary>
    public class CANTCurve
    {
        public double StartStation { get; internal set; }
        public double EndStation { get; internal set; }
        public CantPivotMethodType CantPivotMethod { get; set; }
        public CANTCriticalStationCollection CANTCriticalStations { get; } = new CANTCriticalStationCollection();
    }

    public class CANTCurveCollection : IEnumerable<CANTCurve>
    {
        private readonly List<CANTCurve> items = new List<CANTCurve>();

        public int Count => items.Count;

        public CANTCurve AddUserDefinedCurve(double startStation, double endStation)
        {
            items.Add(new CANTCurve { StartStation = startStation, EndStation = endStation });
            return items[items.Count - 1];
        }

        public IEnumerator<CANTCurve> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The applied cant along the alignment, interpolated between the critical stations of its cant curves.</summary>
    public class RailAlignmentInfo
    {
        private readonly Alignment alignment;

        internal RailAlignmentInfo(Alignment alignment) { this.alignment = alignment; }

        public RailCANTInfo GetCantInfoAtStation(double station)
        {
            var stations = alignment.CANTCurves.Where(c => station >= c.StartStation - 1e-6 && station <= c.EndStation + 1e-6)
                .SelectMany(c => c.CANTCriticalStations).OrderBy(s => s.Station).ToList();
            if (stations.Count == 0) throw new ArgumentException($"No cant at station {station}.", nameof(station));
            CANTCriticalStation before = stations.LastOrDefault(s => s.Station <= station) ?? stations[0], after = stations.FirstOrDefault(s => s.Station >= station) ?? stations[stations.Count - 1];
            double share = after.Station - before.Station < 1e-9 ? 0 : (station - before.Station) / (after.Station - before.Station);
            return new RailCANTInfo { AppliedCANT = before.AppliedCANT + share * (after.AppliedCANT - before.AppliedCANT) };
        }
    }

    public struct RailCANTInfo
    {
        public double AppliedCANT { get; internal set; }
    }

    public class CANTCriticalStation
    {
        public double Station { get; set; }

        /// <summary>The cant in metres; the stand-in lets it be set.</summary>
        public double AppliedCANT { get; set; }
        public string TransitionDescription { get; set; }
    }

    public class CANTCriticalStationCollection : IEnumerable<CANTCriticalStation>
    {
        private readonly List<CANTCriticalStation> items = new List<CANTCriticalStation>();

        public CANTCriticalStation Add(double station, SuperelevationCriticalStationType stationType, SuperelevationAttainmentRegionType regionType)
        {
            items.Add(new CANTCriticalStation { Station = station });
            return items[items.Count - 1];
        }

        public IEnumerator<CANTCriticalStation> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>One piece of the alignment; curvature is signed, positive turning clockwise.</summary>
    public abstract class AlignmentCurve : AlignmentEntity
    {
        public Point2d StartPoint { get; internal set; }
        public Point2d EndPoint { get; internal set; }
        public double Length { get; internal set; }
        internal double StartHeading { get; set; }
        internal double EndHeading { get; set; }
        internal double StartCurvature { get; set; }
        internal double EndCurvature { get; set; }

        public double StartStation => Alignment.StartingStation + Alignment.Entities.Curves.TakeWhile(c => c != this).Sum(c => c.Length);
        public double EndStation => StartStation + Length;

        /// <summary>The heading at a distance along the entity: curvature changes linearly with length.</summary>
        internal double HeadingAt(double distance) => StartHeading + StartCurvature * distance + (EndCurvature - StartCurvature) * distance * distance / (2 * Length);

        internal Point2d PointAt(double distance) => Integrate(StartPoint, HeadingAt, distance);

        /// <summary>Walks the given distance from start along the headings, by Simpson's rule.</summary>
        internal static Point2d Integrate(Point2d start, Func<double, double> headingAt, double distance)
        {
            const int steps = 200;
            double x = 0, y = 0, h = distance / steps;
            for (int i = 0; i <= steps; i++)
            {
                double weight = i == 0 || i == steps ? 1 : i % 2 == 1 ? 4 : 2;
                x += weight * Math.Sin(headingAt(i * h));
                y += weight * Math.Cos(headingAt(i * h));
            }
            return new Point2d(start.X + x * h / 3, start.Y + y * h / 3);
        }
    }

    public class AlignmentLine : AlignmentCurve
    {
        public double Direction => StartHeading;
    }

    public class AlignmentArc : AlignmentCurve
    {
        public double Radius { get; internal set; }
        public bool Clockwise { get; internal set; }
        public double StartDirection => StartHeading;
        public double EndDirection => EndHeading;
    }

    public class AlignmentSpiral : AlignmentCurve
    {
        public double RadiusIn { get; internal set; }
        public double RadiusOut { get; internal set; }
        public double A { get; internal set; }
        public SpiralType SpiralDefinition => SpiralType.Clothoid;
        public SpiralDirectionType Direction { get; internal set; }
        public double StartDirection => StartHeading;
        public double EndDirection => EndHeading;
    }

    /// <summary>Spiral-spiral group between two tangents, joined plainly from one to the other by the line it is made of.</summary>
    public class AlignmentSCS : AlignmentCurve { }

    /// <summary>Spiral-spiral group between two curves, joined plainly from one to the other by the line it is made of.</summary>
    public class AlignmentSTS : AlignmentCurve { }

    public class AlignmentEntityCollection : IEnumerable<AlignmentEntity>
    {
        private readonly Alignment alignment;
        private readonly List<AlignmentCurve> items = new List<AlignmentCurve>();
        private int lastId;

        internal AlignmentEntityCollection(Alignment alignment) { this.alignment = alignment; }

        internal IEnumerable<AlignmentCurve> Curves => items;
        public int Count => items.Count;

        public AlignmentEntity EntityAtId(int entityId) =>
            items.FirstOrDefault(e => e.EntityId == entityId) ?? throw new ArgumentException($"No entity {entityId}.", nameof(entityId));

        public AlignmentEntity EntityAtStation(double station) =>
            items.FirstOrDefault(e => station >= e.StartStation - 1e-6 && station <= e.EndStation + 1e-6)
            ?? throw new ArgumentException($"Station {station} is off the alignment.", nameof(station));

        public void Remove(AlignmentEntity entity) => items.Remove((AlignmentCurve)entity);

        public AlignmentLine AddFixedLine(Point3d startPoint, Point3d endPoint) =>
            AddFixed(Line(new Point2d(startPoint.X, startPoint.Y), new Point2d(endPoint.X, endPoint.Y)));

        /// <summary>The minor arc of the given radius from start to end.</summary>
        public AlignmentArc AddFixedCurve(Point3d startPoint, Point3d endPoint, double radius, bool isClockwise)
        {
            double dx = endPoint.X - startPoint.X, dy = endPoint.Y - startPoint.Y, chord = Math.Sqrt(dx * dx + dy * dy);
            double sweep = 2 * Math.Asin(Math.Min(1, chord / (2 * radius))), heading = Math.Atan2(dx, dy), turn = isClockwise ? 1 : -1;
            return AddFixed(new AlignmentArc
            {
                StartPoint = new Point2d(startPoint.X, startPoint.Y),
                EndPoint = new Point2d(endPoint.X, endPoint.Y),
                Length = radius * sweep,
                Radius = radius,
                Clockwise = isClockwise,
                StartHeading = heading - turn * sweep / 2,
                EndHeading = heading + turn * sweep / 2,
                StartCurvature = turn / radius,
                EndCurvature = turn / radius,
            });
        }

        /// <summary>Starts at startPoint heading to the PI; the host would fit it to the PI instead.</summary>
        public AlignmentSpiral AddFixedSpiral(int previousEntityId, Point3d startPoint, Point3d piPoint, double radiusIn, double radiusOut, double length, bool isClockwise, SpiralType spiralType)
        {
            var spiral = Spiral(new Point2d(startPoint.X, startPoint.Y), Math.Atan2(piPoint.X - startPoint.X, piPoint.Y - startPoint.Y), radiusIn, radiusOut, length, isClockwise);
            return Insert(items.IndexOf(Curve(previousEntityId)) + 1, spiral);
        }

        /// <summary>Ends where the next entity starts, from the given radius to the next entity's.</summary>
        public AlignmentSpiral AddFloatSpiral(double radius, double length, int nextEntityId, bool isClockwise, SpiralType spiralType)
        {
            var next = Curve(nextEntityId);
            var spiral = Spiral(new Point2d(), 0, radius, Radius(next.StartCurvature), length, isClockwise);
            spiral = Spiral(new Point2d(), next.StartHeading - spiral.EndHeading, radius, Radius(next.StartCurvature), length, isClockwise);
            spiral.StartPoint = new Point2d(next.StartPoint.X - spiral.EndPoint.X, next.StartPoint.Y - spiral.EndPoint.Y);
            spiral.EndPoint = next.StartPoint;
            return Insert(items.IndexOf(next), spiral);
        }

        /// <summary>Starts where the previous entity ends, from its radius to the given one.</summary>
        public AlignmentSpiral AddFloatSpiral(int previousEntityId, double radius, double length, bool isClockwise, SpiralType spiralType)
        {
            var previous = Curve(previousEntityId);
            var spiral = Spiral(previous.EndPoint, previous.EndHeading, Radius(previous.EndCurvature), radius, length, isClockwise);
            return Insert(items.IndexOf(previous) + 1, spiral);
        }

        /// <summary>An arc of the given length, tangent to the end of the previous entity.</summary>
        public AlignmentArc AddFloatingCurve(int previousEntityId, double radius, double paramValue, CurveParamType paramType, bool isClockwise)
        {
            var previous = Curve(previousEntityId);
            double turn = isClockwise ? 1 : -1, sweep = paramValue / radius, heading = previous.EndHeading + turn * sweep / 2, chord = 2 * radius * Math.Sin(sweep / 2);
            var end = new Point2d(previous.EndPoint.X + chord * Math.Sin(heading), previous.EndPoint.Y + chord * Math.Cos(heading));
            return Insert(items.IndexOf(previous) + 1, new AlignmentArc
            {
                StartPoint = previous.EndPoint,
                EndPoint = end,
                Length = paramValue,
                Radius = radius,
                Clockwise = isClockwise,
                StartHeading = previous.EndHeading,
                EndHeading = previous.EndHeading + turn * sweep,
                StartCurvature = turn / radius,
                EndCurvature = turn / radius,
            });
        }

        public AlignmentLine AddFloatingLine(double length, int nextEntityId)
        {
            var next = Curve(nextEntityId);
            var start = new Point2d(next.StartPoint.X - length * Math.Sin(next.StartHeading), next.StartPoint.Y - length * Math.Cos(next.StartHeading));
            return Insert(items.IndexOf(next), Line(start, next.StartPoint));
        }

        public AlignmentLine AddFloatingLine(int previousEntityId, double length)
        {
            var previous = Curve(previousEntityId);
            var end = new Point2d(previous.EndPoint.X + length * Math.Sin(previous.EndHeading), previous.EndPoint.Y + length * Math.Cos(previous.EndHeading));
            return Insert(items.IndexOf(previous) + 1, Line(previous.EndPoint, end));
        }

        /// <summary>
        /// The spiral parameters, isGreaterThan180 and spiralType are ignored in this stub; Civil
        /// 3D builds the two spirals from them.
        /// </summary>
        public AlignmentSCS AddFreeSSBetweenTangents(int previousEntityId, int nextEntityId, double spiral1Param, double spiral2Param, SpiralParamType spiralParamType, bool isGreaterThan180, SpiralType spiralType) =>
            Join(new AlignmentSCS(), previousEntityId, nextEntityId);

        public AlignmentSTS AddFreeSSBetweenCurves(int previousEntityId, int nextEntityId, double spiralRatio, SpiralParamType spiralParamType, SpiralType spiralType) =>
            Join(new AlignmentSTS(), previousEntityId, nextEntityId);

        public IEnumerator<AlignmentEntity> GetEnumerator() => items.Cast<AlignmentEntity>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private AlignmentCurve Curve(int entityId) => (AlignmentCurve)EntityAtId(entityId);

        private static double Radius(double curvature) => curvature == 0 ? double.PositiveInfinity : 1 / Math.Abs(curvature);

        private T Join<T>(T group, int previousEntityId, int nextEntityId) where T : AlignmentCurve
        {
            AlignmentCurve previous = Curve(previousEntityId), next = Curve(nextEntityId);
            group.StartPoint = previous.EndPoint;
            group.EndPoint = next.StartPoint;
            group.Length = previous.EndPoint.GetDistanceTo(next.StartPoint);
            group.StartHeading = previous.EndHeading;
            group.EndHeading = next.StartHeading;
            var line = Line(group.StartPoint, group.EndPoint);
            group.SubEntities.Add(new AlignmentSubEntityLine { Parent = group, StartPoint = line.StartPoint, EndPoint = line.EndPoint, Length = line.Length, Direction = line.Direction });
            return Insert(items.IndexOf(previous) + 1, group);
        }

        /// <summary>A fixed entity goes after the one it starts from, before the one it ends at, or last.</summary>
        private T AddFixed<T>(T curve) where T : AlignmentCurve
        {
            int after = items.FindIndex(e => e.EndPoint.GetDistanceTo(curve.StartPoint) < 1e-6);
            int before = items.FindIndex(e => e.StartPoint.GetDistanceTo(curve.EndPoint) < 1e-6);
            return Insert(after >= 0 ? after + 1 : before >= 0 ? before : items.Count, curve);
        }

        private T Insert<T>(int index, T curve) where T : AlignmentCurve
        {
            curve.EntityId = ++lastId;
            curve.Alignment = alignment;
            items.Insert(index, curve);
            if (items.Count == 1) alignment.FirstEntityAdded(curve);
            return curve;
        }

        private static AlignmentLine Line(Point2d start, Point2d end) => new AlignmentLine
        {
            StartPoint = start,
            EndPoint = end,
            Length = start.GetDistanceTo(end),
            StartHeading = Math.Atan2(end.X - start.X, end.Y - start.Y),
            EndHeading = Math.Atan2(end.X - start.X, end.Y - start.Y),
        };

        /// <summary>A clothoid: curvature changes linearly with length, integrated by Simpson's rule.</summary>
        private static AlignmentSpiral Spiral(Point2d start, double heading, double radiusIn, double radiusOut, double length, bool isClockwise)
        {
            double turn = isClockwise ? 1 : -1, k0 = turn / radiusIn, k1 = turn / radiusOut;
            Func<double, double> headingAt = s => heading + k0 * s + (k1 - k0) * s * s / (2 * length);
            return new AlignmentSpiral
            {
                StartPoint = start,
                EndPoint = AlignmentCurve.Integrate(start, headingAt, length),
                Length = length,
                RadiusIn = radiusIn,
                RadiusOut = radiusOut,
                A = Math.Sqrt(length / Math.Abs(k1 - k0)),
                Direction = isClockwise ? SpiralDirectionType.DirectionRight : SpiralDirectionType.DirectionLeft,
                StartHeading = heading,
                EndHeading = headingAt(length),
                StartCurvature = k0,
                EndCurvature = k1,
            };
        }
    }
}
