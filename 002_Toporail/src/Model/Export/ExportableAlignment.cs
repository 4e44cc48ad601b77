using System.ComponentModel;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Toporail.Model.Export
{
    /// <summary>
    /// A row of the export dialog: an alignment and the profile written with it (ObjectId.Null
    /// when it has none).
    /// </summary>
    public class ExportableAlignment : INotifyPropertyChanged
    {
        private bool _isChecked;

        public string Name { get; set; }
        public ObjectId ObjectID { get; set; }
        public ObjectId ProfileID { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; NotifyPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
