/*
 * Code-behind for the import window, which fills the shared ImportModel as the user picks files.
 * Picking a TIT file stores its path and folder name and builds TITEntities from it. Picking a NYL
 * file reads it and parses it into NYLProfile under the file's base name. Both pickers start in
 * the last used import directory and then save it. OnOk saves the model's settings before the base
 * class closes the dialog.
 */
using Microsoft.Win32;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.Civil.ApplicationServices;
using TITNYLConverter.Model;
using TITNYLConverter.Properties;
using System.IO;
using System.Windows;
using System.Windows.Input;
using TITNYLConverter.TITHelper;
using TITNYLConverter.NYLHelper;

namespace TITNYLConverter.UI
{
    /// <summary>
    /// Interaction logic for ImportDialog.xaml
    /// </summary>
    public partial class ImportDialog : AddinBaseDialog
    {
        private ImportModel _ImportModel;

        public ImportDialog(ImportModel Model) : base(TITNYLConverterAddin.Instance)
        {

            var region = ApplicationExtensions.Country;


            this.InitializeComponent();
            DataContext = Model;
            this._ImportModel = Model;
        }

        private void Select_TIT_Data(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "*.TIT|*.TIT";
            openFileDialog.Title = "Select .TIT File";

            // Önceki seçimi hatırla
            if (System.IO.Directory.Exists(Settings.Default.ImportDirectoryName))
                openFileDialog.InitialDirectory = Settings.Default.ImportDirectoryName;

            bool? result = openFileDialog.ShowDialog();

            if (result == true)
            {
                // Dosya adlarını al
                _ImportModel.ImportPath = openFileDialog.FileName;
                string path = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
                // The alignment folder name is the last directory of the path: for
                // ...\E18\road.TIT it is "E18".
                _ImportModel.AlignmentFolder = new DirectoryInfo(path).Name;

                // Dizini kaydet
                Settings.Default.ImportDirectoryName = path;
                Settings.Default.Save();

               // Built from the chosen path here, when the file is picked, not when OK is pressed.
               _ImportModel.TITEntities = new TITEntities(_ImportModel.ImportPath);

            }
        }
        private void Select_NYL_File(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "*.NYL|*.NYL";
            openFileDialog.Title = "Select .NYL File";

            if (System.IO.Directory.Exists(Settings.Default.ImportDirectoryName))
                openFileDialog.InitialDirectory = Settings.Default.ImportDirectoryName;

            bool? result = openFileDialog.ShowDialog();

            if (result == true)
            {
                // Dosya adlarını al
                _ImportModel.ImportPathProfile = openFileDialog.FileName;

                // Dizini kaydet
                Settings.Default.ImportDirectoryName = System.IO.Path.GetDirectoryName(_ImportModel.ImportPathProfile);
                Settings.Default.Save();

               // The profile name is the file name without extension: "main.NYL" gives "main".
               string profile = System.IO.Path.GetFileNameWithoutExtension(_ImportModel.ImportPathProfile);

               // The whole file is read into memory and handed to NYLParser with that name.
               var lines = File.ReadAllLines(_ImportModel.ImportPathProfile);
               _ImportModel.NYLProfile = NYLParser.Parse(lines, profile);
            }
        }
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            
            // Settings are saved before base.OnOk, so they persist even though the dialog closes
            // next.
            _ImportModel.SaveSettings();
            base.OnOk(sender, e);
        }
    }
}
