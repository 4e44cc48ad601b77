// Stand-in for the host's Civil 3D layout profiles: only the members the add-ins call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>Named as the add-ins call it: Curve marks a PVI with a vertical curve.</summary>
    public enum ProfilePVIType { Tangent, Curve }

    public class Profile : Entity
    {
        private Profile(Alignment alignment)
        {
            PVIs = new ProfilePVICollection(alignment);
            Entities = new ProfileEntityCollection(PVIs);
        }

        public string Name { get; set; }
        public ProfilePVICollection PVIs { get; }
        public ProfileEntityCollection Entities { get; }

        /// <summary>An empty layout profile on the alignment, kept in model space.</summary>
        public static ObjectId CreateByLayout(string profileName, ObjectId alignmentId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId)
        {
            var database = alignmentId.Database ?? throw new ArgumentException("No alignment given.", nameof(alignmentId));
            var alignment = (Alignment)database.GetObject(alignmentId);
            var modelSpace = (BlockTableRecord)database.GetObject(((BlockTable)database.GetObject(database.BlockTableId))[BlockTableRecord.ModelSpace]);
            var id = modelSpace.AppendEntity(new Profile(alignment) { Name = profileName });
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

        /// <summary>The PVI nearest to the given station and elevation.</summary>
        public ProfilePVI GetPVIAt(double station, double elevation) =>
            items.OrderBy(p => Math.Pow(p.RawStation - station, 2) + Math.Pow(p.Elevation - elevation, 2)).First();

        public IEnumerator<ProfilePVI> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProfileEntity
    {
        public double StartStation { get; internal set; }
        public double EndStation { get; internal set; }
    }

    public class ProfileTangent : ProfileEntity
    {
        public double StartElevation { get; internal set; }
        public double EndElevation { get; internal set; }
    }

    /// <summary>A vertical curve on its PVI; its ends are where it meets the two grades.</summary>
    public class ProfileCircular : ProfileEntity
    {
        public double Radius { get; internal set; }
        public double PVIStation { get; internal set; }
        public double PVIElevation { get; internal set; }
    }

    /// <summary>The entities follow from the PVIs: tangents between them, shortened by the curves on them.</summary>
    public class ProfileEntityCollection : IEnumerable<ProfileEntity>
    {
        private readonly ProfilePVICollection pvis;

        internal ProfileEntityCollection(ProfilePVICollection pvis) { this.pvis = pvis; }

        public ProfileCircular AddFreeCircularCurveByPVIAndRadius(ProfilePVI pvi, double radius)
        {
            var curve = new ProfileCircular { Radius = radius };
            pvi.VerticalCurve = curve;
            pvi.PVIType = ProfilePVIType.Curve;
            return curve;
        }

        public IEnumerator<ProfileEntity> GetEnumerator()
        {
            var points = pvis.ToList();
            var entities = new List<ProfileEntity>();
            double station = points.FirstOrDefault()?.RawStation ?? 0, elevation = points.FirstOrDefault()?.Elevation ?? 0;
            for (int i = 1; i < points.Count; i++)
            {
                ProfilePVI previous = points[i - 1], pvi = points[i];
                double grade = (pvi.Elevation - previous.Elevation) / (pvi.RawStation - previous.RawStation), half = 0;
                double next = i < points.Count - 1 ? (points[i + 1].Elevation - pvi.Elevation) / (points[i + 1].RawStation - pvi.RawStation) : grade;
                if (pvi.VerticalCurve is ProfileCircular curve && i < points.Count - 1)
                {
                    half = curve.Radius * Math.Abs(next - grade) / 2;
                    (curve.PVIStation, curve.PVIElevation, curve.StartStation, curve.EndStation) = (pvi.RawStation, pvi.Elevation, pvi.RawStation - half, pvi.RawStation + half);
                }
                entities.Add(new ProfileTangent { StartStation = station, StartElevation = elevation, EndStation = pvi.RawStation - half, EndElevation = pvi.Elevation - grade * half });
                if (half > 0) entities.Add(pvi.VerticalCurve);
                station = pvi.RawStation + half;
                elevation = pvi.Elevation + next * half;
            }
            return entities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
