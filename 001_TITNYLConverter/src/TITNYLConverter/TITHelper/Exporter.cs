/*
 * Writes the user's selections from an export model to files in its output folder: each checked
 * top-level item becomes a TIT file and each checked child a NYL file. Everything runs inside one
 * try block, so the first exception stops the remaining writes, keeps the files already written,
 * and is only logged to the Civil event log.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil;
using TITNYLConverter.CivilHelper;
using TITNYLConverter.NYLHelper;
using TITNYLConverter.Model;
using AutoCAD.Extensions.Geometry;
using Autodesk.AutoCAD.Colors;
using AutoCAD.Extensions.Civil.ApplicationServices;
using TITNYLConverter.TITHelper;

namespace TITNYLConverter.TITHelper
{
    public class Exporter
    {
        public static void Execute(ExportModel Model)
        {
            try
            {
                foreach (ExportableObject exportableObject in Model.Items)
                {
                    if (exportableObject.IsChecked)
                    {
                        var tit = new TITEntities(exportableObject.CivilID);
                        tit.WriteFile(Model.OutPutPath);
                    }

                    // Children are visited whether or not their parent item is checked.
                    foreach (ExportableObject profile in exportableObject.ChildObjects)
                    {
                        if (profile.IsChecked)
                        {
                            var nyl = new NYLProfile(profile.CivilID);
                            nyl.WriteFile(Model.OutPutPath);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Autodesk.Civil.DatabaseServices.Event.Log(Autodesk.Civil.DatabaseServices.Event.Type.Error, "TIT/NYL Exporter", ex.Message);

            }
        }
    }
}
