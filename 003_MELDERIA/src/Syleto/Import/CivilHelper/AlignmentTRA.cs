using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.SystemCE;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Syleto.Import.TraHelper;
using Toporail.Import;
using Toporail.Model.Common;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

namespace Syleto.Import.CivilHelper
{
    /// <summary>
    /// Builds a rail alignment from the records of a .TRA file: the header and closing records
    /// carry no element, each element ends where the next one (or the closing record) starts,
    /// station jumps become station equations, and the records' cant is applied as Toporail's
    /// import applies it.
    /// </summary>
    public class AlignmentTRA
    {
        public ObjectId civilAlignment { get; set; }

        public AlignmentTRA(ImportModel model)
        {
            if (model.TraData == null || model.TraData.Collection.Count < 2 || string.IsNullOrWhiteSpace(model.AlignmentName))
                return;

            List<TrackRecord> records = model.TraData.Collection.Skip(1).Take(model.TraData.Collection.Count - 2).ToList();
            List<TrackRecord> elements = records.Where(r => r.GetEntityType() != TraEntityType.StationJump).ToList();
            TrackRecord closing = model.TraData.Collection.Last();

            TransactionHelper.Wrap(ta =>
            {
                civilAlignment = Alignment.Create(Application.DocumentManager.MdiActiveDocument.GetCivilDocument(), Alignment.GetNextUniqueName(model.AlignmentName),
                    ObjectId.Null, model.AlignmentLayer, model.SelectedAlignmentStyle, model.SelectedlabelStyle, AlignmentType.Rail);
                Alignment alignment = (Alignment)ta.GetObject(civilAlignment, OpenMode.ForWrite);

                var created = new List<(AlignmentCurve Curve, TrackRecord Record)>();
                AlignmentCurve previous = null;
                for (int i = 0; i < elements.Count; i++)
                {
                    TrackRecord record = elements[i], next = i + 1 < elements.Count ? elements[i + 1] : closing;
                    var start = new Point3d(record.X, record.Y, 0);
                    var end = new Point3d(next.X, next.Y, 0);
                    try
                    {
                        if (record.GetEntityType() == TraEntityType.Line)
                        {
                            previous = alignment.Entities.AddFixedLine(start, end);
                        }
                        else if (record.GetEntityType() == TraEntityType.Arc)
                        {
                            previous = alignment.Entities.AddFixedCurve(start, end, Math.Abs(record.startRadius), record.startRadius > 0);
                        }
                        else
                        {
                            // The PI from the tangent angles, which are directions clockwise from
                            // north while GetPIPoint turns counter-clockwise from the X axis.
                            Point3d pi = GeometryHelper.GetPIPoint(start, Math.PI / 2 - record.tangentAngle, end, Math.PI / 2 - next.tangentAngle, record.length);
                            bool clockwise = (record.startRadius != 0 ? record.startRadius : record.endRadius) > 0;
                            previous = alignment.Entities.AddFixedSpiral(previous.EntityId, start, pi, record.startRadius.ToRadius(), record.endRadius.ToRadius(), record.length, clockwise, SpiralType.Clothoid);
                        }
                        created.Add((previous, record));
                    }
                    catch
                    {
                        Event.Log(Event.Type.Warning, "TRA/GRA Importer", "TRA Import could not process the element at station: " + record.chainage);
                    }
                }

                if (created.Count == 0)
                    return;

                // Stations are those of the reference alignment where the new one starts, when
                // asked for and found; otherwise the file's chainage and station jumps.
                if (model.UseStationFromReferencedAlignment && !model.ReferenceAlignment.IsNull)
                {
                    try
                    {
                        var reference = (Alignment)ta.GetObject(model.ReferenceAlignment, OpenMode.ForRead);
                        alignment.DistanceToAlignment(alignment.StartingStation, reference, out double distance, out double station);
                        // The reference's station as its equations number it, as the .GRA's chainages are.
                        alignment.ReferencePointStation = Station.Parse(reference.GetStationStringWithEquations(station), CultureInfo.InvariantCulture).Value;
                        model.IsStationAddedSuccessfully = true;
                    }
                    catch
                    {
                        Event.Log(Event.Type.Warning, "TRA/GRA Importer", "No station found on the reference alignment; the file's stations are used.");
                    }
                }
                if (!model.IsStationAddedSuccessfully)
                {
                    alignment.ReferencePointStation = elements.First().chainage;
                    // Added in order, so each jump's station back turns raw through the ones before;
                    // stations number onward after a jump back too.
                    foreach (TrackRecord jump in records.Where(r => r.GetEntityType() == TraEntityType.StationJump))
                    {
                        alignment.StationEquations.Add(ProfileHelper.GetRawStation(alignment, jump.chainage), jump.chainage + jump.length, StationEquationType.Increasing);
                    }
                }

                List<TopoRailRecord> cant = created.SelectMany(c => new[] { new TopoRailRecord("U", c.Curve.StartStation, c.Record.startCant), new TopoRailRecord("U", c.Curve.EndStation, c.Record.endCant) })
                    .GroupBy(r => Math.Round(r.Station, 6)).Select(g => g.First()).ToList();
                if (cant.Any(r => r.Values[1] != 0))
                {
                    ToporailImport.AddCant(alignment, cant, model.PivotMethod, model.CANTType);
                }
            });
        }
    }
}
