/*
 * Tests of the TIT/NYL converter, run against the in-memory drawing of the stubs. Import writes a
 * TIT and an NYL file into the test folder and fills an ImportModel from them. It then builds the
 * alignment with AlignmentTIT and the profile on it with ProfileNYL, so each import test checks
 * the entity kinds, start stations and profile PVIs of the result. The export test builds an
 * alignment and a profile through the API, runs Exporter.Execute and reads the written files back
 * with the same TITEntities and NYLParser readers. The remaining tests cover how the model falls
 * back for missing layers and styles, and the column checks of both file readers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using TITNYLConverter.CivilHelper;
using TITNYLConverter.Model;
using TITNYLConverter.NYLHelper;
using TITNYLConverter.Properties;
using TITNYLConverter.TITHelper;
using Xunit;

namespace AddinTests
{
    /// <summary>001: the TIT/NYL import and export, run as TITNYLConverterAddin runs them after the dialog's OK.</summary>
    public class TitNylConverterTests : Drawing
    {
        // Line, clothoid (A 100) into a clockwise arc of radius 200, clothoid out, line.
        private static readonly (GeometryRecord Geometry, CoordinateRecord Coordinates)[] Segments =
        {
            (new GeometryRecord(1000, 0, 0, 0), new CoordinateRecord(1000, 2000, 1000, 2100, 1100)),
            (new GeometryRecord(1100, 0, 200, 100), new CoordinateRecord(1000, 2100, 1002.081, 2149.922, 1150)),
            (new GeometryRecord(1150, 200, 200, 0), new CoordinateRecord(1002.081, 2149.922, 1018.313, 2207.451, 1210)),
            (new GeometryRecord(1210, 200, 0, 100), new CoordinateRecord(1018.313, 2207.451, 1042.632, 2251.099, 1260)),
            (new GeometryRecord(1260, 0, 0, 0), new CoordinateRecord(1042.632, 2251.099, 1094.901, 2336.351, 1360)),
        };

        /// <summary>
        /// The entity types expected from Segments, in order; both clothoids come out as
        /// AlignmentSpiral.
        /// </summary>
        private static readonly Type[] Kinds = { typeof(AlignmentLine), typeof(AlignmentSpiral), typeof(AlignmentArc), typeof(AlignmentSpiral), typeof(AlignmentLine) };

        /// <summary>Fills the model as the import dialog does when both files are picked and OK is pressed, then runs the command's steps.</summary>
        private ObjectId Import(IEnumerable<(GeometryRecord Geometry, CoordinateRecord Coordinates)> segments, params string[] nylPoints)
        {
            // Each segment becomes two lines of the TIT file, its geometry record then its
            // coordinate record, both written with TITEntities.FieldWidth so they read back by
            // column.
            var titPath = Path.Combine(Folder, "A1.TIT");
            File.WriteAllLines(titPath, segments.SelectMany(s => new[] { s.Geometry.ToString(TITEntities.FieldWidth), s.Coordinates.ToString(TITEntities.FieldWidth) }));
            var nylPath = Path.Combine(Folder, "P1.NYL");
            // The NYL file opens with four blank lines and a header of first station, 10.0 and
            // last station, taken from the first field of the first and last point; for points at
            // 1000 and 1360 the header reads "1000.0000 10.0 1360.0000".
            File.WriteAllLines(nylPath, new[] { "", "", "", "", nylPoints.First().Split(' ')[0] + " 10.0 " + nylPoints.Last().Split(' ')[0] }.Concat(nylPoints));

            var model = new ImportModel();
            model.ImportPath = titPath;
            model.AlignmentFolder = new DirectoryInfo(Folder).Name;
            model.TITEntities = new TITEntities(titPath);
            model.ImportPathProfile = nylPath;
            model.NYLProfile = NYLParser.Parse(File.ReadAllLines(nylPath), Path.GetFileNameWithoutExtension(nylPath));
            model.SaveSettings();

            // AlignmentTIT has to run first because ProfileNYL is given its alignment id; the
            // ProfileNYL instance is discarded, so the profile has to come from its constructor.
            var alignmentTIT = new AlignmentTIT(model);
            new ProfileNYL(alignmentTIT.civilAlignment, model);
            return alignmentTIT.civilAlignment;
        }

        /// <summary>
        /// The transaction is neither committed nor disposed, which works only because the stub's
        /// transactions hand out live objects and do nothing on Dispose.
        /// </summary>
        private static T Open<T>(ObjectId id) where T : DBObject =>
            (T)HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction().GetObject(id, OpenMode.ForRead);

        /// <summary>
        /// Checks that there are exactly as many entities as starts given and that each entity
        /// starts within 0.01 of its value.
        /// </summary>
        private static void AssertStations(Alignment alignment, params double[] starts)
        {
            var curves = alignment.Entities.Cast<AlignmentCurve>().ToList();
            Assert.Equal(starts.Length, curves.Count);
            for (int i = 0; i < starts.Length; i++)
            {
                Assert.InRange(curves[i].StartStation, starts[i] - 0.01, starts[i] + 0.01);
            }
        }

        [Fact]
        public void ImportBuildsTheRailAlignmentInItsFolderAndTheProfileOnIt()
        {
            // The middle point's radius of -2000 puts a circular vertical curve at 1180, which
            // comes back below as radius 2000.
            var id = Import(Segments, "1000.0000 50.0000 0.0000", "1180.0000 55.0000 -2000.0000", "1360.0000 52.0000 0.0000");

            var alignment = Open<Alignment>(id);
            // A1 can only come from the TIT file name A1.TIT.
            Assert.Equal(("A1", AlignmentType.Rail), (alignment.Name, alignment.AlignmentType));
            Assert.Equal(Kinds, alignment.Entities.Select(e => e.GetType()));
            AssertStations(alignment, 1000, 1100, 1150, 1210, 1260);
            // The end station is the last coordinate record's end chainage of 1360.
            Assert.InRange(alignment.EndingStation, 1359.99, 1360.01);

            var root = Open<Folder>(FolderUtil.GetAlignmentRootFolder(AlignmentType.HAlignment, HostApplicationServices.WorkingDatabase));
            Assert.Contains(id, Open<Folder>(root.GetFolder("Road1")).GetEntityIds());

            // P1 is the NYL file name passed to NYLParser.Parse.
            var profile = Open<Profile>(Assert.Single(alignment.GetProfileIds()));
            Assert.Equal("P1", profile.Name);
            Assert.Equal(new[] { (1000.0, 50.0), (1180.0, 55.0), (1360.0, 52.0) }, profile.PVIs.Select(p => (p.RawStation, p.Elevation)));
            Assert.Equal(2000, ((ProfileCircular)profile.PVIs.ElementAt(1).VerticalCurve).Radius);
        }

        [Fact]
        public void ExportWritesTitAndNylFilesThatReadBackToTheDrawingsGeometry()
        {
            var db = HostApplicationServices.WorkingDatabase;
            var civil = CivilApplication.ActiveDocument;
            var alignmentId = Alignment.Create(civil, "E1", ObjectId.Null, db.LayerZero, civil.Styles.AlignmentStyles[0], civil.Styles.LabelSetStyles.AlignmentLabelSetStyles[0], AlignmentType.Rail);
            var alignment = Open<Alignment>(alignmentId);
            // Reference station 500 is what the exported TIT gives as its start station, and the
            // profile's PVIs are placed from 500 on.
            alignment.ReferencePointStation = 500;
            var line = alignment.Entities.AddFixedLine(new Point3d(0, 0, 0), new Point3d(0, 100, 0));
            var spiral = alignment.Entities.AddFloatSpiral(line.EntityId, 300.0, 40.0, false, SpiralType.Clothoid);
            var arc = alignment.Entities.AddFixedCurve(new Point3d(spiral.EndPoint.X, spiral.EndPoint.Y, 0), new Point3d(-60, 190, 0), 300, false);
            var profileId = Profile.CreateByLayout("E1 profile", alignmentId, db.LayerZero, civil.Styles.ProfileStyles[0], civil.Styles.LabelSetStyles.ProfileLabelSetStyles[0]);
            var profile = Open<Profile>(profileId);
            profile.PVIs.AddPVI(500, 10);
            // A circular curve of radius 1500 on the PVI at 560, which the NYL file gives as that
            // point's radius.
            profile.Entities.AddFreeCircularCurveByPVIAndRadius(profile.PVIs.AddPVI(560, 14), 1500);
            // The PVI at 620 is added before the one at 590 and its parabola, because the stub
            // works out the parabola's radius from the neighbouring PVIs present at that call;
            // with 590 as the last PVI there would be no grade out.
            profile.PVIs.AddPVI(620, 12);
            // A crest parabola: grades -1/60 in and -1/20 out over 30 m give a radius of 900.
            profile.Entities.AddFreeSymmetricParabolaByPVIAndCurveLength(profile.PVIs.AddPVI(590, 13.5), 30);

            // ExportModel's constructor builds the tree's WPF icons; the dialog leaves these items and folder.
            var model = (ExportModel)RuntimeHelpers.GetUninitializedObject(typeof(ExportModel));
            var item = new ExportableObject { Name = "E1", CivilID = alignmentId };
            item.ChildObjects.Add(new ExportableObject { Name = "E1 profile", CivilID = profileId });
            item.IsChecked = true;
            model.Items = new List<ExportableObject> { item };
            // The files are named after the items, E1.TIT for the alignment and "E1 profile.NYL"
            // for its child profile, as read back below.
            model.OutPutPath = Folder;
            Exporter.Execute(model);

            var tit = new TITEntities(Path.Combine(Folder, "E1.TIT"));
            Assert.Equal(("E1", 500.0), (tit.Name, tit.StartStation));
            // The spiral and the arc were built counter-clockwise (false), so both radii come out
            // as -300, the sign the reader also gives -350 with IsClockWise false below; only the
            // spiral has a transition parameter, its A rounded to three decimals.
            Assert.Equal(new[] { (0.0, 0.0, 0.0), (0.0, -300.0, Math.Round(spiral.A, 3)), (-300.0, -300.0, 0.0) },
                tit.Collection.Select(t => (t.Geometry.RadiusStart, t.Geometry.RadiusEnd, t.Geometry.TransitionParam)));
            var curves = new AlignmentCurve[] { line, spiral, arc };
            for (int i = 0; i < curves.Length; i++)
            {
                // Stations and coordinates are written rounded to three decimals, so the drawing's
                // values are rounded the same way before comparing.
                Assert.Equal(Math.Round(curves[i].StartStation, 3), tit.Collection[i].Geometry.StartChainage);
                Assert.Equal(Math.Round(curves[i].EndStation, 3), tit.Collection[i].Coordinates.EndChainage);
                Assert.Equal((Math.Round(curves[i].StartPoint.X, 3), Math.Round(curves[i].StartPoint.Y, 3)), (tit.Collection[i].Coordinates.StartX, tit.Collection[i].Coordinates.StartY));
                Assert.Equal((Math.Round(curves[i].EndPoint.X, 3), Math.Round(curves[i].EndPoint.Y, 3)), (tit.Collection[i].Coordinates.EndX, tit.Collection[i].Coordinates.EndY));
            }

            var nyl = NYLParser.Parse(File.ReadAllLines(Path.Combine(Folder, "E1 profile.NYL")), "E1 profile");
            // Header: first PVI station 500, the value 10.0, last PVI station 620.
            Assert.Equal((500.0, 10.0, 620.0), (nyl.StartChainage, nyl.Reserved, nyl.EndChainage));
            // The points come out in station order, 590 before 620, with radius 0 where a PVI has
            // no curve and the crest parabola given by its radius 900.
            Assert.Equal(new[] { (500.0, 10.0, 0.0), (560.0, 14.0, 1500.0), (590.0, 13.5, 900.0), (620.0, 12.0, 0.0) }, nyl.Points.Select(p => (p.Station, p.Elevation, p.Radius)));
        }

        [Fact]
        public void TrailingSpiralIsBuiltOnceAtTheEnd()
        {
            // Only the first four segments, so the alignment ends on the exit clothoid at 1260.
            var alignment = Open<Alignment>(Import(Segments.Take(4), "1000.0000 50.0000 0.0000", "1200.0000 52.0000 0.0000"));

            Assert.Equal(Kinds.Take(4), alignment.Entities.Select(e => e.GetType()));
            AssertStations(alignment, 1000, 1100, 1150, 1210);
        }

        [Fact]
        public void SpiralsThatCannotBeBuiltBetweenLinesAreNotPutAheadOfTheFirst()
        {
            // Three spirals in a row are not supported.
            var alignment = Open<Alignment>(Import(new[] { Segments[0], Segments[1], Segments[3], Segments[1], Segments[4] }, "1000.0000 50.0000 0.0000", "1100.0000 52.0000 0.0000"));

            // Only the two lines are built, and the alignment still starts at 1000, where the
            // first line starts.
            Assert.Equal(new[] { typeof(AlignmentLine), typeof(AlignmentLine) }, alignment.Entities.Select(e => e.GetType()));
            Assert.InRange(alignment.StartingStation, 999.99, 1000.01);
        }

        [Fact]
        public void ProfilePastTheAlignmentsEndsKeepsEveryPviAndTheAlignmentItsEnds()
        {
            var alignment = Open<Alignment>(Import(Segments, "950.0000 48.0000 0.0000", "1180.0000 55.0000 0.0000", "1400.0000 52.0000 0.0000"));

            // PVIs at 950 and 1400 lie outside the alignment's 1000 to 1360; all three stay in the
            // profile while the entities keep their stations.
            Assert.Equal(new[] { 950.0, 1180.0, 1400.0 }, Open<Profile>(alignment.GetProfileIds()[0]).PVIs.Select(p => p.RawStation));
            Assert.Equal(Kinds, alignment.Entities.Select(e => e.GetType()));
            AssertStations(alignment, 1000, 1100, 1150, 1210, 1260);
        }

        [Fact]
        public void ImportModelRestoresSavedLayersAndStylesAndFallsBackWhenTheyAreGone()
        {
            var db = HostApplicationServices.WorkingDatabase;
            var civil = CivilApplication.ActiveDocument;
            // Layer Rails and style "Rail style" exist; the saved profile layer and label style
            // name nothing in the drawing, and the saved profile style is empty.
            var rails = Open<LayerTable>(db.LayerTableId).Add(new LayerTableRecord { Name = "Rails" });
            var railStyle = civil.Styles.AlignmentStyles.Add("Rail style");
            Settings.Default.AlignmentLayer = "Rails";
            Settings.Default.ProfileLayer = "Gone";
            Settings.Default.AlignmentStyle = "Rail style";
            Settings.Default.AlignmentLabelStyle = "Gone";
            Settings.Default.ProfileStyle = "";

            var model = new ImportModel();

            // Saved names that exist are restored; the others fall back to layer 0 and to the
            // first label set style and the first profile style.
            Assert.Equal(rails, (ObjectId)model.AlignmentLayer);
            Assert.Equal(db.LayerZero, (ObjectId)model.ProfileLayer);
            Assert.Equal(railStyle, model.SelectedAlignmentStyle);
            Assert.Equal(civil.Styles.LabelSetStyles.AlignmentLabelSetStyles[0], model.SelectedlabelStyle);
            Assert.Equal(civil.Styles.ProfileStyles[0], model.SelectedProfileStyle);
            // Saving writes the fallbacks back by name, so the missing profile layer becomes 0 and
            // the missing label style becomes Standard, the name of the first alignment label set
            // style here.
            model.SaveSettings();
            Assert.Equal(("0", "Standard"), (Settings.Default.ProfileLayer, Settings.Default.AlignmentLabelStyle));
        }

        [Fact]
        public void TitFileIsReadByColumnAndRejectsWhatIsNoRecord()
        {
            // A record line is "10" followed by each field right-aligned to FieldWidth.
            string Line(params string[] fields) => "10" + string.Concat(fields.Select(f => f.PadLeft(TITEntities.FieldWidth)));
            var path = Path.Combine(Folder, "T.TIT");
            // A geometry line, then a blank line that the reader skips, then the coordinate line;
            // a radius end of -350 with transition 120 reads below as a counter-clockwise spiral.
            var segment = new[] { Line("0", "0", "0", "-350", "120", "0"), "", Line("2500123.456", "6700123.456", "2500180.5", "6700200", "1100.5", "0") };
            File.WriteAllLines(path, segment);

            var data = Assert.Single(new TITEntities(path).Collection);
            Assert.Equal((0.0, -350.0, 120.0, false), (data.Geometry.RadiusStart, data.Geometry.RadiusEnd, data.Geometry.TransitionParam, data.Geometry.IsClockWise));
            // The first two columns come back swapped: fields 2500123.456 and 6700123.456 give the
            // point (6700123.456, 2500123.456).
            Assert.Equal(new Point3d(6700123.456, 2500123.456, 0), data.Coordinates.StartPoint);
            Assert.Equal(new Point3d(6700200, 2500180.5, 0), data.Coordinates.EndPoint);
            // The length is the coordinate line's end chainage of 1100.5 minus the geometry line's
            // start chainage of 0.
            Assert.Equal(1100.5 - 0, data.Length);

            // A non-numeric field fails, and the message names the file line, here the fourth,
            // counting the blank one.
            File.WriteAllLines(path, segment.Append(Line("0", "1100.5", "x", "0", "0", "0")));
            Assert.Contains("Line 4", Assert.Throws<FormatException>(() => new TITEntities(path)).Message);
            // A well-formed record with no partner line after it is rejected as well.
            File.WriteAllLines(path, segment.Append(Line("0", "1100.5", "0", "0", "0", "0")));
            Assert.Throws<FormatException>(() => new TITEntities(path));
            // So is a line whose fields do not sit in the field-width columns.
            File.WriteAllLines(path, segment.Append("10 0.000 1100.500"));
            Assert.Throws<FormatException>(() => new TITEntities(path));
        }

        [Fact]
        public void NylFileGivesItsHeaderAndPointsAndRejectsWhatIsNoPoint()
        {
            // Four blank lines, then the header of start station, reserved value and end station,
            // then points of station, elevation and radius, with a blank line between them that
            // the parser skips.
            var lines = new[] { "", "", "", "", "10.0000 10.0 250.5000", "10.0000 100.1250 0.0000", "", "250.5000 101.0000 -800.0000" };

            var profile = NYLParser.Parse(lines, "P");

            Assert.Equal(("P", 10.0, 10.0, 250.5), (profile.Name, profile.StartChainage, profile.Reserved, profile.EndChainage));
            // A point is a curve only where its radius is not zero.
            Assert.Equal(new[] { false, true }, profile.Points.Select(p => p.IsCurve));
            Assert.Equal(-800, profile.Points[1].Radius);
            // A file with no header and no points parses to an empty point list rather than
            // failing.
            Assert.Empty(NYLParser.Parse(new[] { "", "" }, "P").Points);
            // A point with only two fields fails, and the message names the ninth line, where it
            // was appended.
            Assert.Contains("Line 9", Assert.Throws<FormatException>(() => NYLParser.Parse(lines.Append("300.0 99.0").ToArray(), "P")).Message);
        }
    }
}
