/*
 * Backs the Toporail export dialog, which binds directly to the ExportModel passed in. The browse
 * button lets the user pick the .xtr target and writes it back to the model's FilePath. Clicks on
 * the alignment, kilometer alignment and point group headers check or uncheck every item in the
 * matching list. The three toggle flags are static, so all instances share their state and it
 * carries over to the next time the dialog opens.
 */
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Civil.ApplicationServices;
using Toporail.Model.Export;


namespace Toporail.UI
{
    /// <summary>
    /// Interaktionslogik für ToporailExportDialog.xaml
    /// </summary>


    public partial class ToporailExportDialog : AddinBaseDialog
    {
        private ExportModel _ExportModel { get; }

        /// <summary>
        /// Each flag starts false, so the first header click clears every checkbox and sets the
        /// flag, and the next click checks them all and resets it. For example, after two clicks on
        /// the alignment header the list is fully checked and CheckAlignments is false again.
        /// </summary>
        private static bool CheckAlignments = false;
        private static bool CheckKAlignments = false;
        private static bool CheckPoints = false;
        public ToporailExportDialog(ExportModel exportModel):base(ToporailAddin.Instance)
        {
            this.InitializeComponent();
            this.DataContext = exportModel;
            _ExportModel = exportModel;
        }
        private void Button_browseExportFile_Click(object sender, RoutedEventArgs e)
        {
            // The suggested file name is the model's current FilePath without its extension.
            SaveFileDialog exportDialog = new SaveFileDialog
            {
                Title = "Exportieren nach...",
                Filter = "*.xtr|*.xtr",
                FileName = System.IO.Path.GetFileNameWithoutExtension(_ExportModel.FilePath)
            };
            // InitialDirectory is set only when the folder of the current FilePath exists;
            // otherwise the dialog keeps its own default location.
            if (Directory.Exists(System.IO.Path.GetDirectoryName(_ExportModel.FilePath)))
            {
                exportDialog.InitialDirectory = System.IO.Path.GetDirectoryName(_ExportModel.FilePath);
            }
            if (exportDialog.ShowDialog() == true)
            {
                // FilePath changes only on OK, so cancelling keeps the previous target.
                _ExportModel.FilePath = exportDialog.FileName;
            }
        }

        private void AlignmentName_Click(object sender, RoutedEventArgs e)
        {
            // A null list returns before the flag is touched, so the toggle state stays where it
            // was.
            if (_ExportModel.Alignments == null) return;
            if (CheckAlignments )
            { 
                foreach (ExportableAlignment item in this._ExportModel.Alignments)
                {
                    item.IsChecked = true;
                }
                CheckAlignments = false;
            }
            else
            {
                foreach (ExportableAlignment item in this._ExportModel.Alignments)
                {
                    item.IsChecked = false;
                }
                CheckAlignments = true;
            }
        }
        private void KAlignmentName_Click(object sender, RoutedEventArgs e)
        {
            if (_ExportModel.KilometerAlignments == null) return;
            if (CheckKAlignments)
            {
                foreach (ExportableAlignment item in this._ExportModel.KilometerAlignments)
                {
                    item.IsChecked = true;
                }
                CheckKAlignments = false;
            }
            else
            {
                foreach (ExportableAlignment item in this._ExportModel.KilometerAlignments)
                {
                    item.IsChecked = false;
                }
                CheckKAlignments = true;
            }
        }

        private void PointGroupName_Click(object sender, RoutedEventArgs e)
        {
            if (_ExportModel.PointGroups == null) return;
            if (CheckPoints)
            {
                foreach (ExportablePoints item in this._ExportModel.PointGroups)
                {
                    item.IsChecked = true;
                }
                CheckPoints = false;
            }
            else
            {
                foreach (ExportablePoints item in this._ExportModel.PointGroups)
                {
                    item.IsChecked = false;
                }
                CheckPoints = true;
            }
        }
    }
}
