/*
 * Exercises the Toporail .xtr import and export end to end against the working drawing. Most tests
 * write the shared Xtr fixture through Read and turn it into Civil objects with Import's three
 * CreateCivilObject calls. They then either inspect the drawing through Open and Alignment, or run
 * ToporailExport on an ExportModel built from the drawing and parse the written file back with
 * ToporailReader to compare records. Event.Entries is cleared before any step whose log messages
 * are counted, so earlier imports add nothing to the count. Folder is inherited and holds both the
 * input Track.xtr and the exported Out.xtr.
 */
using System;
using System.IO;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Toporail;
using Toporail.Export;
using Toporail.Import;
using Toporail.Model.Common;
using Toporail.Model.Export;
using Toporail.Model.Import;
using Xunit;

namespace AddinTests
{
    /// <summary>002: the .xtr import, export and settings, run as ToporailAddin runs them after the dialog's OK.</summary>
    public class ToporailTests : Drawing
    {
        // A track (line, clothoid into a right-hand arc of radius 200) with its profile and cant,
        // three points with two codes, and a kilometre alignment with a station equation.
        private static readonly string[] Xtr =
        {
            "@XTRA\tDE\tLV95\t12.14.2026\tTester 14.12.2026",
            "@PROJ\tLine 1\tDouble track\tTester",
            "@PHAS\t2\tBuild\tnight work",
            "@PHAS\t3\tRemove\t",
            "N\t2/3\tLine 1\t1435\tA",
            "A\tTrack 1",
            "L\t1000\t100\t2000\t1000\t2100\t1000\t1.5707963267948966\t1.5707963267948966",
            "S\t1100\t50\t2100\t1000\t2149.921931493628\t997.9189906598294\t1.5707963267948966\t1.6957963267948966\t0\t200",
            "C\t1150\t60\t2149.921931493628\t997.9189906598294\t2207.4511411652675\t981.6872038047703\t1.6957963267948966\t1.9957963267948966\t200",
            "V\t1000\t50\t0",
            "V\t1100\t55\t2000",
            "V\t1210\t52\t0",
            "U\t1100\t0",
            "U\t1150\t120",
            "U\t1210\t120",
            "",
            "P\tMAST\t4711\t2000\t1010\t51",
            "P\tMAST\t9001\t2050\t1010\t52",
            "P\tKM\t4712\t2000\t990\t50",
            "",
            "@KILB\t12\tAxis 1",
            "A\tKm 12",
            "L\t0\t100\t0\t0\t0\t100\t0\t0",
            "J\t50\t50\t1050",
            "H\t0\t40",
            "H\t100\t41",
            "",
        };

        /// <summary>
        /// Writes the lines into Track.xtr under Folder, replacing any earlier copy, and parses it.
        /// The reader's constructor is what throws FormatException on a bad line, so the
        /// reader-error theory calls this rather than Import.
        /// </summary>
        private ToporailReader Read(params string[] lines)
        {
            var path = Path.Combine(Folder, "Track.xtr");
            File.WriteAllLines(path, lines);
            return new ToporailReader(path);
        }

        /// <summary>Reads the file as the dialog's open button does, then runs the command's three steps after OK.</summary>
        private ToporailReader Import(params string[] lines)
        {
            var reader = Read(lines);
            // Alignments and kilometre alignments go through the same overload with the dialog's
            // pivot method and cant type, while points use their own overload.
            ToporailImport.CreateCivilObject(reader.AlignmentObjects, PivotMethodType.HighSideRail, AddhocCANTType.Tangent);
            ToporailImport.CreateCivilObject(reader.KilometerAlignmentObjects, PivotMethodType.HighSideRail, AddhocCANTType.Tangent);
            ToporailImport.CreateCivilObject(reader.PointObjects.ToList());
            return reader;
        }

        /// <summary>
        /// Starts a new transaction on the working database, used here only to open objects for the
        /// assertions.
        /// </summary>
        private static Transaction Open() => HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

