/*
 * Groups the points that share one point code, parsed from split text rows, and exposes settings
 * for them that a view can bind to. The constructor reads the code from the row's second element,
 * adds that row as the first point, then looks up point and label style names for the code through
 * CivilHelper. Each setter except Points raises PropertyChanged so bound views refresh.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Toporail.Model.Common
{
    public class TopoPointObject : INotifyPropertyChanged
    {
        private string _pointCode;
        private bool _IsChecked;
        private string _PointStyle;
        private string _LabelStyle;
        private ObjectId<LayerTableRecord> _pointLayer;

        public string PointCode
        {
            get { return _pointCode; }
            set { _pointCode = value; NotifyPropertyChanged(); }
        }
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; NotifyPropertyChanged(); }
        }
        public string PointStyle
        {
            get { return _PointStyle; }
            set { _PointStyle = value; NotifyPropertyChanged(); }
        }
        public string LabelStyle
        {
            get { return _LabelStyle; }
            set { _LabelStyle = value; NotifyPropertyChanged(); }
        }
        public ObjectId<LayerTableRecord> PointLayer
        {
            get { return _pointLayer; }
            set { _pointLayer = value; NotifyPropertyChanged(); }
        }
        public List<TopoPoint> Points { get; set; }

        public TopoPointObject(string[] elements)
        {
            this.IsChecked = true;
            // The row must have at least two entries; index 1 holds the code shared by every point
            // in this object.
            this.PointCode = elements[1];
            // The list must exist before AddPoint, which appends to it.
            this.Points = new List<TopoPoint>();
            this.AddPoint(elements);
            this.PointStyle = CivilHelper.GetPointStyleName(this.PointCode);
            this.LabelStyle = CivilHelper.GetPointLabelStyleName(this.PointCode);
        }

        /// <summary>
        /// Ajout d'un point à cet objet
        /// </summary>
        /// <param name="elements">Element nous permettant d'initialiser le point</param>
        public void AddPoint(string[] elements)
        {
            // The TopoPoint constructor parses the row itself.
            TopoPoint topoPoint = new TopoPoint(elements);
            this.Points.Add(topoPoint);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, for example "PointStyle".
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // No event is raised when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
