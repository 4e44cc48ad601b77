/*
 * Code behind for the TRA and GRA import dialog. Each pick button opens a file dialog, remembers
 * the chosen folder in the settings, stores the path on the model and reads the file into it. OK
 * saves the model's settings before the dialog closes.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using AutoCAD.Extensions.UI.Dialogs;
using Microsoft.Win32;
using Syleto.Import.GraHelper;
using Syleto.Import.Properties;
using Syleto.Import.TraHelper;

namespace Syleto.Import.UI
{
    /// <summary>
    /// Interaction logic for ImportDialog.xaml
    /// </summary>
    public partial class ImportDialog : AddinBaseDialog
    {
        private readonly ImportModel _ImportModel;

        public ImportDialog(ImportModel Model) : base(TRAGRAAddin.Instance)
        {
            // The XAML is loaded before DataContext is set, so its bindings resolve against the
            // model passed in.
            this.InitializeComponent();
            DataContext = Model;
            this._ImportModel = Model;
        }

        /// <summary>
        /// The file is read when it is picked, and its folder is remembered for the next pick.
        /// </summary>
        private void Select_TRA_Data(object sender, RoutedEventArgs e)
        {
            string fileName = PickFile("*.TRA|*.TRA", Settings.Default.ImportDirectoryName);
            if (fileName == null) return;

            // The folder is saved before the file is read, so it is remembered even if reading the
            // file throws.
            Settings.Default.ImportDirectoryName = Path.GetDirectoryName(fileName);
            Settings.Default.Save();
            _ImportModel.ImportPath = fileName;
            _ImportModel.TraData = new TraEntities(fileName);
        }

        private void Select_GRA_File(object sender, RoutedEventArgs e)
        {
            // GRA files remember their own folder, separate from the one kept for TRA files.
            string fileName = PickFile("*.GRA|*.GRA", Settings.Default.ImportDirectoryNameProfile);
            if (fileName == null) return;

            Settings.Default.ImportDirectoryNameProfile = Path.GetDirectoryName(fileName);
            Settings.Default.Save();
            _ImportModel.ImportPathProfile = fileName;
            _ImportModel.GraData = new GraEntities(fileName);
        }

        private static string PickFile(string filter, string directory)
        {
            var openFileDialog = new OpenFileDialog { Filter = filter };
            // A null, empty or no longer existing folder is left unset, so the file dialog opens
            // at its default location.
            if (Directory.Exists(directory)) openFileDialog.InitialDirectory = directory;
            return openFileDialog.ShowDialog() == true ? openFileDialog.FileName : null;
        }

        /// <summary>
        /// The choices are remembered only when the import goes ahead.
        /// </summary>
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            _ImportModel.SaveSettings();
            base.OnOk(sender, e);
        }
    }
}
