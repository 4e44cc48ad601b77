// Stand-in for the host's Civil 3D layout profiles: only the members the add-ins call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>Named as the add-ins call it: Curve marks a PVI with a vertical curve.</summary>
    public enum ProfilePVIType { Tangent, Curve }

    public enum VerticalCurveType { Sag, Crest }

    public enum ProfileType { EG, FG }

    public class Profile : Entity
    {
        private Profile(Alignment alignment)
        {
            AlignmentId = alignment.ObjectId;
            PVIs = new ProfilePVICollection(alignment);
            Entities = new ProfileEntityCollection(PVIs);
        }

        public string Name { get; set; }
        public ProfileType ProfileType { get; private set; }
        public ObjectId AlignmentId { get; }
        public ProfilePVICollection PVIs { get; }
        public ProfileEntityCollection Entities { get; }
        public double StartingStation => PVIs.First().RawStation;
        public double EndingStation => PVIs.Last().RawStation;

        /// <summary>The elevation on the tangents, or on a vertical curve as a parabola through its ends.</summary>
        public double ElevationAt(double station)
        {
            foreach (var entity in Entities.Where(e => station >= e.StartStation - 1e-6 && station <= e.EndStation + 1e-6))
            {
                if (entity is ProfileTangent tangent)
                    return tangent.StartElevation + (tangent.EndElevation - tangent.StartElevation) * (station - tangent.StartStation) / (tangent.EndStation - tangent.StartStation);
                // A circular curve is evaluated on the same parabola in this stub, where Civil 3D
                // follows the circular arc.
                var curve = (ProfileVerticalCurve)entity;
                double along = station - curve.StartStation, sign = curve.CurveType == VerticalCurveType.Sag ? 1 : -1;
                return curve.StartElevation + curve.GradeIn * along + sign * along * along / (2 * curve.Radius);
            }
            throw new ArgumentException($"Station {station} is off the profile.", nameof(station));
        }

        /// <summary>An empty layout profile on the alignment, kept in model space.</summary>
        public static ObjectId CreateByLayout(string profileName, ObjectId alignmentId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId)
        {
            var database = alignmentId.Database ?? throw new ArgumentException("No alignment given.", nameof(alignmentId));
            var alignment = (Alignment)database.GetObject(alignmentId);
            var modelSpace = (BlockTableRecord)database.GetObject(((BlockTable)database.GetObject(database.BlockTableId))[BlockTableRecord.ModelSpace]);
            // The layer, style and label set ids are ignored in this stub, where Civil 3D gives
            // the new profile that layer, style and label set.
            var id = modelSpace.AppendEntity(new Profile(alignment) { Name = profileName, ProfileType = ProfileType.FG });
            alignment.ProfileIds.Add(id);
            return id;
        }
    }

    public class ProfilePVI
    {
        public double RawStation { get; internal set; }
        public double Elevation { get; internal set; }
        public ProfilePVIType PVIType { get; internal set; }
        public ProfileEntity VerticalCurve { get; internal set; }
    }

    /// <summary>PVIs in station order; each must lie within the alignment's station range.</summary>
    public class ProfilePVICollection : IEnumerable<ProfilePVI>
    {
        private readonly Alignment alignment;
        private readonly List<ProfilePVI> items = new List<ProfilePVI>();

        internal ProfilePVICollection(Alignment alignment) { this.alignment = alignment; }

        public ProfilePVI AddPVI(double station, double elevation)
        {
            if (station < alignment.StartingStation - 1e-6 || station > alignment.EndingStation + 1e-6)
                throw new ArgumentException($"Station {station} is off the alignment.", nameof(station));
            var pvi = new ProfilePVI { RawStation = station, Elevation = elevation };
            items.Insert(items.Count(p => p.RawStation <= station), pvi);
            return pvi;
        }

        public int Count => items.Count;
        public ProfilePVI this[int index] => items[index];

        /// <summary>The PVI nearest to the given station and elevation.</summary>
        public ProfilePVI GetPVIAt(double station, double elevation) =>
            items.OrderBy(p => Math.Pow(p.RawStation - station, 2) + Math.Pow(p.Elevation - elevation, 2)).First();

        public IEnumerator<ProfilePVI> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProfileEntity
    {
        public virtual double StartStation { get; internal set; }
        public virtual double EndStation { get; internal set; }
        public virtual double StartElevation { get; internal set; }
    }

    public class ProfileTangent : ProfileEntity
    {
        public double EndElevation { get; internal set; }
    }

    /// <summary>
    /// The stand-in's own base of both kinds of vertical curve, which have one shape here: on its PVI,
    /// its ends where it meets the grades to the PVIs beside it, of the radius at the PVI.
    /// </summary>
    public abstract class ProfileVerticalCurve : ProfileEntity
    {
        internal ProfilePVI PVI { get; set; }
        internal ProfilePVICollection PVIs { get; set; }
        public double Radius { get; internal set; }
        public double PVIStation => PVI.RawStation;
        public double PVIElevation => PVI.Elevation;
        public override double StartStation => PVIStation - Half;
        public override double EndStation => PVIStation + Half;
        public override double StartElevation => PVIElevation - GradeIn * Half;
        internal double EndElevation => PVIElevation + GradeOut * Half;
        public VerticalCurveType CurveType => GradeOut < GradeIn ? VerticalCurveType.Crest : VerticalCurveType.Sag;
        internal double GradeIn => Grade(-1);
        internal double GradeOut => Grade(1);
        private double Half => Radius * Math.Abs(GradeOut - GradeIn) / 2;

        private double Grade(int side)
        {
            var points = PVIs.ToList();
            ProfilePVI other = points[points.IndexOf(PVI) + side];
            return (other.Elevation - PVI.Elevation) / (other.RawStation - PVI.RawStation);
        }
    }

    public class ProfileCircular : ProfileVerticalCurve
    {
    }

    public class ProfileParabolaSymmetric : ProfileVerticalCurve
    {
    }

    /// <summary>The entities follow from the PVIs: tangents between them, shortened by the curves on them.</summary>
    public class ProfileEntityCollection : IEnumerable<ProfileEntity>
    {
        private readonly ProfilePVICollection pvis;

        internal ProfileEntityCollection(ProfilePVICollection pvis) { this.pvis = pvis; }

        public ProfileCircular AddFreeCircularCurveByPVIAndRadius(ProfilePVI pvi, double radius)
        {
            var curve = new ProfileCircular { Radius = radius, PVI = pvi, PVIs = pvis };
            pvi.VerticalCurve = curve;
            pvi.PVIType = ProfilePVIType.Curve;
            return curve;
        }

        /// <summary>A parabola of the given length on the PVI, whose radius follows from the grades beside it.</summary>
        public ProfileParabolaSymmetric AddFreeSymmetricParabolaByPVIAndCurveLength(ProfilePVI pvi, double curveLength)
        {
            var curve = new ProfileParabolaSymmetric { PVI = pvi, PVIs = pvis };
            curve.Radius = curveLength / Math.Abs(curve.GradeOut - curve.GradeIn);
            pvi.VerticalCurve = curve;
            pvi.PVIType = ProfilePVIType.Curve;
            return curve;
        }

        /// <summary>A tangent between two points: the stand-in adds a PVI at the one that has none.</summary>
        public ProfileTangent AddFixedTangent(Point2d startPoint, Point2d endPoint)
        {
            foreach (var point in new[] { startPoint, endPoint }.Where(p => !pvis.Any(v => Math.Abs(v.RawStation - p.X) < 1e-6)))
                pvis.AddPVI(point.X, point.Y);
            // The tangent returned carries only its stations, with its elevations left at 0, and
            // it is not among the entities enumerated later; Civil 3D's tangent runs between the
            // two given points.
            return new ProfileTangent { StartStation = Math.Min(startPoint.X, endPoint.X), EndStation = Math.Max(startPoint.X, endPoint.X) };
        }

        public IEnumerator<ProfileEntity> GetEnumerator()
        {
            var points = pvis.ToList();
            var entities = new List<ProfileEntity>();
            for (int i = 1; i < points.Count; i++)
            {
                var previous = i > 1 ? points[i - 1].VerticalCurve as ProfileVerticalCurve : null;
                var curve = i < points.Count - 1 ? points[i].VerticalCurve as ProfileVerticalCurve : null;
                entities.Add(new ProfileTangent
                {
                    StartStation = previous?.EndStation ?? points[i - 1].RawStation,
                    StartElevation = previous?.EndElevation ?? points[i - 1].Elevation,
                    EndStation = curve?.StartStation ?? points[i].RawStation,
                    EndElevation = curve?.StartElevation ?? points[i].Elevation,
                });
                if (curve != null) entities.Add(curve);
            }
            return entities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