        /// <summary>
        /// Opens every alignment in the working database for read and picks the one with this name.
        /// Single throws when no alignment or more than one carries it, so each test gives every
        /// alignment a distinct name.
        /// </summary>
        private static Alignment Alignment(Transaction ta, string name) =>
            HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>().Select(id => (Alignment)ta.GetObject((ObjectId)id, OpenMode.ForRead)).Single(a => a.Name == name);

        /// <summary>
        /// Checks each record kind of the fixture: the Track 1 block becomes a line, clothoid and
        /// arc stationed from their L, S and C records, the V rows become PVIs, the U rows become
        /// cant, and the header lines become extended properties.
        /// </summary>
        [Fact]
        public void ImportCreatesTheAlignmentsWithProfileCantAndPropertiesAndThePoints()
        {
            Import(Xtr);
            var ta = Open();

            var track = Alignment(ta, "Track 1");
            Assert.Equal(new[] { typeof(AlignmentLine), typeof(AlignmentSpiral), typeof(AlignmentArc) }, track.Entities.Select(e => e.GetType()));
            // Start stations come from each record's first field, and the arc's 60 m length after
            // 1150 gives the ending station 1210 checked next.
            Assert.Equal(new[] { 1000.0, 1100, 1150 }, track.Entities.Cast<AlignmentCurve>().Select(c => Math.Round(c.StartStation, 3)));
            Assert.Equal(1210, track.EndingStation, 3);
            var profile = (Profile)ta.GetObject(track.GetProfileIds().Single(), OpenMode.ForRead);
            // Only the PVI at 1100 gets a vertical curve, because its V record is the only one
            // with a non-zero third value (2000).
            Assert.Equal(new[] { (1000.0, 50.0, false), (1100, 55, true), (1210, 52, false) }, profile.PVIs.Select(p => (p.RawStation, p.Elevation, p.VerticalCurve != null)));
            var cant = track.CANTCurves.Single();
            Assert.Equal(CantPivotMethodType.HighSideRail, cant.CantPivotMethod);
            // Cant in the file is in millimetres and comes back in metres, so 120 becomes 0.12.
            Assert.Equal(new[] { (1100.0, 0.0), (1150, 0.12), (1210, 0.12) }, cant.CANTCriticalStations.Select(s => (s.Station, s.AppliedCANT)));
            var properties = ToporailAlignmentExtendedDataProperties.GetExtendedProperties(track.ObjectId, ta);
            // Gauge and quality are the N record's 1435 and A. Its "2/3" names phase 2 for
            // construction and phase 3 for demolition, and their texts come from the matching
            // @PHAS lines.
            Assert.Equal(("Line 1", "Double track", "1435", "A"), (properties.ProjectName, properties.ProjectDescription, properties.Gauge, properties.Quality));
            Assert.Equal((2, "Build", "night work", 3, "Remove"), (properties.PhaseConstruction.Number, properties.PhaseConstruction.Description, properties.PhaseConstruction.Comment, properties.PhaseDemolition.Number, properties.PhaseDemolition.Description));

            var kilometre = Alignment(ta, "Km 12");
            // The J record "50 50 1050" yields one station equation: raw and back station 50,
            // ahead 1050.
            Assert.Equal((50.0, 50.0, 1050.0), kilometre.StationEquations.Select(e => (e.RawStationBack, e.StationBack, e.StationAhead)).Single());
            var values = KilometerAlignmentExtendedData.GetKilometerValues(ta, kilometre.ObjectId);
            // Kline and Kaxis are the @KILB header's 12 and "Axis 1".
            Assert.Equal((12, "Axis 1"), (values.Kline, values.Kaxis));
            // An alignment built from a track block carries no kilometre values, so the lookup
            // returns null instead of throwing.
            Assert.Null(KilometerAlignmentExtendedData.GetKilometerValues(ta, track.ObjectId));

            var points = CivilApplication.ActiveDocument.CogoPoints.Select(id => (CogoPoint)ta.GetObject(id, OpenMode.ForRead));
            // Each P record gives code, number, easting, northing and elevation in that order. The
            // points keep the file's numbers and order, and the code becomes the raw description.
            Assert.Equal(new[] { (4711u, "MAST", 2000.0, 1010.0, 51.0), (9001u, "MAST", 2050, 1010, 52), (4712u, "KM", 2000, 990, 50) }, points.Select(p => (p.PointNumber, p.RawDescription, p.Easting, p.Northing, p.Elevation)));
        }

