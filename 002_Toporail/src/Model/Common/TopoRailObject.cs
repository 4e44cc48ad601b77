using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;

namespace Toporail.Model.Common
{
    /// <summary>
    /// One alignment block of an .xtr file: read from the file for import, where it is a row of the
    /// import dialog, or built from an alignment for export. Horizontal geometry and station
    /// equations, profile and cant are kept as records in station order.
    /// </summary>
    public class TopoRailObject : HorizontalAlignment, INotifyPropertyChanged
    {
        private bool _isChecked;
        private bool _isCheckedTangent;
        private ObjectId<LayerTableRecord> _alignmentLayer;
        private string _alignmentStyle;
        private string _alignmentLabelSetStyle;
        private string _profileStyle;
        private string _profileLabelStyle;

        /// <summary>
        /// A block read from a file; rows start ticked for import.
        /// </summary>
        public TopoRailObject()
        {
            IsChecked = true;
        }

        public TopoRailObject(Alignment alignment)
        {
            Name = alignment.Name;
        }

        public string Name { get; set; }

        /// <summary>
        /// Set for a kilometre alignment (@KILB block), null otherwise.
        /// </summary>
        public KilometerValues KilometerValues { get; set; }

        public List<TopoRailRecord> AlignmentRecords { get; private set; } = new List<TopoRailRecord>();
        public List<TopoRailRecord> ProfileRecords { get; } = new List<TopoRailRecord>();
        public List<TopoRailRecord> CantRecords { get; } = new List<TopoRailRecord>();

        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Keep tangency: each entity after the first is attached to the end of the one before,
        /// rather than placed at the file's coordinates.
        /// </summary>
        public bool IsCheckedTangent
        {
            get { return _isCheckedTangent; }
            set { _isCheckedTangent = value; NotifyPropertyChanged(); }
        }

        public ObjectId<LayerTableRecord> AlignmentLayer
        {
            get { return _alignmentLayer; }
            set { _alignmentLayer = value; NotifyPropertyChanged(); }
        }

        public string AlignmentStyle
        {
            get { return _alignmentStyle; }
            set { _alignmentStyle = value; NotifyPropertyChanged(); }
        }

        public string AlignmentLabelSetStyle
        {
            get { return _alignmentLabelSetStyle; }
            set { _alignmentLabelSetStyle = value; NotifyPropertyChanged(); }
        }

        public string ProfileStyle
        {
            get { return _profileStyle; }
            set { _profileStyle = value; NotifyPropertyChanged(); }
        }

        public string ProfileLabelStyle
        {
            get { return _profileLabelStyle; }
            set { _profileLabelStyle = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Files a record read from the file under the part of the block it belongs to.
        /// </summary>
        public void Add(TopoRailRecord record)
        {
            switch (record.Tag)
            {
                case "L":
                case "C":
                case "S":
                case "J":
                    AlignmentRecords.Add(record);
                    break;
                case "V":
                case "H":
                    ProfileRecords.Add(record);
                    break;
                case "U":
                    CantRecords.Add(record);
                    break;
                default:
                    throw new FormatException($"Unknown record '{record.Tag}'.");
            }
        }

        public void AddAlignmentEntities(List<AlignmentCurve> entities) => AlignmentRecords.AddRange(entities.Select(ToRecord));

        public void AddAlignmentSubEntities(List<AlignmentSubEntity> subEntities) => AlignmentRecords.AddRange(subEntities.Select(ToRecord));

        public void SortAlignmentEntities() => AlignmentRecords = AlignmentRecords.OrderBy(r => r.Station).ToList();

        /// <summary>
        /// One PVI record per vertical curve and per tangent end that meets no curve.
        /// </summary>
        public void AddProfileEntities(List<ProfileEntity> entities)
        {
            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i] is ProfileCircular curve)
                {
                    ProfileRecords.Add(new TopoRailRecord("V", curve.PVIStation, curve.PVIElevation, curve.Radius));
                }
                else if (entities[i] is ProfileParabolaSymmetric parabola)
                {
                    // A symmetric parabola is written as the circular curve of its radius.
                    ProfileRecords.Add(new TopoRailRecord("V", parabola.PVIStation, parabola.PVIElevation, parabola.Radius));
                }
                else if (entities[i] is ProfileTangent tangent)
                {
                    if (i == 0) ProfileRecords.Add(new TopoRailRecord("V", tangent.StartStation, tangent.StartElevation, 0));
                    if (i == entities.Count - 1 || entities[i + 1] is ProfileTangent) ProfileRecords.Add(new TopoRailRecord("V", tangent.EndStation, tangent.EndElevation, 0));
                }
            }
        }

