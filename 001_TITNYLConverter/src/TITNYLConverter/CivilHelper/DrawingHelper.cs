/*
 * Reads data from the active AutoCAD and Civil 3D drawing for the converter's user interface. It
 * returns alignment, alignment label set and profile style names keyed by ObjectId, layer names, a
 * tree of alignments with their profiles, and the folder holding the drawing. Each reader creates
 * its result collection, fills it inside a callback run by TransactionHelper.Wrap, and returns it
 * after Wrap returns. Style lists are rebuilt in name order, and layers keep table order.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Utilities;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using TITNYLConverter.Model;
using TITNYLConverter.NYLHelper;

namespace TITNYLConverter.CivilHelper
{
    public class DrawingHelper
    {
        /// <summary>
        /// Gets Alignment style names types from the civil document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static Dictionary<ObjectId, string> GetAlignmentStyles(CivilDocument doc)
        {
            var Names = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap((Transaction ta) =>
            {
                try
                {
                    // An exception anywhere in the loop is swallowed by the empty catch, so the
                    // styles read before it are still returned and later ones are left out.
                    foreach (ObjectId styleId in doc.Styles.AlignmentStyles)
                    {
                        AlignmentStyle style = ta.GetObject(styleId, OpenMode.ForRead) as AlignmentStyle;
                        Names.Add(styleId, style.Name);
                    }
                }
                catch
                {

                }
                return;
            });

            // The entries are reinserted into a new dictionary sorted by name, so "Basic" is added
            // before "Road".
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Gets Alignment label style Names type from the civil document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static Dictionary<ObjectId, string> GetAlignmentlabelStyles(CivilDocument doc)
        {
            var Names = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap((Transaction ta) =>
            {
                try
                {
                    // Label set styles come from LabelSetStyles, not from the plain style
                    // collections used by the other two readers.
                    foreach (ObjectId styleId in doc.Styles.LabelSetStyles.AlignmentLabelSetStyles)
                    {
                        AlignmentLabelSetStyle style = ta.GetObject(styleId, OpenMode.ForRead) as AlignmentLabelSetStyle;
                        Names.Add(styleId, style.Name);
                    }
                }
                catch
                {

                }
                return;
            });

            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Gets profile style name types from the civil document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static Dictionary<ObjectId, string> GetProfileStyles(CivilDocument doc)
        {
            var Names = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap((Transaction ta) =>
            {
                try
                {
                    foreach (ObjectId styleId in doc.Styles.ProfileStyles)
                    {
                        ProfileStyle style = ta.GetObject(styleId, OpenMode.ForRead) as ProfileStyle;
                        Names.Add(styleId, style.Name);
                    }
                }
                catch
                {

                }
                return;
            });

            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Uses the active document's database rather than a passed document, and returns layers in
        /// layer table order without sorting.
        /// </summary>
        public static Dictionary<ObjectId, string> GetLayerIDS()
        {
            var IDS = new Dictionary<ObjectId, string>();
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            TransactionHelper.Wrap((Transaction ta) =>
            {
                try
                {
                    // As with the style readers, an error stops the walk and keeps the layers
                    // already added.
                    var lt = ta.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (var id in lt)
                    {
                        var layer = ta.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                        IDS.Add(id, layer.Name);
                    }
                }
                catch
                {

                }
                return;
            });
            return IDS;
        }

        public static List<ExportableObject> ReadExportableAlignment()
        {
            var result = new List<ExportableObject>();
            TransactionHelper.Wrap((Transaction ta) =>
            {
                // Every alignment in the working database is checked; the ids come back as objects
                // and are unboxed below.
                var alignmentIDS = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>();
                foreach (var align in alignmentIDS)
                {
                    ObjectId alignmentID = (ObjectId)align;
                    Alignment alignment = ta.GetObject(alignmentID, OpenMode.ForRead) as Alignment;
                    // An alignment is listed when it has at least one entity or is a rail
                    // alignment; for example, an empty alignment of another type is left out along
                    // with all its profiles.
                    if (alignment.Entities.Count != 0 || alignment.AlignmentType == AlignmentType.Rail)
                    {
                        var parent = new ExportableObject
                        {
                            Icon = Properties.Resources.alignmentIcon.ToImageSource(),
                            Name = alignment.Name,
                            CivilID = alignmentID,
                            IsExpanded = true
                        };

                        // Each profile becomes a child node with the profile icon, in the order
                        // GetProfileIds returns them.
                        foreach (ObjectId profileID in alignment.GetProfileIds())
                        {
                            Profile profile = ta.GetObject(profileID, OpenMode.ForRead) as Profile;
                            var child = new ExportableObject
                            {
                                Name = profile.Name,
                                Icon = Properties.Resources.profileIcon.ToImageSource(),
                                CivilID = profileID,
                                IsExpanded = true
                            };
                            parent.ChildObjects.Add(child);
                            parent.IsExpanded = true;
                        }
                        result.Add(parent);
                    }
                }

                return;
            });
            // Only the top level is sorted by name; children keep their profile order.
            return result.OrderBy(e => e.Name).ToList();
        }
        /// <summary>
        /// Returns the folder of the active drawing's file, or the user's Documents folder if
        /// finding the file or taking its folder throws.
        /// </summary>
        public static string GetDrawingDirectoryPath()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            HostApplicationServices app = HostApplicationServices.Current;
            string pathName = "";
            try
            {
                // FindFile resolves the document name to a full path, and GetDirectoryName cuts it
                // down to the containing folder.
                pathName = app.FindFile(doc.Name, doc.Database, FindFileHint.Default);
                pathName = System.IO.Path.GetDirectoryName(pathName);
            }
            catch
            {
                pathName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            }
            return pathName;
        }
    }
}