        /// <summary>
        /// Round trip: every block the import read must come back from the exported file with the
        /// same tags and with values equal to three decimals.
        /// </summary>
        [Fact]
        public void ExportWritesTheDrawingSoThatReadingItBackGivesTheSameBlocks()
        {
            var imported = Import(Xtr);
            var model = new ExportModel(CivilApplication.ActiveDocument) { FilePath = Path.Combine(Folder, "Out.xtr") };
            // ExportModel lists the drawing's ordinary and kilometre alignments separately, so Km
            // 12 must not appear among the ordinary ones.
            Assert.Equal(new[] { "Track 1" }, model.Alignments.Select(a => a.Name));
            Assert.Equal(new[] { "Km 12" }, model.KilometerAlignments.Select(a => a.Name));

            ToporailExport.Execute(model);

            var read = new ToporailReader(model.FilePath);
            // Zip pairs imported and re-read blocks by position, so export must write them in the
            // order the reader returns them. Zip stops at the shorter list, so the block counts
            // are pinned by the Single calls below.
            foreach (var (expected, actual) in imported.AlignmentObjects.Concat(imported.KilometerAlignmentObjects).Zip(read.AlignmentObjects.Concat(read.KilometerAlignmentObjects)))
            {
                Assert.Equal(expected.Name, actual.Name);
                AssertRecords(expected.AlignmentRecords, actual.AlignmentRecords);
                AssertRecords(expected.ProfileRecords, actual.ProfileRecords);
                AssertRecords(expected.CantRecords, actual.CantRecords);
            }
            var track = read.AlignmentObjects.Single();
            // Header data must be written back from the drawing as well: the project, phases and
            // gauge read from Out.xtr have to match the fixture.
            Assert.Equal(("Line 1", "Double track", 2, "night work", 3, "1435"), (track.ProjectInfo.Name, track.ProjectInfo.Description, track.PhaseConstruction.Number, track.PhaseConstruction.Comment, track.PhaseDemolition.Number, track.Gauge));
            Assert.Equal((12, "Axis 1"), (read.KilometerAlignmentObjects.Single().KilometerValues.Kline, read.KilometerAlignmentObjects.Single().KilometerValues.Kaxis));
            // SelectMany flattens the reader's groups per point code, so the order checked is the
            // order of the groups, then the order of the points within each group.
            Assert.Equal(new[] { ("MAST", 4711u), ("MAST", 9001u), ("KM", 4712u) }, read.PointObjects.SelectMany(p => p.Points.Select(t => (p.PointCode, t.Number))));
        }

        /// <summary>
        /// The profile starts without curves; the test adds a parabola and expects export to write
        /// it as the radius of the matching circular curve.
        /// </summary>
        [Fact]
        public void ExportWritesAParabolaAsTheVerticalCurveOfItsRadius()
        {
            // A minimal file: empty N fields, one straight 300 m line and four PVIs without
            // curves.
            Import("N\t/\t\t\t", "A\tLine", "L\t0\t300\t0\t0\t0\t300\t0\t0", "V\t0\t50\t0", "V\t100\t52\t0", "V\t200\t51\t0", "V\t300\t53\t0", "");
            TransactionHelper.Wrap(ta =>
            {
                // A sag parabola between grades of -1 % and 2 %, 30 m long.
                var profile = (Profile)ta.GetObject(Alignment(ta, "Line").GetProfileIds().Single(), OpenMode.ForWrite);
                // The grades are (51 − 52)/100 = −1 % and (53 − 51)/100 = +2 %, a change of 0.03.
                // A 30 m parabola over that change has K = 30 / 0.03 = 1000, the value expected at
                // station 200.
                profile.Entities.AddFreeSymmetricParabolaByPVIAndCurveLength(profile.PVIs.GetPVIAt(200, 51), 30);
            });
            var model = new ExportModel(CivilApplication.ActiveDocument) { FilePath = Path.Combine(Folder, "Out.xtr") };

            ToporailExport.Execute(model);

            var records = new ToporailReader(model.FilePath).AlignmentObjects.Single().ProfileRecords;
            // Values[1] is the elevation and Values[2] the radius; PVIs without a curve write 0.
            Assert.Equal(new[] { (0.0, 50.0, 0.0), (100, 52, 0), (200, 51, 1000), (300, 53, 0) }, records.Select(r => (r.Station, r.Values[1], Math.Round(r.Values[2], 6))));
        }

