using System.IO;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AutoCAD.Extensions.UI.Runtime;
using MELDERIA.Toolkit.AssemblyResolver;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using Syleto.Import.CivilHelper;
using Syleto.Import.UI;
using TITNYLConverter.Model;
using ExportDialog = TITNYLConverter.UI.ExportDialog;

namespace Syleto.Import
{
    /// <summary>
    /// Add-in entry point for the TRAGRAImport and TRAGRAExport commands; the import dialog passes
    /// Instance to its base class.
    /// </summary>
    public class TRAGRAAddin : AutoCADAddin
    {
        public static TRAGRAAddin Instance { get; private set; }

        /// <summary>
        /// Runs once before first use of the type, so dependencies placed beside the add-in
        /// assembly can be resolved before any command runs.
        /// </summary>
        static TRAGRAAddin()
        {
            AssemblyResolver.Instance.AddAssemblyDirectory(InstallDir);
        }

        public TRAGRAAddin() : base(typeof(TRAGRAAddin))
        {
            Instance = this;
        }

        [RibbonButtonFromResource(
           typeof(Properties.Resources),
           SmallImageKey = "TRAGRA_Import_16",
           Size = RibbonItemSize.Standard,
           Orientation = System.Windows.Controls.Orientation.Horizontal,
           TextKey = "Import",
           ToolTipKey = "ImportToolTip")]

        [CommandMethod("TRAGRAImport")]
        public void ImportData()
        {
            var ImportModel = new ImportModel();

            if (Application.ShowModalWindow(new ImportDialog(ImportModel)).Value)
            {
                AlignmentTRA AlignmentTRA = new AlignmentTRA(ImportModel);
                // Follows the alignment step, which builds the alignment the profile lies on and
                // tells how its stations were taken.
                ProfileHelper.CreateCivilProfileFromGra(ImportModel, AlignmentTRA.civilAlignment);
            }
        }

        [RibbonButtonFromResource(
           typeof(Properties.Resources),
           SmallImageKey = "TRAGRA_Export_16",
           Size = RibbonItemSize.Standard,
           Orientation = System.Windows.Controls.Orientation.Horizontal,
           TextKey = "Export",
           ToolTipKey = "ExportToolTip")]

        [CommandMethod("TRAGRAExport")]
        public void ExportData()
        {
            // The selection of alignments and profiles and the folder are the TIT/NYL export's,
            // under this export's title.
            var ExportModel = new ExportModel();

            if (Application.ShowModalWindow(new ExportDialog(ExportModel) { Title = Properties.Resources.ExportTitle }).Value)
            {
                Exporter.Execute(ExportModel);
            }
        }

        /// <summary>
        /// Installation folder of the add-in, where its dependencies lie.
        /// </summary>
        public static DirectoryInfo InstallDir => new FileInfo(typeof(TRAGRAAddin).Assembly.Location).Directory;
    }
}
