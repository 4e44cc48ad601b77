/*
 * Plugs the TIT/NYL converter into AutoCAD with two ribbon commands. Import shows a dialog that
 * fills an ImportModel and then builds a Civil alignment and its profile from it. Export fills an
 * ExportModel and hands it to Exporter. The static constructor registers the install folder with
 * the assembly resolver before any instance exists. The instance constructor publishes itself in
 * Instance, which both dialogs pass to their base class, so the add-in must be constructed before
 * either dialog is opened.
 */
using System.IO;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AutoCAD.Extensions.UI.Runtime;
using MELDERIA.Toolkit.AssemblyResolver;
using TITNYLConverter.Model;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using TITNYLConverter.UI;
using TITNYLConverter.CivilHelper;
using TITNYLConverter.TITHelper;

namespace TITNYLConverter
{
    public class TITNYLConverterAddin : AutoCADAddin
    {

        public static TITNYLConverterAddin Instance { get; private set; }

        static TITNYLConverterAddin()
        {
            AssemblyResolver.Instance.AddAssemblyDirectory(InstallDir);
        }

        public TITNYLConverterAddin() : base(typeof(TITNYLConverterAddin))
        {
            Instance = this;
        }

        [RibbonButtonFromResource(
           typeof(Properties.Resources),
           SmallImageKey = "TITNYL_Import_16",
           Size = RibbonItemSize.Standard,
           Orientation = System.Windows.Controls.Orientation.Horizontal,
           TextKey = "Import",
           ToolTipKey = "")]

        [CommandMethod("TITNYLImport")]
        public void ImportData()
        {
            var ImportModel = new ImportModel();

            // Nothing is imported unless the dialog closes with true.
            if (Application.ShowModalWindow(new ImportDialog(ImportModel)).Value)
            {
                AlignmentTIT AlignmentTIT = new AlignmentTIT(ImportModel);
                // Built after AlignmentTIT because it takes that object's civilAlignment.
                ProfileNYL ProfileNYL = new ProfileNYL(AlignmentTIT.civilAlignment, ImportModel);
            }
        }

        [RibbonButtonFromResource(
           typeof(Properties.Resources),
           SmallImageKey = "TITNYL_Export_16",
           Size = RibbonItemSize.Standard,
           Orientation = System.Windows.Controls.Orientation.Horizontal,
           TextKey = "Export",
           ToolTipKey = "")]

        [CommandMethod("TITNYLExport")]
        public void ExportData() 
        {
            var ExportModel = new ExportModel();

            // Exporter.Execute runs only when the dialog returns true.
            if (Application.ShowModalWindow(new ExportDialog(ExportModel)).Value)
            {
                Exporter.Execute(ExportModel);
            }
        }

        /// <summary>
        /// Installation folder of the AutoCAD Addin '.bundle' CAD uses the structure extension.addin/contents/ (contents being added by Autodesk)
        /// This property can be used anywhere to find your installation directory
        /// </summary>
        public static DirectoryInfo InstallDir => new FileInfo(typeof(TITNYLConverterAddin).Assembly.Location).Directory;

    }
}