        /// <summary>
        /// Entries that no longer match the drawing must each log one error, while the valid
        /// entries are still exported.
        /// </summary>
        [Fact]
        public void ExportLeavesOutAGroupOrKilometreAlignmentThatIsGoneAndWritesTheRest()
        {
            Import(Xtr);
            var model = new ExportModel(CivilApplication.ActiveDocument) { FilePath = Path.Combine(Folder, "Out.xtr") };
            // Since the dialog was filled, a group was removed and an alignment lost its kilometre values.
            model.PointGroups.Insert(0, new ExportablePoints { Name = "Removed", IsChecked = true });
            // Track 1 has no kilometre values, so listing it as a kilometre alignment is the
            // second mismatched entry. Both are put first, so export has to keep going past them
            // to reach the valid ones.
            model.KilometerAlignments.Insert(0, model.Alignments.Single());
            // Clearing the log here makes the count below reflect only the export's entries.
            Event.Entries.Clear();

            ToporailExport.Execute(model);

            var read = new ToporailReader(model.FilePath);
            // All three fixture points are still written despite the missing group.
            Assert.Equal(3, read.PointObjects.Sum(p => p.Points.Count));
            Assert.Equal(new[] { "Km 12" }, read.KilometerAlignmentObjects.Select(a => a.Name));
            Assert.Equal(2, Event.Entries.Count(e => e.StartsWith("Error Toporail Export")));
        }

        /// <summary>
        /// Compares record lists in two steps. The tag sequences must match exactly, which also
        /// makes both lists the same length before Zip; then each record's values are compared to
        /// three decimals.
        /// </summary>
        private static void AssertRecords(System.Collections.Generic.List<TopoRailRecord> expected, System.Collections.Generic.List<TopoRailRecord> actual)
        {
            Assert.Equal(expected.Select(r => r.Tag), actual.Select(r => r.Tag));
            foreach (var (e, a) in expected.Zip(actual))
            {
                Assert.Equal(e.Values.Length, a.Values.Length);
                Assert.All(e.Values.Zip(a.Values), v => Assert.Equal(v.First, v.Second, 3));
            }
        }

        /// <summary>
        /// IsCheckedTangent makes each entity attach to the previous one. The arc must still end on
        /// the C record's end point, 2207.451/981.687, with radius 200 and running clockwise for
        /// the right-hand bend.
        /// </summary>
        [Fact]
        public void ImportKeepingTangencyAttachesEachEntityToTheOneBefore()
        {
            var reader = Read(Xtr);
            reader.AlignmentObjects.Single().IsCheckedTangent = true;
            // Only the alignments are created here; the pivot method and cant type differ from
            // Import but are not asserted.
            ToporailImport.CreateCivilObject(reader.AlignmentObjects, PivotMethodType.LowSideRail, AddhocCANTType.TangentSpiral);

            var arc = (AlignmentArc)Alignment(Open(), "Track 1").Entities.Last();
            Assert.Equal((1150, 1210, 200, true), (Math.Round(arc.StartStation, 3), Math.Round(arc.EndStation, 3), arc.Radius, arc.Clockwise));
            Assert.Equal((2207.451, 981.687), (Math.Round(arc.EndPoint.X, 3), Math.Round(arc.EndPoint.Y, 3)));
        }

