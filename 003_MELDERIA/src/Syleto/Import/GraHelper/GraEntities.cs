/*
 * Holds a vertical alignment as a list of gradient records, read from a binary GRA file or built
 * from a Civil 3D profile, and writes them back in the same binary layout. The file constructor
 * reads 36-byte records (four doubles and an Int32) one after another until the stream ends. The
 * profile constructor works inside one transaction. It builds records from the alignment's station
 * equations and the profile's PVIs, sorts them by raw station and puts a count header in front.
 * WriteFile uses Name and Collection as the constructor left them.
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

namespace Syleto.Import.GraHelper
{
    /// <summary>
    /// Fields are in file order: chainage, height, radius, tangentLength, pointIndex. RawStation is
    /// used only to order records built from a profile.
    /// </summary>
    public class GradientRecord
    {
        /// <summary>
        /// Station as written to the file. From a profile this is the equation-adjusted station,
        /// not the raw one.
        /// </summary>
        public double chainage;
        public double height;
        /// <summary>
        /// Signed vertical curve radius: 0 for tangent PVIs, equation records and the header;
        /// negative for crest curves; positive otherwise.
        /// </summary>
        public double radius;
        public double tangentLength;
        /// <summary>
        /// From a profile, this is nonzero only on the back record of a station equation: 1000 when
        /// the station jumps forward, 10000 otherwise.
        /// </summary>
        public int pointIndex;

        /// <summary>
        /// No file code reads or writes this, so a record read from a file keeps 0 here.
        /// </summary>
        public double RawStation { get; set; }

        public GradientRecord()
        {
        }

        /// <summary>
        /// Parameters fill chainage, height, radius, tangentLength and pointIndex in order;
        /// rawstation sets RawStation.
        /// </summary>
        public GradientRecord(double jumpedStation, double elevation, double Radius, double tangentlength, int pointindex,double rawstation)
        {
            this.chainage = jumpedStation;
            this.height = elevation;
            this.radius = Radius;
            this.tangentLength = tangentlength;
            this.pointIndex = pointindex;
            RawStation = rawstation;
        }

        /// <summary>
        /// Each field is printed with invariant culture and followed by two spaces, so 1234.5
        /// prints with a dot on any machine locale.
        /// </summary>
        public override string ToString() => $"{chainage.ToString(CultureInfo.InvariantCulture)}  {height.ToString(CultureInfo.InvariantCulture)}  {radius.ToString(CultureInfo.InvariantCulture)}  {(tangentLength).ToString(CultureInfo.InvariantCulture)}  {pointIndex.ToString(CultureInfo.InvariantCulture)}  ";


    }

    public class GraEntities
    {
        #region Properties

        /// <summary>
        /// From a profile, the header comes first. From a file, records stay in file order and any
        /// header is kept as an ordinary record.
        /// </summary>
        public List<GradientRecord> Collection { get; set; }
        public string Name { get; set; }

        #endregion
        #region Constructors

        /// <summary>
        /// Reads records one after another until the position reaches the stream length. A record
        /// whose read throws partway is swallowed and not added.
        /// </summary>
        public GraEntities(string fileName)
        {
            Name = Path.GetFileNameWithoutExtension(fileName);
            Collection = new List<GradientRecord>();
            // GetFileNameWithoutExtension returns null only for a null path, so a null fileName
            // leaves an empty collection and opens nothing.
            if (Name == null) return;
            using (Stream source = File.OpenRead(fileName))
            {
                using (BinaryReader reader = new BinaryReader(source))
                {
                    while (source.Position < source.Length)
                    {
                        try
                        {
                            GradientRecord gradientrecord = new GradientRecord();
                            gradientrecord.chainage = reader.ReadDouble();
                            gradientrecord.height = reader.ReadDouble();
                            gradientrecord.radius = reader.ReadDouble();
                            gradientrecord.tangentLength = reader.ReadDouble();
                            gradientrecord.pointIndex = reader.ReadInt32();

                            Collection.Add(gradientrecord);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// If anything inside the transaction throws, the collection ends up empty and the message
        /// is logged.
        /// </summary>
        public GraEntities(ObjectId ProfileID)
        {
            Collection = new List<GradientRecord>();

            TransactionHelper.Wrap(t =>
            {
                try
                {





                    Profile mainProfile = (Profile)t.GetObject(ProfileID, OpenMode.ForRead);
                    Alignment alignment = (Alignment)t.GetObject(mainProfile.AlignmentId, OpenMode.ForRead);
                    Name = mainProfile.Name;


                    // Each equation gives two records with the same raw back station. After the
                    // stable sort they stay adjacent, back record first, ahead record second.
                    foreach (StationEquation sEquation in alignment.StationEquations)
                    {
                        double eStation = sEquation.StationAhead;
                        // Both records take the profile elevation at the equation's raw back
                        // station.
                        double Elevation = mainProfile.ElevationAt(sEquation.RawStationBack);

                        // For example, back 1200 and ahead 1250 gives 1000. Back 1250 and ahead
                        // 1200, or two equal stations, gives 10000.
                        int pointIndex = eStation - sEquation.StationBack > 0 ? 1000 : 10000;
                        Collection.Add(new GradientRecord(sEquation.StationBack, Elevation, 0, 0, pointIndex, sEquation.RawStationBack));
                        Collection.Add(new GradientRecord(eStation, Elevation, 0, 0, 0, sEquation.RawStationBack));
                    }


                    // Each flag limits the boundary replacement to the first PVI found outside
                    // that end of the alignment.
                    bool isStartingStationAdded = false;
                    bool isEndingStationAdded = false;
                    foreach (ProfilePVI vertical in mainProfile.PVIs)
                    {
                        double VRawStation = vertical.RawStation;
                        double VElevation = vertical.Elevation;
                        Station station = new Station(VRawStation);
                        // Without equations the raw station is used as is. With equations it is
                        // reparsed from the alignment's equation-aware station string.
                        if (alignment.StationEquations.Count > 0)
                        {
                            station = Station.Parse(alignment.GetStationStringWithEquations(VRawStation), CultureInfo.InvariantCulture);
                        }

                        // When equations exist, a PVI before the alignment start is not written
                        // itself. A record at the start station, with the profile elevation there,
                        // takes its place. Later PVIs before the start fall through to the tangent
                        // or curve branches and are added normally.
                        if (VRawStation < alignment.StartingStation && !isStartingStationAdded && alignment.StationEquations.Count > 0)
                        {
                            VElevation = mainProfile.ElevationAt(alignment.StartingStation);
                            Station calc = Station.Parse(alignment.GetStationStringWithEquations(alignment.StartingStation), CultureInfo.InvariantCulture);
                            Collection.Add(new GradientRecord(calc.Value, VElevation, 0, 0, 0, alignment.StartingStation));

                            isStartingStationAdded = true;
                        }
                        else if (VRawStation > alignment.EndingStation && !isEndingStationAdded && alignment.StationEquations.Count > 0)
                        {
                            // This is the same replacement at the far end, using the alignment's
                            // ending station and the profile elevation there.
                            VElevation = mainProfile.ElevationAt(alignment.EndingStation);
                            Station calc = Station.Parse(alignment.GetStationStringWithEquations(alignment.EndingStation), CultureInfo.InvariantCulture);

                            Collection.Add(new GradientRecord(calc.Value, VElevation, 0, 0, 0, alignment.EndingStation));

                            isEndingStationAdded = true;
                        }

                        else if (vertical.PVIType == ProfilePVIType.Tangent)
                        {
                            // Tangent PVIs carry a zero radius and a zero tangent length.
                            Collection.Add(new GradientRecord(station.Value, VElevation, 0, 0, 0, VRawStation));

                        }
                        else if (vertical.PVIType == ProfilePVIType.Curve)
                        {
                            // A symmetric parabola is written as the circular curve of its radius.
                            ProfileCircular profileCircular = vertical.VerticalCurve as ProfileCircular;
                            ProfileParabolaSymmetric parabola = vertical.VerticalCurve as ProfileParabolaSymmetric;
                            // A curve that is neither circular nor a symmetric parabola leaves
                            // parabola null. Reading its radius then throws, and the outer catch
                            // empties the collection.
                            double radius = profileCircular?.Radius ?? parabola.Radius;
                            // Crest curves are stored with a negative radius; a crest of radius
                            // 5000 becomes -5000.
                            double r = (profileCircular?.CurveType ?? parabola.CurveType) == VerticalCurveType.Crest ? -radius : radius;
                            // The tangent length is the straight distance in the station-elevation
                            // plane from the curve start to the PVI. A start at (100, 10) and a
                            // PVI at (150, 12) give about 50.04.
                            double tL = new Point2d(vertical.VerticalCurve.StartStation, vertical.VerticalCurve.StartElevation)
                              .GetDistanceTo(new Point2d(VRawStation, VElevation));
                            Collection.Add(new GradientRecord(station.Value, VElevation, r, tL, 0, VRawStation));
                        }
                    }

                    // OrderBy is stable, so records with equal raw stations keep the order in
                    // which they were added.
                    Collection = Collection.OrderBy(e => e.RawStation).ToList();
                    // The header carries the record count in chainage and 999 in tangentLength. An
                    // empty profile gives a header of 0.
                    Collection = Collection.Prepend(new GradientRecord(Collection.Count, 0, 0, 999, 0,0)).ToList();

                }
                catch (System.Exception ex)
                {
                    // Nothing is written from a profile that could not be read whole.
                    Collection.Clear();
                    Event.Log(Event.Type.Error, "TRA/GRA Exporter", ex.Message);
                }



            });
        }



        #endregion
        #region Methods

        /// <summary>
        /// Writes the records, header included, as the file reader reads them, to Name.GRA in the
        /// folder. A failure is logged, not thrown.
        /// </summary>
        public void WriteFile(string OutPutPath)
        {
            // An empty collection, as after a failed profile read, creates no file.
            if (Collection.Count == 0)
                return;

            // The output name is Name, either the input file stem or the profile name, with a .GRA
            // extension.
            string filePath = Path.Combine(OutPutPath, Name + ".GRA");
            try
            {
                // File.Create replaces any existing file of that name.
                using (BinaryWriter writer = new BinaryWriter(File.Create(filePath)))
                {
                    foreach (GradientRecord gradientrecord in Collection)
                    {
                        // Fields are written in the order the file constructor reads them: each
                        // double as 8 bytes and pointIndex as a 4-byte Int32.
                        writer.Write(gradientrecord.chainage);
                        writer.Write(gradientrecord.height);
                        writer.Write(gradientrecord.radius);
                        writer.Write(gradientrecord.tangentLength);
                        writer.Write(gradientrecord.pointIndex);
                    }
                }
                Event.Log(Event.Type.Information, "TRA/GRA Exporter", $"GRA file successfully written to: {filePath}");
            }
            catch (System.Exception ex)
            {
                Event.Log(Event.Type.Error, "TRA/GRA Exporter", "Error writing GRA file: " + ex.Message);
            }
        }

        #endregion
    }
}
