using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.SystemCE;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Microsoft.Win32;
using Toporail.Model.Common;
using Toporail.Model.Import;
using Toporail.Properties;

namespace Toporail.Import
{
    /// <summary>
    /// Reads an .xtr file into the import dialog's lists, and creates the ticked rows in the drawing.
    /// </summary>
    public static class ToporailImport
    {
        /// <summary>
        /// Asks for the file, starting in the folder last read from, and fills the model's lists.
        /// A file that cannot be read is reported and leaves the lists as they were.
        /// </summary>
        public static void ReadTopoRail(ImportModel model)
        {
            var openFileDialog = new OpenFileDialog { Filter = "*.xtr|*.xtr" };
            if (Directory.Exists(Settings1.Default.ImportDirectory)) openFileDialog.InitialDirectory = Settings1.Default.ImportDirectory;
            if (openFileDialog.ShowDialog() != true) return;

            Settings1.Default.ImportDirectory = Path.GetDirectoryName(openFileDialog.FileName);
            Settings1.Default.Save();
            try
            {
                var reader = new ToporailReader(openFileDialog.FileName);
                model.ImportPath = openFileDialog.FileName;
                model.AlignmentObjects = reader.AlignmentObjects;
                model.KilometerAlignmentObjects = reader.KilometerAlignmentObjects;
                model.PointObjects = reader.PointObjects;
            }
            catch (FormatException ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Toporail Import");
            }
        }

        /// <summary>
        /// Creates each ticked row as a rail alignment with its geometry, station equations, profile
        /// and cant, and gives it the "ToporailAlignment" set; kilometre rows also get their
        /// kilometre values. Both property set definitions are made first where the drawing lacks them.
        /// </summary>
        public static void CreateCivilObject(IEnumerable<TopoRailObject> alignmentObjects, PivotMethodType pivotMethod, AddhocCANTType cantType)
        {
            ToporailAlignmentExtendedDataProperties.AddProperties();
            KilometerAlignmentExtendedData.AddKilometerAlignmentProperties();
            foreach (TopoRailObject topoRailObject in alignmentObjects.Where(o => o.IsChecked))
            {
                ObjectId alignmentId = ObjectId.Null;
                TransactionHelper.Wrap(ta =>
                {
                    CivilDocument doc = CivilApplication.ActiveDocument;
                    ObjectId layerId = topoRailObject.AlignmentLayer.IsNull ? HostApplicationServices.WorkingDatabase.Clayer : (ObjectId)topoRailObject.AlignmentLayer;
                    alignmentId = Alignment.Create(doc, Alignment.GetNextUniqueName(topoRailObject.Name), ObjectId.Null, layerId,
                        CivilHelper.GetStyleId(doc.Styles.AlignmentStyles, topoRailObject.AlignmentStyle),
                        CivilHelper.GetStyleId(doc.Styles.LabelSetStyles.AlignmentLabelSetStyles, topoRailObject.AlignmentLabelSetStyle), AlignmentType.Rail);
                    Alignment alignment = (Alignment)ta.GetObject(alignmentId, OpenMode.ForWrite);
                    AddGeometry(alignment, topoRailObject);
                    TopoRailRecord first = topoRailObject.AlignmentRecords.FirstOrDefault(r => r.Tag != "J");
                    if (first != null) alignment.ReferencePointStation = first.Station;
                    foreach (TopoRailRecord equation in topoRailObject.AlignmentRecords.Where(r => r.Tag == "J"))
                    {
                        alignment.StationEquations.Add(equation.Station, equation.Values[2], StationEquationType.Increasing);
                    }

                    if (topoRailObject.ProfileRecords.Count != 0)
                    {
                        ObjectId profileId = Profile.CreateByLayout(alignment.Name, alignmentId, layerId,
                            CivilHelper.GetStyleId(doc.Styles.ProfileStyles, topoRailObject.ProfileStyle),
                            CivilHelper.GetStyleId(doc.Styles.LabelSetStyles.ProfileLabelSetStyles, topoRailObject.ProfileLabelStyle));
                        Profile profile = (Profile)ta.GetObject(profileId, OpenMode.ForWrite);
                        // All PVIs first: a curve is attached to a PVI with neighbours on both sides.
                        topoRailObject.ProfileRecords.ForEach(r => profile.PVIs.AddPVI(r.Station, r.Values[1]));
                        foreach (TopoRailRecord pvi in topoRailObject.ProfileRecords.Where(r => r.Tag == "V" && r.Values[2] != 0))
                        {
                            profile.Entities.AddFreeCircularCurveByPVIAndRadius(profile.PVIs.GetPVIAt(pvi.Station, pvi.Values[1]), pvi.Values[2]);
                        }
                    }

                    AddCant(alignment, topoRailObject.CantRecords, pivotMethod, cantType);
                });

                ToporailAlignmentExtendedDataProperties.Add(alignmentId, topoRailObject);
                if (topoRailObject.KilometerValues != null)
                {
                    KilometerAlignmentExtendedData.AddKilometerValues(alignmentId, topoRailObject.KilometerValues);
                }
            }
        }

