/*
 * Exercises the binary TRA/GRA track and gradient import and export on the working drawing.
 * WriteTra and WriteGra encode fixture rows in the record layout the readers expect. Import loads
 * both files into an ImportModel, builds the alignment with AlignmentTRA and then its profile with
 * ProfileHelper, and returns the alignment's id. Export tests hand Exporter a model whose tree
 * names the alignment and its profile, then read the written files back through TraEntities and
 * GraEntities and compare them with records rebuilt from the drawing objects. The remaining tests
 * check ProfileHelper's station and curve arithmetic directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Syleto.Import;
using Syleto.Import.CivilHelper;
using Syleto.Import.GraHelper;
using Syleto.Import.TraHelper;
using ExportModel = TITNYLConverter.Model.ExportModel;
using ExportableObject = TITNYLConverter.Model.ExportableObject;
using AddhocCANTType = Toporail.Model.Import.AddhocCANTType;
using Xunit;

namespace AddinTests
{
    /// <summary>003: the TRA/GRA import and export, run as TRAGRAAddin runs them after the dialog's OK.</summary>
    public class TraGraTests : Drawing
    {
        // Line, clothoid into a right-hand arc of radius 200, a station jump of +40 at the arc's end,
        // line; cant in mm. Each row: start radius, end radius, X, Y, tangent angle, chainage, id, length, start cant, end cant.
        private static readonly double[][] Tra =
        {
            new double[] { 0, 0, 0, 0, 0, 0, 5, 0, 0, 0 },
            new double[] { 0, 0, 2000, 1000, 1.5707963267948966, 1000, 0, 100, 0, 0 },
            new double[] { 0, 200, 2100, 1000, 1.5707963267948966, 1100, 2, 50, 0, 120 },
            new double[] { 200, 200, 2149.921931493628, 997.9189906598294, 1.6957963267948966, 1150, 1, 60, 120, 120 },
            new double[] { 0, 0, 2207.4511411652675, 981.6872038047703, 1.9957963267948966, 1210, 6, 40, 0, 0 },
            new double[] { 0, 0, 2207.4511411652675, 981.6872038047703, 1.9957963267948966, 1250, 0, 100, 120, 0 },
            new double[] { 0, 0, 2298.555014460671, 940.4551256304278, 1.9957963267948966, 1350, 0, 0, 0, 0 },
        };

        // Chainage, height, radius (crest negative), tangent length; the first row is the header.
        private static readonly double[][] Gra =
        {
            new double[] { 3, 0, 0, 999 },
            new double[] { 1000, 50, 0, 0 },
            new double[] { 1100, 55, -2000, 0 },
            new double[] { 1350, 52, 0, 0 },
        };

        /// <summary>
        /// Each row, the header included, is written as its first six values as doubles, the id as
        /// a 16-bit short, the last three values as doubles and a 4-byte float zero, which makes 78
        /// bytes per record.
        /// </summary>
        private string WriteTra(double[][] records)
        {
            var path = Path.Combine(Folder, "T1.TRA");
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                foreach (var r in records)
                {
                    foreach (var value in r.Take(6)) writer.Write(value);
                    writer.Write((short)r[6]);
                    foreach (var value in r.Skip(7)) writer.Write(value);
                    writer.Write(0f);
                }
            }
            return path;
        }

        /// <summary>
        /// Each row is four doubles followed by a 4-byte int zero, 36 bytes per record. In every
        /// fixture here, the header row's first value equals the number of rows after it.
        /// </summary>
        private string WriteGra(double[][] records)
        {
            var path = Path.Combine(Folder, "G1.GRA");
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                foreach (var r in records)
                {
                    foreach (var value in r) writer.Write(value);
                    writer.Write(0);
                }
            }
            return path;
        }

        /// <summary>Fills the model as the import dialog does when both files are picked and OK is pressed, then runs the command's steps.</summary>
        private ObjectId Import(double[][] gra = null, Action<ImportModel> choose = null, double[][] tra = null)
        {
            // IsTrackBased false and Tangent cant are the defaults. The choose callback runs after
            // them, so a test can switch to a reference alignment before AlignmentTRA reads the
            // model.
            var model = new ImportModel { TraData = new TraEntities(WriteTra(tra ?? Tra)), GraData = new GraEntities(WriteGra(gra ?? Gra)), IsTrackBased = false, CANTType = AddhocCANTType.Tangent };
            choose?.Invoke(model);
            var alignmentTRA = new AlignmentTRA(model);
            // The profile is built on the alignment just created, so it has to come second.
            ProfileHelper.CreateCivilProfileFromGra(model, alignmentTRA.civilAlignment);
            return alignmentTRA.civilAlignment;
        }

        /// <summary>
        /// Opens the object for read in a new transaction started on the working database.
        /// </summary>
        private static T Open<T>(ObjectId id) where T : DBObject =>
            (T)HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction().GetObject(id, OpenMode.ForRead);

        [Fact]
        public void ImportBuildsTheAlignmentWithItsStationEquationAndCantAndTheProfileOnIt()
        {
            var alignment = Open<Alignment>(Import());

            Assert.Equal(("T1", AlignmentType.Rail), (alignment.Name, alignment.AlignmentType));
            // The header, the id-6 jump row and the closing zero-length row add no entity, which
            // leaves line, spiral, arc and the final line.
            Assert.Equal(new[] { typeof(AlignmentLine), typeof(AlignmentSpiral), typeof(AlignmentArc), typeof(AlignmentLine) }, alignment.Entities.Select(e => e.GetType()));
            Assert.Equal(new[] { 1000.0, 1100, 1150, 1210 }, alignment.Entities.Cast<AlignmentCurve>().Select(c => Math.Round(c.StartStation, 3)));
            // The id-6 row at chainage 1210 with length 40 becomes a station equation, back 1210
            // and ahead 1250.
            Assert.Equal((1210.0, 1210.0, 1250.0), alignment.StationEquations.Select(e => (Math.Round(e.RawStationBack, 3), Math.Round(e.StationBack, 3), e.StationAhead)).Single());
            // Cant in the file is in millimetres, so 120 becomes 0.12. The last line's cant falls
            // from 120 to 0 over 100 m from chainage 1250, ending at 1350, which is raw station
            // 1350 − 40 = 1310.
            Assert.Equal(new[] { (1000.0, 0.0), (1100, 0), (1150, 0.12), (1210, 0.12), (1310, 0) },
                alignment.CANTCurves.Single().CANTCriticalStations.Select(s => (Math.Round(s.Station, 3), s.AppliedCANT)));

            var profile = Open<Profile>(alignment.GetProfileIds().Single());
            Assert.Equal("G1", profile.Name);
            // GRA chainage 1350 lands on raw station 1310 for the same reason. The crest's radius
            // of −2000 in the file becomes a circular curve of radius 2000.
            Assert.Equal(new[] { (1000.0, 50.0, 0.0), (1100, 55, 2000), (1310, 52, 0) },
                profile.PVIs.Select(p => (Math.Round(p.RawStation, 3), p.Elevation, (p.VerticalCurve as ProfileCircular)?.Radius ?? 0)));
        }

        [Fact]
        public void ExportWritesTheRecordsThatTheReadersReadBack()
        {
            var alignmentId = Import();
            var profileId = Open<Alignment>(alignmentId).GetProfileIds().Single();
            // A sag parabola of radius 2000 between grades of -2 % and -1/110.
            var profile = Open<Profile>(profileId);
            // PVIs 1100/55, 1200/53 and 1310/52 give grades of −2/100 and −1/110, a change of
            // 1.2/110. A parabola 2000 × 1.2/110 long therefore matches radius 2000.
            profile.Entities.AddFreeSymmetricParabolaByPVIAndCurveLength(profile.PVIs.AddPVI(1200, 53), 2000 * 1.2 / 110);
            // ExportModel's constructor builds the tree's WPF icons; the dialog leaves these items and folder.
            var model = (ExportModel)RuntimeHelpers.GetUninitializedObject(typeof(ExportModel));
            var item = new ExportableObject { Name = "T1", CivilID = alignmentId, IsChecked = true };
            item.ChildObjects.Add(new ExportableObject { Name = "G1", CivilID = profileId, IsChecked = true });
            model.Items = new List<ExportableObject> { item };
            model.OutPutPath = Directory.CreateDirectory(Path.Combine(Folder, "out")).FullName;

            // The files are named after the tree items, T1.TRA and G1.GRA, and are read back from
            // OutPutPath.
            Exporter.Execute(model);

            var tra = new TraEntities(alignmentId).Collection;
            var readTra = new TraEntities(Path.Combine(model.OutPutPath, "T1.TRA")).Collection;
            Func<TrackRecord, object> traFields = r => (r.startRadius, r.endRadius, r.X, r.Y, r.tangentAngle, r.chainage, r.id, r.length, r.startCant, r.endCant);
            // Records rebuilt from the alignment must equal the written file's records field by
            // field.
            Assert.Equal(tra.Select(traFields), readTra.Select(traFields));
            // The header and the jump row keep their ids, 5 and 6, on export.
            Assert.Equal(new short[] { 5, 0, 2, 1, 6, 0, 0 }, readTra.Select(r => r.id));
            Assert.Equal(new[] { 1000.0, 1100, 1150, 1210, 1250, 1350 }, readTra.Skip(1).Select(r => Math.Round(r.chainage, 2)));

            var gra = new GraEntities(profileId).Collection;
            var readGra = new GraEntities(Path.Combine(model.OutPutPath, "G1.GRA")).Collection;
            Func<GradientRecord, object> graFields = r => (r.chainage, r.height, r.radius, r.tangentLength, r.pointIndex);
            Assert.Equal(gra.Select(graFields), readGra.Select(graFields));
            Assert.Equal((6.0, 999.0), (readGra[0].chainage, readGra[0].tangentLength));
            // Chainages follow the alignment's stations, so those from 1250 on include the +40
            // jump. The row at 1210 is the only one with a pointIndex of 1000.
            Assert.Equal(new[] { (1000.0, 0), (1100, 0), (1200, 0), (1210, 1000), (1250, 0), (1350, 0) }, readGra.Skip(1).Select(r => (Math.Round(r.chainage, 2), r.pointIndex)));
            // Radii keep the file's sign rule: the crest at 1100 is −2000 and the added sag is
            // 2000.
            Assert.Equal(new[] { -2000.0, 2000 }, readGra.Where(r => r.radius != 0).Select(r => Math.Round(r.radius, 6)));
        }

        [Theory]
        [InlineData(false, 1000, 1010, 1100)]
        [InlineData(true, 5091.37, 5101.37, 5191.37)]
        public void GradientChainagesAreStationsOfTheReferenceAlignment(bool stationsFromReference, double start, double first, double second)
        {
            // The reference runs 10 m beside the first line, stationed 5000 at x = 1950, with a jump of
            // +41.37 at x = 1970; the gradient's chainages are its stations.
            var referenceId = ObjectId.Null;
            TransactionHelper.Wrap(ta =>
            {
                referenceId = Alignment.Create(CivilApplication.ActiveDocument, "Reference", ObjectId.Null, ObjectId.Null, ObjectId.Null, ObjectId.Null, AlignmentType.Rail);
                var reference = (Alignment)ta.GetObject(referenceId, OpenMode.ForWrite);
                reference.Entities.AddFixedLine(new Point3d(1950, 1010, 0), new Point3d(2350, 1010, 0));
                reference.ReferencePointStation = 5000;
                // The equation's first argument is the raw station 5020 (x = 1970), which jumps
                // ahead to 5061.37.
                reference.StationEquations.Add(5020, 5061.37, StationEquationType.Increasing);
            });

            var alignment = Open<Alignment>(Import(new[] { new double[] { 2, 0, 0, 999 }, new double[] { 5101.37, 50, 0, 0 }, new double[] { 5191.37, 52, 0, 0 } }, model =>
            {
                model.ReferenceAlignment = referenceId;
                model.IsTrackBased = true;
                model.UseStationFromReferencedAlignment = stationsFromReference;
            }));

            // The track starts at x = 2000, 50 m along the reference, which is raw 5050 and, after
            // the +41.37 jump, station 5091.37. Gradient rows 5101.37 and 5191.37 lie at x = 2010
            // and x = 2100, which are track chainages 1010 and 1100.
            Assert.Equal(start, Math.Round(alignment.StartingStation, 3));
            // Taking stations from the reference leaves no station equation on the track;
            // otherwise the TRA's jump at 1210 is kept.
            Assert.Equal(stationsFromReference ? 0 : 1, alignment.StationEquations.Count);
            Assert.Equal(new[] { first, second }, Open<Profile>(alignment.GetProfileIds().Single()).PVIs.Select(p => Math.Round(p.RawStation, 3)));
        }

        [Fact]
        public void ExportKeepsAJumpAheadOfTheElementThatRoundingStartsJustBeforeIt()
        {
            // A line north to chainage 1060.7, whose length sums to 1060.6999999999534, a jump of +40 there, a line.
            var tra = new[]
            {
                new double[] { 0, 0, 0, 0, 0, 0, 3, 0, 0, 0 },
                new double[] { 0, 0, 2600000, 1200000, 0, 1000, 0, 60.7, 0, 0 },
                new double[] { 0, 0, 2600000, 1200060.7, 0, 1060.7, 6, 40, 0, 0 },
                new double[] { 0, 0, 2600000, 1200060.7, 0, 1100.7, 0, 100, 0, 0 },
                new double[] { 0, 0, 2600000, 1200160.7, 0, 1200.7, 0, 0, 0, 0 },
            };
            // Only ids and rounded chainages are checked. The jump row must stay at 1060.7 between
            // the two lines, even though the summed length falls just short of that chainage.
            var records = new TraEntities(Import(new[] { new double[] { 2, 0, 0, 999 }, new double[] { 1000, 50, 0, 0 }, new double[] { 1200.7, 52, 0, 0 } }, tra: tra)).Collection;

            Assert.Equal(new short[] { 3, 0, 6, 0, 0 }, records.Select(r => r.id));
            Assert.Equal(new[] { 1000.0, 1060.7, 1100.7, 1200.7 }, records.Skip(1).Select(r => Math.Round(r.chainage, 2)));
        }

        [Fact]
        public void RawStationsSubtractTheJumpsPassed()
        {
            var alignment = Open<Alignment>(Import());
            // The first argument is a raw station: raw 1300 is station 1340 after the +40 jump, so
            // this adds a further +60.
            alignment.StationEquations.Add(1300, 1400, StationEquationType.Increasing);

            // 1200 lies before both jumps and stays 1200. 1260 has passed the +40 jump and is raw
            // 1220. 1450 has passed +40 and +60 and is raw 1350.
            Assert.Equal(new[] { 1200.0, 1220, 1350 }, new[] { 1200, 1260, 1450 }.Select(s => Math.Round(ProfileHelper.GetRawStation(alignment, s), 3)));
        }

        [Fact]
        public void CurveEndsLieATangentLengthFromThePviAndASagittaOffIt()
        {
            // With 100, 50, 20 and a radius of 1000 or −1000, the ends are expected 20 either side
            // of station 100. Their elevations differ from 50 by 0.2 = 20²/(2 × 1000): below at
            // the PVC for 1000, above at the PVT for −1000.
            var pvc = ProfileHelper.GetPVC_Circular(100, 50, 20, 1000);
            var pvt = ProfileHelper.GetPVT_Circular(100, 50, 20, -1000);

            Assert.Equal((80, 49.8), (pvc.PVC_Sta, Math.Round(pvc.PVC_Elev, 3)));
            Assert.Equal((120, 50.2), (pvt.PVT_Sta, Math.Round(pvt.PVT_Elev, 3)));
            // Continues from (100, 50) through (80, 50) a further 5, giving (75, 50).
            Assert.Equal((75.0, 50.0), ProfileHelper.ExtendPVCWithVector(100, 50, 80, 50, 5));
        }
    }
}
