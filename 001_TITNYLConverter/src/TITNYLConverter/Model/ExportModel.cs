/*
 * Holds a list of exportable objects read from the drawing and an output folder that starts as the
 * drawing's directory. It raises PropertyChanged whenever either property is replaced, so a bound
 * view stays current.
 */
using Autodesk.AutoCAD.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace TITNYLConverter.Model
{
    using System.Collections.Generic;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.Civil.DatabaseServices;
    using CivilHelper;
    using AcadDb = Autodesk.AutoCAD.DatabaseServices;
    using CivilDb = Autodesk.Civil.DatabaseServices;

    public class ExportModel : INotifyPropertyChanged
    {
        private string _outPutPath;
        private System.Collections.Generic.List<ExportableObject> _Items;

        public string OutPutPath
        {
            get { return this._outPutPath; }
            set { this._outPutPath = value; NotifyPropertyChanged(); }
        }

        public List<ExportableObject> Items
        {
            get { return _Items; }
            set { _Items = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Both values are loaded once here. Later changes inside the Items list raise no
        /// notification from this class, only from the items themselves.
        /// </summary>
        public ExportModel()
        {
            this.Items = TITNYLConverter.CivilHelper.DrawingHelper.ReadExportableAlignment();
            this.OutPutPath = TITNYLConverter.CivilHelper.DrawingHelper.GetDrawingDirectoryPath();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling setter's name, so OutPutPath raises a change for
        /// "OutPutPath" without a literal string.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
