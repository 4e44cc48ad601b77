/*
 * Represents one node of a checkable tree, with a name, icon, expanded and checked state, an
 * ObjectId and child nodes of the same type. Checking or unchecking a node pushes the same value
 * down through all its descendants, and every property setter raises PropertyChanged for binding.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace TITNYLConverter.Model
{
    public class ExportableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Created empty in the constructor. The IsChecked setter enumerates it, so it must not be
        /// set to null.
        /// </summary>
        public ObservableCollection<ExportableObject> ChildObjects { get; set; }
        public ObjectId CivilID { get; set; }

        private bool _isExpanded;
        private string _name;
        private bool _isChecked;
        private ImageSource _Icon;

        public bool IsExpanded
        {
            get { return this._isExpanded; }
            set { this._isExpanded = value; NotifyPropertyChanged(); }
        }

        public string Name
        {
            get { return this._name; }
            set { this._name = value; NotifyPropertyChanged(); }
        }

        public bool IsChecked
        {
            get { return this._isChecked; }
            set 
            { 
                this._isChecked = value;
                // Each child's setter repeats this for its own children, so checking a root with
                // two children of one child each updates five nodes. The parent's notification
                // fires only after every descendant's.
                foreach (var item in this.ChildObjects)
	            {
                    item.IsChecked = this._isChecked;
	            }
                NotifyPropertyChanged(); 
            }
        }

        public ImageSource Icon
        {
            get { return this._Icon; }
            set { this._Icon = value; NotifyPropertyChanged(); }
        }

        public ExportableObject()
        {
            this.ChildObjects = new ObservableCollection<ExportableObject>();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
