using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Toporail.Model.Export
{
    /// <summary>
    /// A row of the export dialog: a point group, found again by its name when the file is written.
    /// </summary>
    public class ExportablePoints : INotifyPropertyChanged
    {
        private bool _isChecked;

        public string Name { get; set; }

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
