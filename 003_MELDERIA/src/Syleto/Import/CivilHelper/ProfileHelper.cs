/*
 * Builds a Civil 3D layout profile on an alignment from imported gradient records.
 * CreateCivilProfileFromGra turns each record's chainage into a raw station, either on the
 * alignment itself or through a reference alignment, and adds PVIs. It then attaches free circular
 * curves at the PVIs of records with a non-zero radius. While this runs, temporary floating lines
 * lengthen the alignment at both ends. If the finished profile stops short of the alignment, a
 * yes/no prompt offers to extend it with tangents that continue its end slopes.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;

namespace Syleto.Import.CivilHelper
{
    public class ProfileHelper
    {
        /// <summary>
        /// Returns without doing anything when there are no gradient data, no records or a null
        /// alignment id. A failing PVI or curve is logged as a warning and skipped, and any other
        /// failure is logged before the import stops.
        /// </summary>
        public static void CreateCivilProfileFromGra(ImportModel Model, ObjectId AlignmentID)
        {
            var pt = Model.GraData;
            if (pt == null || AlignmentID.IsNull || pt.Collection == null || pt.Collection.Count == 0) 
                return;

            Database DB = HostApplicationServices.WorkingDatabase;
            CivilDocument CivilDoc = CivilDocument.GetCivilDocument(DB);
            var ProfileStyle = DrawingHelper.GetProfileStyles(CivilDoc);
            ObjectId ProfileId = new ObjectId();
            AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
            {
                try
                {
                    ObjectId PLS_StyleId = CivilDoc.Styles.LabelSetStyles.ProfileLabelSetStyles[0];
                    // Opened for write here; at the end its starting and ending stations are
                    // compared with the profile's.
                    var alignment = ta.GetObject(AlignmentID, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Alignment;

                    ProfileId = Autodesk.Civil.DatabaseServices.Profile.CreateByLayout(
                        Model.ProfileName, AlignmentID, Model.ProfileLayer, Model.SelectedProfileStyle, PLS_StyleId);
                    // The step after this wraps the PVI and curve passes: the alignment is
                    // lengthened by temporary lines and trimmed again only if both lines were
                    // added.
                    var Profile = ta.GetObject(ProfileId, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Profile;

                    // Added for fixing bug of enlarging profile

                    bool isExtended = AddFakeEntitiesInStartAndEnd(AlignmentID);

                    #region --- Add PVIs  
                    // Starts at index 1: the first record is the file's header (the record count
                    // and 999), not a point. Its radius is 0, so the next loop passes it by.
                    for (int i = 1; i <= pt.Collection.Count - 1; i++)
                    {
                        var entity = pt.Collection[i];
                        try
                        {
                            // NaN comes only from the reference-alignment path when no station
                            // could be measured; such a record gets no PVI.
                            var Station = GetStation(ta, Model.ReferenceAlignment, AlignmentID, pt.Collection, entity.chainage,
                                Model.IsTrackBased, Model.UseStationFromReferencedAlignment, Model.IsStationAddedSuccessfully);

                            if (double.IsNaN(Station))
                                continue;
                            // On the first placed record with a radius, an extra PVI goes ahead of
                            // the curve start so the curve has a tangent to sit on.
                            if (i == 1 && entity.radius != 0)
                            {
                                // The extra point lies 5 units beyond the curve start, on the line
                                // running from the PVI through that start.
                                var PVC_Circular = GetPVC_Circular(Station, entity.height, entity.tangentLength, entity.radius);
                                var ExtendedPVC = ExtendPVCWithVector(Station, entity.height, PVC_Circular.Item1, PVC_Circular.Item2, 5.0);

                                Profile.PVIs.AddPVI(ExtendedPVC.Item1, ExtendedPVC.Item2);
                            }
                            // The last record with a radius also gets its curve end point as a
                            // PVI, mirroring the start case.
                            if (i == pt.Collection.Count - 1 && entity.radius != 0)
                            {
                                var PVT_Circular = GetPVT_Circular(Station, entity.height, entity.tangentLength, entity.radius);

                                Profile.PVIs.AddPVI(PVT_Circular.Item1, PVT_Circular.Item2);
                            }

                            // The record's own PVI is added after any extra point, so each curve's
                            // PVI has neighbours on both sides.
                            Profile.PVIs.AddPVI(Station, entity.height);
                        }
                        catch (Exception) { Event.Log(Event.Type.Warning, "TRA/GRA Importer", $"Unable to Add PVI at elevation={entity.height}, radius={entity.radius}, tangentLength={entity.tangentLength}"); }
                    }
                    #endregion --- Add PVIs  

                    #region --- Add Circular Curves by PVIs
                    // Covers every record, header included; a zero radius adds no curve.
                    foreach (var item in pt.Collection)
                    {
                        try
                        {
                            if (item.radius != 0)
                            {
                                var Station = GetStation(ta, Model.ReferenceAlignment, AlignmentID, pt.Collection, item.chainage,
                                    Model.IsTrackBased, Model.UseStationFromReferencedAlignment, Model.IsStationAddedSuccessfully);

                                // If we are near the start or the end, snap to that end
                                if (Math.Abs(Station - alignment.EndingStation) < 0.0001)
                                    Station = alignment.EndingStation;
                                if (Math.Abs(Station - alignment.StartingStation) < 0.0001)
                                    Station = alignment.StartingStation;

                                // The radius sign is dropped here; it only steers whether PVC and
                                // PVT heights fall below or above the PVI.
                                var PVI = Profile.PVIs.GetPVIAt(Station, item.height);
                                Profile.Entities.AddFreeCircularCurveByPVIAndRadius(PVI, Math.Abs(item.radius));
                            }
                        }
                        catch (Exception ) { Event.Log(Event.Type.Warning, "TRA/GRA Importer", "Unable to add CircularCurveByPVI at station" + item.chainage); }
                    }
                    #endregion --- Add Circular Curves by PVIs

                    // Remove added entities in start and end
                    if (isExtended)
                        RemoveFakeEntities(AlignmentID);
                    // Runs after the temporary lines are removed, so the profile is compared with
                    // the alignment's own ends.
                    ExtendProfileWhenShorter(alignment, Profile);
                }
                catch (Exception E) { Event.Log(Event.Type.Warning, "TRA/GRA Importer", E.Message); }
            });
        }

        #region --- Profile Extension
        /// <summary>
        /// Nothing changes unless the user answers Yes. Each short end gets a fixed tangent from
        /// the outermost PVI to the alignment end, at the slope between that PVI and its neighbour,
        /// so at least two PVIs are needed. Each side logs its own outcome.
        /// </summary>
        private static void ExtendProfileWhenShorter(Autodesk.Civil.DatabaseServices.Alignment alignment, Autodesk.Civil.DatabaseServices.Profile profile)
        {
            double profileStartStation = profile.StartingStation;
            double profileEndStation = profile.EndingStation;
            double alignmentStartStation = alignment.StartingStation;
            double alignmentEndStation = alignment.EndingStation;

            // Gaps of 0.000001 or less count as reaching the end.
            bool startIsShorter = (profileStartStation - alignmentStartStation) > 0.000001;
            bool endIsShorter = (alignmentEndStation - profileEndStation) > 0.000001;

            if (!(startIsShorter || endIsShorter))
                return;

            if (System.Windows.Forms.MessageBox.Show(Properties.Resources.ProfileExtendedQuestion, Properties.Resources.ExtendProfile,
                    System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                return;

            var pvis = profile.PVIs;

            if (startIsShorter && pvis.Count > 1)
            {
                try
                {
                    var firstPVI = pvis[0];
                    var secondPVI = pvis[1];
                    // Example: PVIs at (10, 100) and (30, 102) give a slope of 0.1. With the
                    // alignment starting at 0, the elevation is 100 + 0.1·(0 − 10) = 99, so the
                    // tangent runs from (10, 100) to (0, 99) and its logged length is 10.05.
                    double slope = (secondPVI.Elevation - firstPVI.Elevation) / (secondPVI.RawStation - firstPVI.RawStation);
                    double startElevation = firstPVI.Elevation + slope * (alignmentStartStation - firstPVI.RawStation);

                    var tangentFrom = new Point2d(firstPVI.RawStation, firstPVI.Elevation);
                    var tangentTo = new Point2d(alignmentStartStation, startElevation);
                    profile.Entities.AddFixedTangent(tangentFrom, tangentTo);

                    Event.Log(Event.Type.Information, profile.Name + " " + Properties.Resources.StartSuccess, "Length = " + Math.Round(tangentFrom.GetDistanceTo(tangentTo), 2).ToString());
                }
                catch (Exception E) { Event.Log(Event.Type.Warning, Properties.Resources.StartFailed, E.Message); }
            }

            if (endIsShorter && pvis.Count > 1)
            {
                try
                {
                    var lastPVI = pvis[pvis.Count - 1];
                    var previousPVI = pvis[pvis.Count - 2];
                    // Mirrors the start case with the last two PVIs, projecting forward to the
                    // alignment's ending station.
                    double slope = (lastPVI.Elevation - previousPVI.Elevation) / (lastPVI.RawStation - previousPVI.RawStation);
                    double endElevation = lastPVI.Elevation + slope * (alignmentEndStation - lastPVI.RawStation);

                    var tangentFrom = new Point2d(lastPVI.RawStation, lastPVI.Elevation);
                    var tangentTo = new Point2d(alignmentEndStation, endElevation);
                    profile.Entities.AddFixedTangent(tangentFrom, tangentTo);

                    Event.Log(Event.Type.Information, profile.Name + " " + Properties.Resources.EndSuccess, "Length = " + Math.Round(tangentFrom.GetDistanceTo(tangentTo), 2).ToString());
                }
                catch (Exception E) { Event.Log(Event.Type.Warning, Properties.Resources.EndFailed, E.Message); }
            }
        }
        #endregion

        #region --- Extending profile by a small tangent distance
        /// <summary>
        /// Moves the curve start a given length further along the direction from the PVI towards
        /// it, so the returned point lies beyond the start on the incoming tangent.
        /// </summary>
        public static (double x, double y) ExtendPVCWithVector(double pviStation, double pviElevation, double pvcStation, double pvcElevation, double extensionLength)
        {
            var pvi = new Point2d(pviStation, pviElevation);
            var pvc = new Point2d(pvcStation, pvcElevation);

            var dir = pvi.GetVectorTo(pvc);
            var tangentOutward = dir.GetNormal() * extensionLength;

            var extended = pvc + tangentOutward;
            return (extended.X, extended.Y);
        }
        #endregion

        #region --- PVC/PVT Circular
        public static (double PVC_Sta, double PVC_Elev) GetPVC_Circular(double pviStation, double pviElevation, double tangentLength, double radius)
        {
            // The curve start is one tangent length before the PVI's station. Its height is offset
            // by the sagitta of half the angle theta = 2T/|R|: below the PVI for a positive
            // radius, above it for a negative one.
            double x = pviStation - tangentLength;

            // Instead of approximation: y ≈ T^2 / (2R), we use sagita = R*(1-cos(θ/2))
            double theta = 2 * tangentLength / Math.Abs(radius);
            // Example: station 100, height 50, T = 20, R = 1000 gives theta = 0.04 and a sagitta
            // of 1000·(1 − cos 0.02) ≈ 0.2, so the start is (80, 49.8). With a 5-unit extension
            // the extra PVI is near (75.0, 49.75).
            double sagita = Math.Abs(radius) * (1 - Math.Cos(theta / 2));

            double y = radius > 0 ? (pviElevation - sagita) : (pviElevation + sagita);
            return (x, y);
        }

        public static (double PVT_Sta, double PVT_Elev) GetPVT_Circular(double pviStation, double pviElevation, double tangentLength, double radius)
        {
            // Same sagitta and sign rule, one tangent length ahead of the PVI. Callers pass only
            // non-zero radii; with a zero radius theta is not finite and the height comes out NaN.
            double x = pviStation + tangentLength;

            // Instead of approximation: y ≈ T^2 / (2R), we use sagita = R*(1-cos(θ/2))
            double theta = 2 * tangentLength / Math.Abs(radius);
            double sagita = Math.Abs(radius) * (1 - Math.Cos(theta / 2));

            double y = radius > 0 ? (pviElevation - sagita) : (pviElevation + sagita);
            return (x, y);
        }
        #endregion --- PVC/PVT Circular
        /// <summary>
        /// Adds a 400-unit floating line before the first alignment entity and after the last, in
        /// its own transaction, so stations just beyond the original ends can be resolved. Returns
        /// whether both were added; a failure is logged, and a start line already added is taken
        /// out again.
        /// </summary>
        private static bool AddFakeEntitiesInStartAndEnd(ObjectId AlignmentID)
        {
            bool added = false;
            AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
            {
                try
                {
                    var alignment = ta.GetObject(AlignmentID, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as
                        Autodesk.Civil.DatabaseServices.Alignment;

                    AlignmentEntity FakeStart = null;
                    try
                    {
                        var StartEntity = alignment.Entities.EntityAtStation(alignment.StartingStation);
                        FakeStart = alignment.Entities.AddFloatingLine(400.0, StartEntity.EntityId);

                        var EndEntity = alignment.Entities.EntityAtStation(alignment.EndingStation);
                        alignment.Entities.AddFloatingLine(EndEntity.EntityId, 400.0);
                        added = true;
                    }
                    catch (Exception E)
                    {
                        if (FakeStart != null)
                            alignment.Entities.Remove(FakeStart);
                        Event.Log(Event.Type.Warning, "TRA/GRA Importer", "Unable to extend the alignment: " + E.Message);
                    }
                }
                catch { }
            });
            return added;
        }

        /// <summary>
        /// Removes whatever entities lie at the starting and ending stations, which after a
        /// successful AddFakeEntitiesInStartAndEnd are the added lines. Called without that step,
        /// it would remove the alignment's own end entities. Errors are swallowed.
        /// </summary>
        private static void RemoveFakeEntities(ObjectId AlignmentID)
        {
            AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
            {
                try
                {
                    var alignment = ta.GetObject(AlignmentID, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Alignment;

                    var StartEntity = alignment.Entities.EntityAtStation(alignment.StartingStation);
                    var EndEntity = alignment.Entities.EntityAtStation(alignment.EndingStation);

                    alignment.Entities.Remove(StartEntity);
                    alignment.Entities.Remove(EndEntity);
                }
                catch { }
            });
        }

        /// <summary>
        /// Reads the chainage directly on the current alignment when the reference-station option
        /// is set and marked successful, when there is no reference alignment, or when the import
        /// is not track-based. Otherwise the station is mapped through the reference alignment.
        /// </summary>
        static double GetStation(Transaction ta, ObjectId RefAlignmentID, ObjectId CurrentAlignment, List<GraHelper.GradientRecord> Entities, double CurrentStation
             , bool IsTrackBased, bool useStationFromRefAlignment, bool isAddedSucc)
        {
            if (isAddedSucc & useStationFromRefAlignment)
                return GetRawStation(CurrentAlignment, CurrentStation, ta);

            if (RefAlignmentID.IsNull || !IsTrackBased)
                return GetRawStation(CurrentAlignment, CurrentStation, ta);

            return GetStationOnRefAlignment(ta, RefAlignmentID, CurrentAlignment, Entities, CurrentStation);
        }

        /// <summary>
        /// Finds the chainage's raw station on the reference alignment, temporarily lengthening
        /// that alignment if the station is out of range. DistanceToAlignment then gives the
        /// matching station on the current alignment. If that call throws, NaN is returned.
        /// </summary>
        static double GetStationOnRefAlignment(Transaction ta, ObjectId refAlignmentID, ObjectId CurrentAlignment, List<GraHelper.GradientRecord> Entities, double CurrentStation)
        {
            var Current = ta.GetObject(CurrentAlignment, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
            var Ref = ta.GetObject(refAlignmentID, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;

            double Station = GetRawStation(Ref, CurrentStation);
            bool isExtended = false;

            if (Station < Ref.StartingStation || Station > Ref.EndingStation)
            {
                isExtended = AddFakeEntitiesInStartAndEnd(refAlignmentID);
            }

            double STA = double.NaN;
            double ST = double.NaN;
            try
            {
                Ref.DistanceToAlignment(Station, Current, out ST, out STA);
            }
            catch { }
            if (isExtended)
                RemoveFakeEntities(refAlignmentID);
            return STA;
        }

        /// <summary>
        /// Undoes station equations: for each equation, in stored order, whose ahead station has
        /// been reached, the jump (ahead − back) is subtracted, and the walk stops at the first
        /// equation not reached. Example: with back 1000 and ahead 1200, station 1500 gives 1300,
        /// while 900 stays 900.
        /// </summary>
        public static double GetRawStation(Autodesk.Civil.DatabaseServices.Alignment alignment, double jumpedStation)
        {
            var equations = alignment.StationEquations;
            double CumDeduct = jumpedStation;
            foreach (var equation in equations)
            {
                double stationBack = equation.StationBack;
                double stationAhead = equation.StationAhead;
                if (jumpedStation < stationAhead)
                    break;
                double deductValue = stationAhead - stationBack;
                CumDeduct -= deductValue;
            }
            return CumDeduct;
        }

        /// <summary>
        /// Opens the alignment for read in the caller's transaction and delegates to the overload
        /// above.
        /// </summary>
        public static double GetRawStation(ObjectId alignmentId, double jumpedStation, Transaction ta)
        {
            var alignment = ta.GetObject(alignmentId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
            return GetRawStation(alignment, jumpedStation);
        }
    }
}
