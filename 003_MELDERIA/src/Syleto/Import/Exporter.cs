using Autodesk.Civil.DatabaseServices;
using Syleto.Import.GraHelper;
using Syleto.Import.TraHelper;
using TITNYLConverter.Model;

namespace Syleto.Import
{
    public class Exporter
    {
        /// <summary>
        /// Writes a .TRA file for each ticked alignment and a .GRA file for each ticked profile into
        /// the chosen folder, each named after its alignment or profile.
        /// </summary>
        public static void Execute(ExportModel Model)
        {
            try
            {
                foreach (ExportableObject exportableObject in Model.Items)
                {
                    if (exportableObject.IsChecked)
                    {
                        new TraEntities(exportableObject.CivilID).WriteFile(Model.OutPutPath);
                    }

                    foreach (ExportableObject profile in exportableObject.ChildObjects)
                    {
                        if (profile.IsChecked)
                        {
                            new GraEntities(profile.CivilID).WriteFile(Model.OutPutPath);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Event.Log(Event.Type.Error, "TRA/GRA Exporter", ex.Message);
            }
        }
    }
}