        /// <summary>
        /// The applied cant at each critical station of the alignment's cant curves, in mm.
        /// </summary>
        public void AddCANTEntities(Alignment alignment)
        {
            foreach (CANTCurve curve in alignment.CANTCurves)
            {
                CantRecords.AddRange(curve.CANTCriticalStations.Select(s => new TopoRailRecord("U", s.Station, s.AppliedCANT * 1000)));
            }
        }

        public void AddKilometerAlignmentEntities(List<AlignmentCurve> entities) => AddAlignmentEntities(entities);

        public void AddKilometerAlignmentSubEntities(List<AlignmentSubEntity> subEntities) => AddAlignmentSubEntities(subEntities);

        public void AddStationJumpEntities(StationEquationCollection stationEquations) =>
            AlignmentRecords.AddRange(stationEquations.Select(e => new TopoRailRecord("J", e.RawStationBack, e.StationBack, e.StationAhead)));

        public void SortKilometerAlignmentEntities() => SortAlignmentEntities();

        public void AddInitialHeights(Profile profile) => ProfileRecords.AddRange(profile.PVIs.Select(p => new TopoRailRecord("H", p.RawStation, p.Elevation)));

        public void WriteAlignmentEntities(StreamWriter sw)
        {
            sw.WriteLine($"A\t{Name}");
            AlignmentRecords.ForEach(sw.WriteLine);
        }

        public void WriteProfileEntities(StreamWriter sw) => ProfileRecords.ForEach(sw.WriteLine);

        public void WriteCANTEntities(StreamWriter sw) => CantRecords.ForEach(sw.WriteLine);

        public void WriteKilometerAlignmentEntities(StreamWriter sw)
        {
            WriteAlignmentEntities(sw);
            WriteProfileEntities(sw);
        }

        /// <summary>
        /// Lines, arcs and clothoids share one layout; radii are signed, positive turning right,
        /// and an infinite radius is written as 0.
        /// </summary>
        private static TopoRailRecord ToRecord(object entity)
        {
            switch (entity)
            {
                case AlignmentLine l: return Geometry("L", l.StartStation, l.Length, l.StartPoint, l.EndPoint, l.Direction, l.Direction);
                case AlignmentArc a: return Geometry("C", a.StartStation, a.Length, a.StartPoint, a.EndPoint, a.StartDirection, a.EndDirection, a.Clockwise ? a.Radius : -a.Radius);
                case AlignmentSpiral s: return Geometry("S", s.StartStation, s.Length, s.StartPoint, s.EndPoint, s.StartDirection, s.EndDirection, Signed(s.RadiusIn, s.Direction), Signed(s.RadiusOut, s.Direction));
                case AlignmentSubEntityLine l: return Geometry("L", l.StartStation, l.Length, l.StartPoint, l.EndPoint, l.Direction, l.Direction);
                case AlignmentSubEntityArc a: return Geometry("C", a.StartStation, a.Length, a.StartPoint, a.EndPoint, a.StartDirection, a.EndDirection, a.Clockwise ? a.Radius : -a.Radius);
                case AlignmentSubEntitySpiral s: return Geometry("S", s.StartStation, s.Length, s.StartPoint, s.EndPoint, s.StartDirection, s.EndDirection, Signed(s.RadiusIn, s.Direction), Signed(s.RadiusOut, s.Direction));
                default: throw new NotSupportedException($"No record for {entity.GetType().Name}.");
            }
        }

        private static TopoRailRecord Geometry(string tag, double station, double length, Point2d start, Point2d end, params double[] more) =>
            new TopoRailRecord(tag, new[] { station, length, start.X, start.Y, end.X, end.Y }.Concat(more).ToArray());

        private static double Signed(double radius, SpiralDirectionType direction) =>
            double.IsInfinity(radius) ? 0 : direction == SpiralDirectionType.DirectionRight ? radius : -radius;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
