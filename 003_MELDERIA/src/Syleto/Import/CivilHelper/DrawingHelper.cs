/*
 * Collects the ids and names of alignment styles, alignment label set styles, profile styles and
 * layers from the drawing, and finds the folder the active drawing lives in. Each lookup opens
 * objects for read inside a callback passed to TransactionHelper.Wrap and fills a local map
 * captured by that callback. The three style lookups return their entries ordered by name, while
 * the layer lookup keeps table order. The methods are static and share no state.
 */
namespace Syleto.Import.CivilHelper;

using System.Collections.Generic;
using static System.Environment;
using System.IO;
using System.Linq;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

public class DrawingHelper {
    /// <summary>
    /// Takes its style collection from the CivilDocument passed in, while the layer and folder
    /// lookups use the active document instead.
    /// </summary>
    public static Dictionary<ObjectId, string> GetAlignmentStyles(CivilDocument doc) {
        var Styles = doc.Styles.AlignmentStyles;
        var Names = new Dictionary<ObjectId, string>();


        AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(x => {
            // Any exception while reading is swallowed, so the map keeps only the entries added
            // before the failure and may come back partial or empty.
            try {
                foreach (ObjectId item in Styles) {
                    AlignmentStyle style = (AlignmentStyle)x.GetObject(item, OpenMode.ForRead);
                    Names.Add(item, style.Name);
                }
            } catch {
            }
        });


        // Sorting by name alone is safe when two styles share a name, because the keys are ids.
        var sortedDict = from entry in Names orderby entry.Value ascending select entry;

        return sortedDict.ToDictionary(x => x.Key, x => x.Value);
    }

    public static Dictionary<ObjectId, string> GetAlignmentlabelStyles(CivilDocument doc) {
        var Styles = doc.Styles.LabelSetStyles.AlignmentLabelSetStyles;
        var Names = new Dictionary<ObjectId, string>();


        AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(x => {
            try {
                foreach (ObjectId item in Styles) {
                    AlignmentLabelSetStyle style = (AlignmentLabelSetStyle)x.GetObject(item, OpenMode.ForRead);
                    Names.Add(item, style.Name);
                }
            } catch {
            }
        });


        var sortedDict = from entry in Names orderby entry.Value ascending select entry;

        return sortedDict.ToDictionary(x => x.Key, x => x.Value);
    }

    public static Dictionary<ObjectId, string> GetProfileStyles(CivilDocument doc) {
        var Styles = doc.Styles.ProfileStyles;
        var Names = new Dictionary<ObjectId, string>();


        AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(x => {
            try {
                foreach (ObjectId item in Styles) {
                    ProfileStyle style = (ProfileStyle)x.GetObject(item, OpenMode.ForRead);
                    Names.Add(item, style.Name);
                }
            } catch {
            }
        });


        var sortedDict = from entry in Names orderby entry.Value ascending select entry;

        return sortedDict.ToDictionary(x => x.Key, x => x.Value);
    }


    /// <summary>
    /// Unlike the style methods, this works on the active document, so it depends on which drawing
    /// is active when it is called.
    /// </summary>
    public static Dictionary<ObjectId, string> GetLayerIDS() {
        var IDS = new Dictionary<ObjectId, string>();

        Document doc = Application.DocumentManager.MdiActiveDocument;
        Database db = doc.Database;

        AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(x => {
            try {
                LayerTable acLyrTbl = (LayerTable)x.GetObject(db.LayerTableId, OpenMode.ForRead);
                {
                    foreach (ObjectId acObjId in acLyrTbl) {
                        LayerTableRecord acLyrTblRec = (LayerTableRecord)x.GetObject(acObjId, OpenMode.ForRead);
                        IDS.Add(acObjId, acLyrTblRec.Name);
                    }
                }
            } catch {
            }
        });

        return IDS;
    }

    public static string GetDrawingDirectoryPath() {
        var doc = Application.DocumentManager.MdiActiveDocument;

        HostApplicationServices hs = HostApplicationServices.Current;


        string filepath = "";
        try {
            // FindFile resolves the document name to a full path, and GetDirectoryName keeps only
            // the folder, so a drawing at C:\Jobs\site.dwg yields C:\Jobs.
            filepath = hs.FindFile(doc.Name, doc.Database, FindFileHint.Default);
            filepath = Path.GetDirectoryName(filepath);
        } catch {
            // If the file can't be resolved, the user's My Documents folder is used, so callers
            // always get a folder path back.
            filepath = GetFolderPath(SpecialFolder.MyDocuments);
        }


        return filepath;
    }
}
