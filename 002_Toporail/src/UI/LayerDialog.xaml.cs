/*
 * Hosts a layer-selection dialog whose bindings read from a ChangeLayerSettings object set as its
 * data context.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Toporail.UI
{
    /// <summary>
    /// Interaction logic for LayerDialog.xaml
    /// </summary>
    public partial class LayerDialog : AddinBaseDialog

    {
        public LayerDialog(ChangeLayerSettings settings):base(ToporailAddin.Instance)
        {
            this.InitializeComponent();
            this.DataContext = settings;
        }
    }

    public class ChangeLayerSettings: INotifyPropertyChanged
    {
        
        private ObjectId<LayerTableRecord> _layerID;
        public ObjectId<LayerTableRecord> layerID
        {
            get { return _layerID; }
            set
            {
                _layerID = value;
                // CallerMemberName supplies "layerID", so bindings on this property refresh
                // whenever a new layer id is assigned.
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Header and ToolTip raise no change notification, so values set after binding do not
        /// reach the dialog.
        /// </summary>
        public string Header { get; set; }
        public string ToolTip { get; set; }
        public ChangeLayerSettings(string header, string tooltip)
        {
            this.Header = header;
            this.ToolTip = tooltip;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