        /// <summary>
        /// Creates the ticked groups' points with their code, style and label style, numbered as in
        /// the file; a point whose number the drawing already holds keeps the one the host gave it.
        /// </summary>
        public static void CreateCivilObject(List<TopoPointObject> pointObjects)
        {
            TransactionHelper.Wrap(ta =>
            {
                CivilDocument doc = CivilApplication.ActiveDocument;
                foreach (TopoPointObject pointObject in pointObjects.Where(p => p.IsChecked))
                {
                    foreach (TopoPoint point in pointObject.Points)
                    {
                        var cogoPoint = (CogoPoint)ta.GetObject(doc.CogoPoints.Add(new Point3d(point.Easting, point.Northing, point.Elevation), point.Code, true), OpenMode.ForWrite);
                        cogoPoint.StyleId = CivilHelper.GetStyleId(doc.Styles.PointStyles, pointObject.PointStyle);
                        cogoPoint.LabelStyleId = CivilHelper.GetStyleId(doc.Styles.LabelStyles.PointLabelStyles.LabelStyles, pointObject.LabelStyle);
                        try
                        {
                            cogoPoint.PointNumber = point.Number;
                        }
                        catch
                        {
                            Event.Log(Event.Type.Warning, "Toporail Import", $"Toporail Import found point number {point.Number} taken in the drawing; the point was imported as number {cogoPoint.PointNumber}.");
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Applies the cant records (station, cant in mm) as one user-defined cant curve with a
        /// critical station per record, pivoting as chosen. With AddhocCANTType.None no cant is applied.
        /// </summary>
        public static void AddCant(Alignment alignment, List<TopoRailRecord> cantRecords, PivotMethodType pivotMethod, AddhocCANTType cantType)
        {
            if (cantType == AddhocCANTType.None || cantRecords.Count == 0) return;

            CANTCurve curve = alignment.CANTCurves.AddUserDefinedCurve(cantRecords.First().Station, cantRecords.Last().Station);
            // By reflection and by name: hosts whose CANTCurve has no CantPivotMethod keep their own.
            PropertyInfo pivot = typeof(CANTCurve).GetProperty("CantPivotMethod");
            pivot?.SetValue(curve, Enum.Parse(pivot.PropertyType, pivotMethod.ToString()));
            foreach (TopoRailRecord record in cantRecords)
            {
                CANTCriticalStation station = curve.CANTCriticalStations.Add(record.Station, SuperelevationCriticalStationType.Manual, SuperelevationAttainmentRegionType.AllRegion);
                station.AppliedCANT = record.Values[1] / 1000;
                station.TransitionDescription = cantType.ToString();
            }
        }

        /// <summary>
        /// Lines and arcs are placed at their coordinates, clothoids from their start towards their
        /// PI; with tangency kept, each entity after the first is attached to the one before. An
        /// entity that cannot be built is logged with its station and left out.
        /// </summary>
        private static void AddGeometry(Alignment alignment, TopoRailObject topoRailObject)
        {
            AlignmentCurve previous = null;
            foreach (TopoRailRecord record in topoRailObject.AlignmentRecords.Where(r => r.Tag != "J"))
            {
                double[] v = record.Values;
                var start = new Point3d(v[2], v[3], 0);
                var end = new Point3d(v[4], v[5], 0);
                bool chained = topoRailObject.IsCheckedTangent && previous != null;
                try
                {
                    if (record.Tag == "L")
                    {
                        previous = chained ? alignment.Entities.AddFloatingLine(previous.EntityId, v[1]) : alignment.Entities.AddFixedLine(start, end);
                    }
                    else if (record.Tag == "C")
                    {
                        previous = chained ? alignment.Entities.AddFloatingCurve(previous.EntityId, Math.Abs(v[8]), v[1], CurveParamType.CurveLength, v[8] > 0)
                            : alignment.Entities.AddFixedCurve(start, end, Math.Abs(v[8]), v[8] > 0);
                    }
                    else
                    {
                        bool clockwise = (v[8] != 0 ? v[8] : v[9]) > 0;
                        previous = chained ? alignment.Entities.AddFloatSpiral(previous.EntityId, v[9].ToRadius(), v[1], clockwise, SpiralType.Clothoid)
                            : alignment.Entities.AddFixedSpiral(previous.EntityId, start, GetPIPoint(start, v[6], end, v[7]), v[8].ToRadius(), v[9].ToRadius(), v[1], clockwise, SpiralType.Clothoid);
                    }
                }
                catch
                {
                    Event.Log(Event.Type.Warning, "Toporail Import", "Toporail Import could not process the entity at station: " + record.Station);
                }
            }
        }

        /// <summary>
        /// Where the start and end tangents meet; directions are clockwise from north.
        /// </summary>
        private static Point3d GetPIPoint(Point3d start, double startDirection, Point3d end, double endDirection)
        {
            double x1 = Math.Sin(startDirection), y1 = Math.Cos(startDirection), x2 = Math.Sin(endDirection), y2 = Math.Cos(endDirection);
            double t = ((end.X - start.X) * y2 - (end.Y - start.Y) * x2) / (x1 * y2 - y1 * x2);
            return new Point3d(start.X + t * x1, start.Y + t * y1, 0);
        }
    }
}