        /// <summary>
        /// Setting IsChecked to false on a reader object keeps CreateCivilObject from creating it.
        /// </summary>
        [Fact]
        public void ImportLeavesOutUntickedRowsAndAppliesNoCantWithTypeNone()
        {
            var reader = Read(Xtr);
            reader.KilometerAlignmentObjects.Single().IsChecked = false;
            // The first point group holds the code of the first P record, MAST, so both MAST
            // points drop out and only the KM point remains.
            reader.PointObjects.First().IsChecked = false;
            // With AddhocCANTType.None the U records are read, but no cant curve is added to Track
            // 1.
            ToporailImport.CreateCivilObject(reader.AlignmentObjects, PivotMethodType.LowSideRail, AddhocCANTType.None);
            ToporailImport.CreateCivilObject(reader.KilometerAlignmentObjects, PivotMethodType.LowSideRail, AddhocCANTType.None);
            ToporailImport.CreateCivilObject(reader.PointObjects);

            var ta = Open();
            Assert.Equal(new[] { "Track 1" }, HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>().Select(id => ((Alignment)ta.GetObject((ObjectId)id, OpenMode.ForRead)).Name));
            Assert.Empty(Alignment(ta, "Track 1").CANTCurves);
            Assert.Equal(new[] { "KM" }, CivilApplication.ActiveDocument.CogoPoints.Select(id => ((CogoPoint)ta.GetObject(id, OpenMode.ForRead)).RawDescription));
        }

        /// <summary>
        /// Each case is split into lines and must fail in the reader with a message naming the file
        /// and the one-based line. The cases are a non-numeric length, an unrecognised X record, a
        /// lone L record holding only its station, and a coordinate written with a decimal comma.
        /// </summary>
        [Theory]
        [InlineData("@KILB\t1\tA\nL\t1000\tten", 2)]
        [InlineData("@KILB\t1\tA\nX\t1000", 2)]
        [InlineData("L\t1000", 1)]
        [InlineData("P\tKM\t1\t2601300,125\t1200000\t500", 1)]
        public void ReaderNamesTheLineItCannotRead(string file, int line)
        {
            var error = Assert.Throws<FormatException>(() => Read(file.Split('\n')));
            Assert.StartsWith($"Track.xtr, line {line}:", error.Message);
        }

        /// <summary>
        /// Covers missing optional data: no profile, no demolition phase and an empty project
        /// description. It also adds an alignment with no entities, which export must leave out.
        /// </summary>
        [Fact]
        public void ExportWritesAnAlignmentWithoutProfileOrDemolitionPhaseAndSkipsAnEmptyOne()
        {
            // "2/" names construction phase 2 and no demolition phase.
            Import("@PROJ\tLine 1\t\t", "@PHAS\t2\tBuild\t", "N\t2/\tLine 1\t\t", "A\tBare", "L\t0\t100\t0\t0\t0\t100\t0\t0", "");
            // Empty gets null ids for all remaining arguments and has no entities, so it has
            // nothing to write.
            TransactionHelper.Wrap(ta => Autodesk.Civil.DatabaseServices.Alignment.Create(CivilApplication.ActiveDocument, "Empty", ObjectId.Null, ObjectId.Null, ObjectId.Null, ObjectId.Null, AlignmentType.Rail));
            var model = new ExportModel(CivilApplication.ActiveDocument) { FilePath = Path.Combine(Folder, "Out.xtr") };

            ToporailExport.Execute(model);

            var read = new ToporailReader(model.FilePath);
            Assert.Equal(new[] { "Bare" }, read.AlignmentObjects.Select(a => a.Name));
            Assert.Empty(read.AlignmentObjects.Single().ProfileRecords);
            Assert.Equal(new[] { "L" }, read.AlignmentObjects.Single().AlignmentRecords.Select(r => r.Tag));
            // A missing demolition phase reads back as null, not as a phase numbered 0.
            Assert.Equal((2, null), (read.AlignmentObjects.Single().PhaseConstruction.Number, read.AlignmentObjects.Single().PhaseDemolition));
            // Only one @PHAS line was written, the one for phase 2.
            Assert.Equal(new[] { 2 }, read.AlignmentObjects.Single().ProjectInfo.Phases.Select(p => p.Number));
        }

