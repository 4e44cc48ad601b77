/*
 * Holds the state the import dialog binds to: the chosen path, a visibility flag, the pivot method
 * and cant type, and the alignment, kilometre alignment and point objects read from a file. Every
 * property setter stores its value and raises PropertyChanged with its own name, so the view
 * refreshes whenever a property is assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Autodesk.Civil.ApplicationServices;
using Toporail.Model.Common;

namespace Toporail.Model.Import
{
    /// <summary>
    /// View model of the import dialog. The three lists are empty until a file is read; the pivot
    /// method and cant type come from the user settings and go back to them on OK.
    /// </summary>
    public class ImportModel : INotifyPropertyChanged
    {
        private string _importPath;
        private Visibility _isFunctionAvailable;
        private PivotMethodType _pivotMethod;
        private AddhocCANTType _cANTType;
        /// <summary>
        /// The lists start empty rather than null, so bindings and loops over them work before any
        /// file is read.
        /// </summary>
        private List<TopoRailObject> _alignmentObjects = new List<TopoRailObject>();
        private List<TopoRailObject> _kilometerAlignmentObjects = new List<TopoRailObject>();
        private List<TopoPointObject> _pointObjects = new List<TopoPointObject>();

        public ImportModel(CivilDocument doc, PivotMethodType pivotMethod, AddhocCANTType cantType)
        {
            // The constructor writes the fields, not the properties, so no PropertyChanged is
            // raised while the model is being built.
            CivilDocument = doc;
            _pivotMethod = pivotMethod;
            _cANTType = cantType;
        }

        public CivilDocument CivilDocument { get; }

        public string ImportPath
        {
            get { return _importPath; }
            set { _importPath = value; NotifyPropertyChanged(); }
        }

        public Visibility IsFunctionAvailable
        {
            get { return _isFunctionAvailable; }
            set { _isFunctionAvailable = value; NotifyPropertyChanged(); }
        }

        public PivotMethodType PivotMethod
        {
            get { return _pivotMethod; }
            set { _pivotMethod = value; NotifyPropertyChanged(); }
        }

        public AddhocCANTType CANTType
        {
            get { return _cANTType; }
            set { _cANTType = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Only assigning a new list notifies the view; adding to or clearing the current
        /// List&lt;T&gt; raises no change event.
        /// </summary>
        public List<TopoRailObject> AlignmentObjects
        {
            get { return _alignmentObjects; }
            set { _alignmentObjects = value; NotifyPropertyChanged(); }
        }

        public List<TopoRailObject> KilometerAlignmentObjects
        {
            get { return _kilometerAlignmentObjects; }
            set { _kilometerAlignmentObjects = value; NotifyPropertyChanged(); }
        }

        public List<TopoPointObject> PointObjects
        {
            get { return _pointObjects; }
            set { _pointObjects = value; NotifyPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged?.Invoke does nothing while no view has subscribed.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
