/*
 * Holds a horizontal track alignment as a list of track records, read from a binary TRA file or
 * built from a Civil 3D alignment, and writes them back in the same field order. The file
 * constructor reads 78-byte records until the stream ends. The alignment constructor works inside
 * one transaction. It adds a jump record for each station equation, plus a record for each element
 * and each sub-element with signed radii, scaled cants and equation-aware stations. It then sorts
 * by raw station, gives each jump the heading of the record before it, appends a closing record
 * and prepends a count header.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.SystemCE;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

#endregion

namespace Syleto.Import.TraHelper
{
    public class TraEntities
    {
        #region Properties

        /// <summary>
        /// From an alignment, this holds the header, then the sorted element and jump records, then
        /// the closing record.
        /// </summary>
        public List<TrackRecord> Collection { get; set; }
        public string Name { get; set; }

        #endregion
        #region Constructors

        /// <summary>
        /// Each record is six doubles, an Int16 id, three doubles and a Single, 78 bytes in all. A
        /// record whose read throws is not added, and any header or closing record in the file is
        /// read like any other record.
        /// </summary>
        public TraEntities(string fileName)
        {
            Name = Path.GetFileNameWithoutExtension(fileName);
            Collection = new List<TrackRecord>();
            using (Stream source = File.OpenRead(fileName))
            {
                using (BinaryReader reader = new BinaryReader(source))
                {

                    while (source.Position < source.Length)
                    {
                        try
                        {
                            TrackRecord trackrecord = new TrackRecord();
                            trackrecord.startRadius = reader.ReadDouble();
                            trackrecord.endRadius = reader.ReadDouble();
                            trackrecord.X = reader.ReadDouble();
                            trackrecord.Y = reader.ReadDouble();
                            trackrecord.tangentAngle = reader.ReadDouble();
                            trackrecord.chainage = reader.ReadDouble();
                            trackrecord.id = reader.ReadInt16();
                            trackrecord.length = reader.ReadDouble();
                            trackrecord.startCant = reader.ReadDouble();
                            trackrecord.endCant = reader.ReadDouble();
                            trackrecord.c = reader.ReadSingle();
                            Collection.Add(trackrecord);
                        }
                        catch { }
                    }

                }
            }
        }

        /// <summary>
        /// An error on one element or sub-element is logged and only that one is skipped. Any other
        /// error is caught by the outer catch and its message is logged.
        /// </summary>
        public TraEntities(ObjectId alignmentID)
        {
            Collection = new List<TrackRecord>();

            TransactionHelper.Wrap(t =>
            {
                try
                {
                    Alignment mainAlignment = (Alignment)t.GetObject(alignmentID, OpenMode.ForRead);
                    Name = mainAlignment.Name;
                    List<AlignmentCurve> curves = TITNYLConverter.CivilHelper.AlignmentHelper.GetSortedEntities(mainAlignment.Entities);

                    // Both the sorted element list and this sub-entity list are turned into
                    // records below with the same rules.
                    List<AlignmentSubEntity> subEntities = mainAlignment.GetSubEntities().ToList();
                    foreach (StationEquation sEquation in mainAlignment.StationEquations.ToList())
                    {
                        double equationRawStation = sEquation.RawStationBack;
                        // Each jump record sits at the alignment point of the equation's raw back
                        // station. It carries the back station and the ahead-minus-back
                        // difference, so back 1200 and ahead 1250 give 1200 and 50.
                        Point2d point = mainAlignment.PointLocation(equationRawStation);
                        mainAlignment.Entities.EntityAtStation(equationRawStation);
                        Collection.Add(new TrackRecord((int)TraEntityType.StationJump, point.X, point.Y, sEquation.StationBack, sEquation.StationAhead - sEquation.StationBack, equationRawStation));
                    }

                    // Start and end chainages are parsed from equation-aware station strings,
                    // while the raw start station is passed separately and drives the sort.
                    foreach (AlignmentCurve curve in curves)
                    {
                        try
                        {
                            Station sStation = Station.Parse(mainAlignment.GetStationStringWithEquations(curve.StartStation), CultureInfo.InvariantCulture);
                            Station eStation = Station.Parse(mainAlignment.GetStationStringWithEquations(curve.EndStation), CultureInfo.InvariantCulture);

                            // Cant stays 0 when the rail info or the query throws, so an alignment
                            // without cant still produces records.
                            double startCant = 0;
                            try
                            {
                                // AppliedCANT is multiplied by 1000; 0.15 becomes 150.
                                startCant = mainAlignment.RailAlignmentInfo.GetCantInfoAtStation(curve.StartStation).AppliedCANT * 1000;
                            }
                            catch { }

                            double endCant = 0;
                            try
                            {
                                endCant = mainAlignment.RailAlignmentInfo.GetCantInfoAtStation(curve.EndStation).AppliedCANT * 1000;
                            }
                            catch { }

                            if (curve is AlignmentLine line)
                            {
                                // Lines carry radius 0 at both ends and use their single direction
                                // as both the start and the end heading.
                                Collection.Add(new TrackRecord(0, 0, line.StartPoint.X, line.StartPoint.Y, line.Direction, sStation.Value, (int)TraEntityType.Line, line.Length, startCant, endCant, line.StartStation, line.EndPoint, line.Direction, eStation.Value));
                            }
                            else if (curve is AlignmentArc arc)
                            {
                                // Clockwise arcs keep a positive radius and counterclockwise arcs
                                // get a negative one; a counterclockwise radius of 400 becomes
                                // -400.
                                double radius = arc.Clockwise ? arc.Radius : -arc.Radius;
                                Collection.Add(new TrackRecord(radius, radius, arc.StartPoint.X, arc.StartPoint.Y, arc.StartDirection, sStation.Value, (int)TraEntityType.Arc, arc.Length, startCant, endCant, arc.StartStation, arc.EndPoint, arc.EndDirection, eStation.Value));
                            }
                            else if (curve is AlignmentSpiral spiral)
                            {
                                // Spirals take their id from their definition, while lines and
                                // arcs use the TraEntityType values.
                                int id = TrackRecord.GetSyletoSpiralID(spiral.SpiralDefinition);
                                // An infinite radius, the straight end of a spiral, is stored as 0
                                // and gets no sign.
                                double startRadius = Double.IsInfinity(spiral.RadiusIn) ? 0 : spiral.RadiusIn;
                                double endRadius = Double.IsInfinity(spiral.RadiusOut) ? 0 : spiral.RadiusOut;

                                // Finite radii are positive for right-hand spirals and negative
                                // otherwise. An infinite RadiusIn with a RadiusOut of 500, turning
                                // left, gives 0 and -500.
                                if (startRadius != 0) startRadius = spiral.Direction == SpiralDirectionType.DirectionRight ? spiral.RadiusIn : -spiral.RadiusIn;
                                if (endRadius != 0) endRadius = spiral.Direction == SpiralDirectionType.DirectionRight ? spiral.RadiusOut : -spiral.RadiusOut;
                                Collection.Add(new TrackRecord(startRadius, endRadius, spiral.StartPoint.X, spiral.StartPoint.Y, spiral.StartDirection, sStation.Value, id, spiral.Length, startCant, endCant, spiral.StartStation, spiral.EndPoint, spiral.EndDirection, eStation.Value));
                            }
                        }
                        catch (System.Exception ex)
                        {

                            // The failing element is logged with its entity id and skipped, and
                            // the loop goes on with the next one.
                            Event.Log(Event.Type.Error, "TRA/GRA Exporter", $"Entity ID = {curve.EntityId.ToString()}........{ex.Message}");
                        }
                    }






                    // Sub-entities follow the same rules for cant, radius sign and stations as the
                    // elements above, so their records have the same shape.
                    foreach (AlignmentSubEntity subEntity in subEntities)
                    {
                        try
                        {
                            Station sStation = Station.Parse(mainAlignment.GetStationStringWithEquations(subEntity.StartStation), CultureInfo.InvariantCulture);
                            Station eStation = Station.Parse(mainAlignment.GetStationStringWithEquations(subEntity.EndStation), CultureInfo.InvariantCulture);

                            double startCant = 0;
                            try
                            {
                                startCant = mainAlignment.RailAlignmentInfo.GetCantInfoAtStation(subEntity.StartStation).AppliedCANT * 1000;
                            }
                            catch { }
                            double endCant = 0;
                            try
                            {
                                endCant = mainAlignment.RailAlignmentInfo.GetCantInfoAtStation(subEntity.EndStation).AppliedCANT * 1000;
                            }
                            catch { }

                            if (subEntity is AlignmentSubEntityLine line)
                            {
                                Collection.Add(new TrackRecord(0, 0, line.StartPoint.X, line.StartPoint.Y, line.Direction, sStation.Value, (int)TraEntityType.Line, line.Length, startCant, endCant, line.StartStation, line.EndPoint, line.Direction, eStation.Value));
                            }
                            else if (subEntity is AlignmentSubEntityArc arc)
                            {
                                double radius = arc.Clockwise ? arc.Radius : -arc.Radius;

                                Collection.Add(new TrackRecord(radius, radius, arc.StartPoint.X, arc.StartPoint.Y, arc.StartDirection, sStation.Value, (int)TraEntityType.Arc, arc.Length, startCant, endCant, arc.StartStation, arc.EndPoint, arc.EndDirection, eStation.Value));
                            }
                            else if (subEntity is AlignmentSubEntitySpiral spiral)
                            {
                                int id = TrackRecord.GetSyletoSpiralID(spiral.SpiralDefinition);
                                double startRadius = Double.IsInfinity(spiral.RadiusIn) ? 0 : spiral.RadiusIn;
                                double endRadius = Double.IsInfinity(spiral.RadiusOut) ? 0 : spiral.RadiusOut;

                                if (startRadius != 0) startRadius = spiral.Direction == SpiralDirectionType.DirectionRight ? spiral.RadiusIn : -spiral.RadiusIn;
                                if (endRadius != 0) endRadius = spiral.Direction == SpiralDirectionType.DirectionRight ? spiral.RadiusOut : -spiral.RadiusOut;
                                Collection.Add(new TrackRecord(startRadius, endRadius, spiral.StartPoint.X, spiral.StartPoint.Y, spiral.StartDirection, sStation.Value, id, spiral.Length, startCant, endCant, spiral.StartStation, spiral.EndPoint, spiral.EndDirection, eStation.Value));
                            }
                        }
                        catch (System.Exception ex)
                        {

                            // A failing sub-entity is logged with its text form and skipped.
                            Event.Log(Event.Type.Error, "TRA/GRA Exporter", $"Entity = {subEntity}........{ex.Message}");
                        }
                    }

                    // Sorting by raw station places each jump record between the elements around
                    // it. The loop below depends on this order. Rounded, so that a jump, added
                    // first, stays ahead of the element that starts there (the sort is stable).
                    Collection = Collection.OrderBy(e => Math.Round(e.RawStation, 6)).ToList();
                    // Each jump record after index 0 takes as its tangent angle the end direction
                    // of the record just before it in raw-station order. A jump at index 0 keeps
                    // its own angle.
                    for (int i = 0; i <= Collection.Count() - 1; i++)
                    {
                        if (Collection[i].GetEntityType() == TraEntityType.StationJump && i != 0)
                        {
                            Collection[i].tangentAngle = Collection[i - 1].EndDirection;
                        }
                    }

                    // The closing record repeats the last non-jump record's radii and id, placed
                    // at its end point with its end direction and end chainage. With no such
                    // record, lastrecord is null and the outer catch logs the exception.
                    TrackRecord lastrecord = Collection.LastOrDefault(e => e.GetEntityType() != TraEntityType.StationJump);
                    Collection.Add(new TrackRecord(lastrecord.startRadius, lastrecord.endRadius, lastrecord.EndPoint.X, lastrecord.EndPoint.Y, lastrecord.EndDirection, lastrecord.EndJumpedStation, lastrecord.id));

                    // The count is taken after the closing record is added, minus one, so it
                    // leaves the closing record out. For example, three elements, one jump and the
                    // closing record give 4.
                    int count = Collection.Count() - 1;
                    // The header is a default record whose only set field is id, holding that
                    // count.
                    Collection = Collection.Prepend(new TrackRecord() { id = (short)count }).ToList();

                }
                catch (System.Exception ex)
                {

                    // Only the message is logged, and records added before the exception stay in
                    // Collection.
                    Event.Log(Event.Type.Error, "TRA/GRA Exporter", $"{ex.Message}");
                }



            });
        }


        #endregion
        #region Methods

        /// <summary>
        /// Writes the records, header and closing record included, as the file reader reads them,
        /// to Name.TRA in the folder. A failure is logged, not thrown.
        /// </summary>
        public void WriteFile(string OutPutPath)
        {
            // An empty collection creates no file.
            if (Collection.Count == 0)
                return;

            // The output name is Name, either the input file stem or the alignment name, with a
            // .TRA extension.
            string filePath = Path.Combine(OutPutPath, Name + ".TRA");
            try
            {
                // File.Create replaces any existing file of that name.
                using (BinaryWriter writer = new BinaryWriter(File.Create(filePath)))
                {
                    foreach (TrackRecord trackrecord in Collection)
                    {
                        // Fields are written in the same order the file constructor reads them.
                        writer.Write(trackrecord.startRadius);
                        writer.Write(trackrecord.endRadius);
                        writer.Write(trackrecord.X);
                        writer.Write(trackrecord.Y);
                        writer.Write(trackrecord.tangentAngle);
                        writer.Write(trackrecord.chainage);
                        writer.Write(trackrecord.id);
                        writer.Write(trackrecord.length);
                        writer.Write(trackrecord.startCant);
                        writer.Write(trackrecord.endCant);
                        writer.Write(trackrecord.c);
                    }
                }
                Event.Log(Event.Type.Information, "TRA/GRA Exporter", $"TRA file successfully written to: {filePath}");
            }
            catch (System.Exception ex)
            {
                Event.Log(Event.Type.Error, "TRA/GRA Exporter", "Error writing TRA file: " + ex.Message);
            }
        }

        #endregion
    }
}