        /// <summary>
        /// The second import reuses point number 7. The drawing keeps the first point, the new
        /// point takes 8, and a warning names both numbers.
        /// </summary>
        [Fact]
        public void ImportLeavesTheHostsNumberToAPointWhoseNumberTheDrawingHoldsAndLogsBoth()
        {
            Import("P\tMAST\t7\t0\t0\t0");
            Event.Entries.Clear();
            Import("P\tKM\t7\t10\t0\t0");

            var ta = Open();
            Assert.Equal(new[] { (7u, "MAST"), (8u, "KM") }, CivilApplication.ActiveDocument.CogoPoints.Select(id => (CogoPoint)ta.GetObject(id, OpenMode.ForRead)).Select(p => (p.PointNumber, p.RawDescription)));
            // The spaces and full stop around the numbers keep 7 and 8 from matching inside longer
            // numbers.
            Assert.Contains(Event.Entries, e => e.StartsWith("Warning") && e.Contains(" 7 ") && e.Contains(" 8."));
        }

        /// <summary>
        /// The two parallel lines, 50 m apart, get a spiral-spiral group between them. Export must
        /// then give exactly three records in station order, with no repeat for the group's parts.
        /// </summary>
        [Fact]
        public void ExportWritesACompoundEntityOnceThroughItsSubEntitiesInStationOrder()
        {
            Import("N\t/\t\t\t", "A\tGroup", "L\t0\t100\t0\t0\t0\t100\t0\t0", "L\t150\t100\t50\t150\t50\t250\t0\t0", "");
            TransactionHelper.Wrap(ta =>
            {
                var alignment = Alignment(ta, "Group");
                // The entity ids of the two lines, in file order, are the tangents the group
                // joins.
                var lines = alignment.Entities.Select(e => e.EntityId).ToList();
                alignment.Entities.AddFreeSSBetweenTangents(lines[0], lines[1], 50, 50, SpiralParamType.AValue, false, SpiralType.Clothoid);
            });
            var model = new ExportModel(CivilApplication.ActiveDocument) { FilePath = Path.Combine(Folder, "Out.xtr") };

            ToporailExport.Execute(model);

            var records = new ToporailReader(model.FilePath).AlignmentObjects.Single().AlignmentRecords;
            // Stations are rounded to three decimals, and the records must come out in increasing
            // station order.
            Assert.Equal(new[] { ("L", 0.0), ("L", 100), ("L", 170.711) }, records.Select(r => (r.Tag, Math.Round(r.Station, 3))));
        }

        /// <summary>
        /// Running the settings command twice must still leave exactly one of each definition and
        /// classification, in the order checked.
        /// </summary>
        [Fact]
        public void SettingsCreateTheDefinitionsDrawingPropertiesAndClassificationOnce()
        {
            ImportStyles.Execute();
            ImportStyles.Execute();

            var ta = Open();
            var names = new DictionaryPropertySetDefinitions(HostApplicationServices.WorkingDatabase).Records
                .Select(id => ((PropertySetDefinition)ta.GetObject(id, OpenMode.ForRead)).Name);
            Assert.Equal(new[] { KilometerAlignmentExtendedData.propSetDefName, ToporailAlignmentExtendedDataProperties.propSetDefName }, names);
            Assert.Equal(new[] { PointUDPHandling.ClassificationName }, CivilApplication.ActiveDocument.PointUDPClassifications.Select(c => c.Name));
            var drawing = CustomDrawingProperties.GetAllToporailProperties();
            // The Toporail drawing properties exist but are empty: language, grid and creator all
            // read as empty strings.
            Assert.Equal(("", "", ""), (drawing.Language, drawing.Grid, drawing.Creator));
        }
    }
}
