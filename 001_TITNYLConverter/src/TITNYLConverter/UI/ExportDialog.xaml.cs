/*
 * Code-behind for the export window. It binds an ExportModel as DataContext and keeps a reference
 * to it, so the button handlers edit the same object that ExportData later passes to the exporter.
 */
using System.Windows;
using AutoCAD.Extensions.UI.Dialogs;
using TITNYLConverter.Model;

namespace TITNYLConverter.UI
{
    /// <summary>
    /// Interaction logic for ExportDialog.xaml
    /// </summary>
    public partial class ExportDialog : AddinBaseDialog
    {
        private ExportModel _ExportModel;

        public ExportDialog(ExportModel Model) : base(TITNYLConverterAddin.Instance)
        {
            this.InitializeComponent();
            DataContext = Model;
            this._ExportModel = Model;
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbd.ShowNewFolderButton = true;
                // Opens at the current output path, and the path changes only when the user
                // confirms with OK.
                fbd.SelectedPath = _ExportModel.OutPutPath;

                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _ExportModel.OutPutPath = fbd.SelectedPath;
                }
            }
        }
        private void Check_All(object sender, RoutedEventArgs e)
        {
            // Only top-level items are toggled, and their ChildObjects keep their state.
            foreach (var item in _ExportModel.Items)
            {
                item.IsChecked = true;
            }
        }

        private void UnCheck_All(object sender, RoutedEventArgs e)
        {
            foreach (var item in _ExportModel.Items)
            {
                item.IsChecked = false;
            }
        }
    }
}
