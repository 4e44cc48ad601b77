/*
 * Creates a Civil 3D layout profile on an alignment from the NYL points held in an ImportModel,
 * and does all the work when constructed. Inside one TransactionHelper.Wrap callback it creates
 * the profile with the model's name, layer and style, adds a PVI for every point, then adds a free
 * circular curve at every curve point. When the points run past the alignment, floating lines are
 * added at both alignment ends first and taken off again once the profile is built.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using TITNYLConverter.Model;
using TITNYLConverter.NYLHelper;

namespace TITNYLConverter.CivilHelper
{
    public class ProfileNYL
    {
        /// <summary>
        /// The model supplies the points and the profile name, layer and style.
        /// </summary>
        ImportModel _model;
        ObjectId AlignmentID { set; get; }
        ObjectId ProfileID { set; get; }
        public ProfileNYL(ObjectId alignmentId, ImportModel model)
        {
            AlignmentID = alignmentId;
            _model = model;
            CreateProfileFromNYLData();
        }

        private void CreateProfileFromNYLData()
        {
            NYLProfile nylData = _model.NYLProfile;
            // With no data or no points, no profile is created and ProfileID keeps its default
            // value.
            if (nylData == null || nylData.Points.Count == 0)
                return;

            TransactionHelper.Wrap((Transaction ta) =>
            {
                var alignment = ta.GetObject(AlignmentID, OpenMode.ForRead) as Alignment;

                CivilDocument civDoc = CivilDocument.GetCivilDocument(HostApplicationServices.WorkingDatabase);
                // The first profile label set style in the document serves as the label style of
                // the created profile.
                var defaultLabelStyle = civDoc.Styles.LabelSetStyles.ProfileLabelSetStyles[0];

                ProfileID = Profile.CreateByLayout(_model.ProfileName, AlignmentID,
                    (ObjectId)_model.ProfileLayer,
                    _model.SelectedProfileStyle,
                    defaultLabelStyle);
                var profile = ta.GetObject(ProfileID, OpenMode.ForWrite) as Profile;

                // When the points run past the alignment's start or end station, the alignment is
                // lengthened by 'length' at both ends so PVIs outside its range can still be
                // added. If it cannot be lengthened, it stays as it is and nothing is removed below.
                var IsExtensionRequired = nylData.IsExtensionRequiredAndOutEstimateExtension(alignment.StartingStation, alignment.EndingStation, out double length);

                // The flag now means the lines were really added, so the removal below runs only
                // in that case.
                if (IsExtensionRequired)
                {
                    IsExtensionRequired = AddFakeEntitiesInStartAndEnd(AlignmentID, length);
                }


                foreach (var nylPoint in nylData.Points)
                {
                    // A failing point is logged and skipped, and the loop goes on with the next
                    // point.
                    try
                    {
                        profile.PVIs.AddPVI(nylPoint.Station, nylPoint.Elevation);
                    }
                    catch
                    {
                        Event.Log(Event.Type.Error, "TIT/NYL Importer", "Unable to add PVI at station" + nylPoint.Station.ToString());
                    }
                }



                // Curves are added in a second pass, after all PVIs exist, each PVI found again by
                // its station and elevation.
                foreach (var nylPoint in nylData.Points)
                {
                    if (nylPoint.IsCurve)
                    {
                        try
                        {
                            var pvi = profile.PVIs.GetPVIAt(nylPoint.Station, nylPoint.Elevation);
                            // Only the radius size is used: a radius of -3000 gives a curve of
                            // radius 3000.
                            profile.Entities.AddFreeCircularCurveByPVIAndRadius(pvi, Math.Abs(nylPoint.Radius));
                        }
                        catch
                        {
                            Event.Log(Event.Type.Error, "TIT/NYL Importer", "Unable to add CircularCurveByPVI at station" + nylPoint.Station.ToString());
                        }
                    }
                }
                if (IsExtensionRequired)
                {
                    RemoveFakeEntities(AlignmentID);
                }
                return;
            });

        }

        /// <summary>
        /// Removes whichever entities sit at the alignment's current start and end stations; any
        /// error is swallowed and nothing is reported.
        /// </summary>
        private static void RemoveFakeEntities(ObjectId AlignmentID)
        {
            TransactionHelper.Wrap((Transaction ta) =>
            {
                try
                {
                    var alignment = ta.GetObject(AlignmentID, OpenMode.ForWrite) as Alignment;
                    var entityFakeStart = alignment.Entities.EntityAtStation(alignment.StartingStation);
                    var entityFakeEnd = alignment.Entities.EntityAtStation(alignment.EndingStation);
                    alignment.Entities.Remove(entityFakeStart);
                    alignment.Entities.Remove(entityFakeEnd);
                }
                catch { }
            });
        }

        /// <summary>
        /// Returns whether both lines were added. On a failure it is logged, and a start line
        /// already added is taken out again, so the alignment keeps its ends.
        /// </summary>
        private static bool AddFakeEntitiesInStartAndEnd(ObjectId AlignmentID, double length)
        {
            bool added = false;
            TransactionHelper.Wrap((Transaction ta) =>
            {
                try
                {
                    var alignment = ta.GetObject(AlignmentID, OpenMode.ForWrite) as Alignment;
                    // Declared outside the inner try so the start line can be removed if adding
                    // the end line fails.
                    AlignmentEntity fakeStart = null;
                    try
                    {
                        var entityStart = alignment.Entities.EntityAtStation(alignment.StartingStation);

                        // The argument order differs: length first for the line at the start
                        // entity, entity id first for the line at the end entity.
                        fakeStart = alignment.Entities.AddFloatingLine(length, entityStart.EntityId);
                        var entityEnd = alignment.Entities.EntityAtStation(alignment.EndingStation);
                        alignment.Entities.AddFloatingLine(entityEnd.EntityId, length);
                        added = true;
                    }
                    catch (Exception e)
                    {
                        if (fakeStart != null)
                            alignment.Entities.Remove(fakeStart);
                        Event.Log(Event.Type.Error, "TIT/NYL Importer", "Unable to extend the alignment for the profile: " + e.Message);
                    }
                }
                catch { }
            });
            // The result is set inside the callback and read after Wrap returns.
            return added;
        }
    }
}
