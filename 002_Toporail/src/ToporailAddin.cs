/*
 * Registers the Toporail import, export and style-settings commands with their ribbon buttons
 * through the add-in framework. Each command builds a model from the active Civil 3D document and
 * shows a modal dialog bound to that model, then runs the import or export only when the dialog
 * returns true. The static constructor adds the install directory to the assembly resolver before
 * the type is first used. The instance constructor publishes itself through Instance, which the
 * dialogs pass to their base class. Each command shows the wait cursor while it works and sets the
 * arrow back at the end.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.UI.Runtime;
using Toporail.UI;
using System.IO;
using Autodesk.Civil.ApplicationServices;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Windows;
using Toporail.Model.Import;
using static Toporail.Properties.Resources;
using System.Linq;
using System.CodeDom;
using Toporail.Model.Export;
using Toporail.Model.Common;
using Toporail.Import;
using Toporail.Export;

namespace Toporail
{
    public class ToporailAddin : AutoCADAddin
    {
        public static ToporailAddin Instance { get; private set; }
        /// <summary>
        /// Runs once, before the class is first accessed, so that assemblies placed next to the
        /// add-in can be resolved for everything that follows.
        /// </summary>
        static ToporailAddin()
        {
            MELDERIA.Toolkit.AssemblyResolver.AssemblyResolver.Instance.AddAssemblyDirectory(InstallDir);
        }

        public ToporailAddin() : base(typeof(ToporailAddin))
        {
            // The dialogs read Instance in their constructors, so this object has to exist before
            // any command opens a dialog.
            Instance = this;
        }


        /// <summary>
        /// Method to create new commands, accessible by CommandMethod Attribute 
        /// </summary>
        /// 
        [RibbonButtonFromResource(typeof(Properties.Resources), Size = RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = nameof(Import), ToolTipKey = "Import Toporail .xtr format", SmallImageKey = "Toporail_Import_16"), CommandMethod("ToporailImport")]
        public void CreateToporailImport()
        {
            // Both settings are stored as strings and must match an enum member name exactly, or
            // Enum.Parse throws. Because this is outside any try, the command then ends before the
            // dialog opens.
            PivotMethodType pivotMethodType = (PivotMethodType)Enum.Parse(typeof(PivotMethodType), Properties.Settings1.Default.PivotMethodType);
            AddhocCANTType cantType = (AddhocCANTType)Enum.Parse(typeof(AddhocCANTType), Properties.Settings1.Default.CantType);
            ImportModel importModel = new(CivilApplication.ActiveDocument, pivotMethodType, cantType);
            // When the loaded CANTCurve type has no CantPivotMethod property, the related options
            // in the dialog are hidden instead of offered.
            if (typeof(Autodesk.Civil.DatabaseServices.CANTCurve).GetProperty("CantPivotMethod") is null)
            {
                importModel.IsFunctionAvailable = System.Windows.Visibility.Hidden;
            }
            //ToporailImportModell aus dem Addon direkt aus ApplicationServices
            if (Application.ShowModalWindow(new ToporailImportDialog(importModel)) is true)
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // Each object kind is imported in its own try. A failure in alignments does not
                // stop kilometer alignments or points, and every error is shown.
                try
                {
                    ToporailImport.CreateCivilObject(importModel.AlignmentObjects, importModel.PivotMethod, importModel.CANTType);
                }
                catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message, "Toporail Import"); }
                try
                {
                    ToporailImport.CreateCivilObject(importModel.KilometerAlignmentObjects, importModel.PivotMethod, importModel.CANTType);
                }
                catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message, "Toporail Import"); }
                try
                {
                    // Points take no pivot or cant settings, unlike the two alignment calls.
                    ToporailImport.CreateCivilObject(importModel.PointObjects.ToList());
                }
                catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message, "Toporail Import"); }
                
            }
            // Reached whether or not the dialog was confirmed. After a cancel the wait cursor was
            // never set, so this simply keeps the arrow.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

       
        [RibbonButtonFromResource(typeof(Properties.Resources), Size = RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = nameof(Export), ToolTipKey = "Export Toporail .xtr format", SmallImageKey = "Toporail_Export_16"), CommandMethod("ToporailExport")]
        

        public void CreateToporailExport()
        {
            ExportModel exportModel = new(CivilApplication.ActiveDocument);
            // The wait cursor covers building the dialog and is switched back before the dialog is
            // shown, so the user has a normal cursor while choosing.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                var toporailDialog = new ToporailExportDialog(exportModel);
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                //ToporailImportModell aus dem Addon direkt aus ApplicationServices
                if (Application.ShowModalWindow(toporailDialog) is true)
                {
                    ToporailExport.Execute(exportModel);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Toporail Export");
            }
            // Also reached after an exception, so the cursor never stays on Wait.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        [RibbonButtonFromResource(typeof(Properties.Resources), Size = RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "Settings", ToolTipKey = "ImportToolTip", SmallImageKey = "Toporail_Settings_16"), CommandMethod("ToporailSettings")]

        public void ImportSettings()
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // A missing template or a failed style export is already swallowed inside Execute,
                // so only errors from the property and classification steps reach this handler.
                ImportStyles.Execute();
            }
            catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message, "Import Settings"); }
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Get the directory containing the running code.  Useful for calling LoadControls().
        /// </summary>
        public static DirectoryInfo InstallDir
        {
            get
            {
                // ImportStyles looks for its template folder relative to the parent of this
                // directory.
                return new FileInfo(typeof(ImportStyles).Assembly.Location).Directory;
            }
        }

    }





}
