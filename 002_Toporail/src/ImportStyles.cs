/*
 * Loads Toporail property definitions and a point classification into the current drawing, then
 * copies Civil 3D styles from a template drawing shipped beside the add-in. Execute runs the
 * registration steps first, then locates the template and hands it to ImportStylesFromDwg.
 * ImportStylesFromDwg reads the template into a side database, gathers its point, point label,
 * alignment, alignment label set, profile label set and profile style ids, and exports them into
 * the working database. Failing to find the template or to export the styles is swallowed, so the
 * command still finishes after the property and classification steps.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.DatabaseServices;
using Toporail.Model.Common;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Toporail
{
    public static class ImportStyles
    {
        public static void Execute()
        {
            KilometerAlignmentExtendedData.AddKilometerAlignmentProperties();
            ToporailAlignmentExtendedDataProperties.AddProperties();
            CustomDrawingProperties.SetAllProperties();
            TransactionHelper.Wrap(ta =>
            {
                PointUDPHandling.CreateTopoRailClassification(CivilApplication.ActiveDocument);
                

                try
                {
                    // The template is looked up as Template/Toporail_Template_CogoPoints.dwg under
                    // the parent of the assembly's folder. Single() throws when the folder or file
                    // is missing or matches more than once, and the catch below absorbs that.
                    FileInfo dwgToImport = new FileInfo(typeof(ToporailAddin).Assembly.Location).Directory.Parent.GetDirectories("Template").Single().GetFiles("Toporail_Template_CogoPoints.dwg").Single();
                    ImportStylesFromDwg(Application.DocumentManager.CurrentDocument, dwgToImport);
                }
                catch
                {
                    //Ignore, because if resource is not available, it is ok, as we only import styles, which are also part of resource
                }
            });
        }

        /// <summary>
        /// Styles go into HostApplicationServices.WorkingDatabase, not doc.Database, so the caller
        /// must pass the document whose database is the working one. The document itself is only
        /// locked and then restored as the active document.
        /// </summary>
        public static void ImportStylesFromDwg(this Document doc, FileInfo dwg)
        {
            var currentDb = HostApplicationServices.WorkingDatabase;
            var acDocMgr = Application.DocumentManager;

            TransactionHelper.Wrap(ta =>
            {
                using (doc.LockDocument())
                {
                    using (var bt = currentDb.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable)
                    {
                        // Database(false, true) creates an empty database with no default contents
                        // and no document attached; it serves only as the source the template is
                        // read into.
                        var import = new Database(false, true);

                        import.ReadDwgFile(dwg.FullName, FileOpenMode.OpenForReadAndReadShare, true, "");

                        using (var tr = import.TransactionManager.StartTransaction())
                        {
                            var civImport = CivilDocument.GetCivilDocument(import);
                            var collection = new ObjectIdCollection();

                            foreach (ObjectId style in civImport.Styles.PointStyles) collection.Add(style);
                            foreach (ObjectId style in civImport.Styles.LabelStyles.PointLabelStyles.LabelStyles) collection.Add(style);
                            foreach (ObjectId style in civImport.Styles.AlignmentStyles) collection.Add(style);
                            foreach (ObjectId style in civImport.Styles.LabelSetStyles.AlignmentLabelSetStyles) collection.Add(style);
                            foreach (ObjectId style in civImport.Styles.LabelSetStyles.ProfileLabelSetStyles) collection.Add(style);
                            foreach (ObjectId style in civImport.Styles.ProfileStyles) collection.Add(style);

                            try
                            {
                                // Override replaces any style in the target that has the same name
                                // as an imported one. The message box appears only when the export
                                // did not throw.
                                StyleBase.ExportTo(collection, currentDb, StyleConflictResolverType.Override);
                                System.Windows.MessageBox.Show(Properties.Resources.ImportMessage, "Import Settings", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                            }
                            catch
                            {
                                //Ignoring failed import
                            }

                            // Committing closes the side transaction before the side database is
                            // disposed just after this block.
                            tr.Commit();
                        }

                        import.Dispose();
                        //Wechsel zurück zum Ziel-Dokument
                        acDocMgr.MdiActiveDocument = doc;
                    }
                }
            });
        }
    }




}
