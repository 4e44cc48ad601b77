/*
 * Holds the choices for an alignment and profile import: paths, names, target layers, the
 * alignment, label and profile styles, and a loaded TITEntities and NYLProfile. It raises
 * PropertyChanged on each change so a view can bind to it. The constructor fills the layer and
 * style dictionaries from the current drawing and preselects entries whose names match the saved
 * user settings, falling back to defaults when none match. SaveSettings does the reverse, turning
 * the chosen ids back into names and saving them.
 */
namespace TITNYLConverter.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.AutoCAD.DatabaseServices;
    using AutoCAD.Extensions.DatabaseServices;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using CivilDb = Autodesk.Civil.DatabaseServices;
    using Autodesk.Civil.ApplicationServices;
    using TITNYLConverter.CivilHelper;
    using Autodesk.Civil.DatabaseServices;
    using TITNYLConverter.TITHelper;
    using TITNYLConverter.NYLHelper;

    public class ImportModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bindable properties below. Each setter stores the value and then
        /// raises PropertyChanged under the property's name.
        /// </summary>
        private string _importPath;
        private string _alignmentFolder;
        private string _importPathProfile;
        private string _alignmentName;
        private string _profileName;
        /// <summary>
        /// Layers are held as typed ObjectId&lt;LayerTableRecord&gt; values while style selections
        /// are plain ObjectIds. SaveSettings casts the layer ids back to ObjectId to use them as
        /// AllLayers keys.
        /// </summary>
        private ObjectId<LayerTableRecord> _AlignmentLayer;

        private ObjectId<LayerTableRecord> _profileLayer;

        private ObjectId _selectedAlignmentStyle;

        private ObjectId _selectedlabelStyle;

        private ObjectId _selectedProfileStyle;

        private TITNYLConverter.TITHelper.TITEntities _tITEntities;
        private TITNYLConverter.NYLHelper.NYLProfile _nYLProfile;

        public string ImportPath
        {
            get { return this._importPath; }
            set { this._importPath = value; NotifyPropertyChanged(); }
        }

        public string AlignmentFolder
        {
            get { return this._alignmentFolder; }
            set { this._alignmentFolder = value; NotifyPropertyChanged(); }
        }

        public string ImportPathProfile
        {
            get { return this._importPathProfile; }
            set { this._importPathProfile = value; NotifyPropertyChanged(); }
        }

        public string AlignmentName
        {
            get { return this._alignmentName; }
            set { this._alignmentName = value; NotifyPropertyChanged(); }
        }

        public string ProfileName
        {
            get { return this._profileName; }
            set { this._profileName = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Maps layer ids to layer names. The constructor looks names up in it to preselect layers,
        /// and SaveSettings maps the chosen ids back to names.
        /// </summary>
        public Dictionary<ObjectId, string> AllLayers { get; set; }

        public ObjectId<LayerTableRecord> AlignmentLayer
        {
            get { return this._AlignmentLayer; }
            set { this._AlignmentLayer = value; NotifyPropertyChanged(); }
        }
        
        public ObjectId<LayerTableRecord> ProfileLayer
        {
            get { return this._profileLayer; }
            set { this._profileLayer = value; NotifyPropertyChanged(); }
        }

        public Dictionary<ObjectId, string> AlignmentStyles { get; set; }

        public ObjectId SelectedAlignmentStyle
        {
            get { return this._selectedAlignmentStyle; }
            set { this._selectedAlignmentStyle = value; NotifyPropertyChanged(); }
        }

        public Dictionary<ObjectId, string> AlignmentLabelStyles { get; set; }

        public ObjectId SelectedlabelStyle
        {
            get { return this._selectedlabelStyle; }
            set { this._selectedlabelStyle = value; NotifyPropertyChanged(); }
        }

        public Dictionary<ObjectId, string> ProfileStyles { get; set; }

        public ObjectId SelectedProfileStyle
        {
            get { return this._selectedProfileStyle; }
            set { this._selectedProfileStyle = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Replacing the entities also copies their Name into AlignmentName, but only for a
        /// non-null value. Assigning null keeps the previous name.
        /// </summary>
        public TITEntities TITEntities
        {
            get { return this._tITEntities; }
            set 
            { 
                this._tITEntities = value; 
                NotifyPropertyChanged();
                if (this._tITEntities != null)
                {
                    this.AlignmentName = this._tITEntities.Name;
                    NotifyPropertyChanged("AlignmentName");
                }
            }
        }

        /// <summary>
        /// Works like TITEntities: a non-null profile overwrites ProfileName with its Name, while
        /// null leaves ProfileName unchanged.
        /// </summary>
        public NYLProfile NYLProfile 
        {
            get { return this._nYLProfile; }
            set 
            { 
                this._nYLProfile = value;
                NotifyPropertyChanged();
                if (this._nYLProfile != null)
                {
                    this.ProfileName = this._nYLProfile.Name;
                    NotifyPropertyChanged("ProfileName");
                }
            }
        }

        /// <summary>
        /// The dictionaries must be filled before the selections below, which search them.
        /// </summary>
        public ImportModel()
        {
            CivilDocument doc = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;

            this.AlignmentStyles = TITNYLConverter.CivilHelper.DrawingHelper.GetAlignmentStyles(doc);
            this.AlignmentLabelStyles = TITNYLConverter.CivilHelper.DrawingHelper.GetAlignmentlabelStyles(doc);
            this.ProfileStyles = TITNYLConverter.CivilHelper.DrawingHelper.GetProfileStyles(doc);

            this.AllLayers = TITNYLConverter.CivilHelper.DrawingHelper.GetLayerIDS();

            // A saved layer name is used only when it is non-blank and present among the AllLayers
            // values, and then the first id with that name is taken. Otherwise layer zero of the
            // working database is used, so a saved "Axis" that is absent from the drawing selects
            // layer zero.
            this.AlignmentLayer = (ObjectId<LayerTableRecord>)((this.AllLayers.ContainsValue(TITNYLConverter.Properties.Settings.Default.AlignmentLayer) && !string.IsNullOrWhiteSpace(TITNYLConverter.Properties.Settings.Default.AlignmentLayer))
                                   ? this.AllLayers.FirstOrDefault(l => l.Value == TITNYLConverter.Properties.Settings.Default.AlignmentLayer).Key
                                   : db.LayerZero);

            this.ProfileLayer = (ObjectId<LayerTableRecord>)((this.AllLayers.ContainsValue(TITNYLConverter.Properties.Settings.Default.ProfileLayer) && !string.IsNullOrWhiteSpace(TITNYLConverter.Properties.Settings.Default.ProfileLayer))
                               ? this.AllLayers.FirstOrDefault(l => l.Value == TITNYLConverter.Properties.Settings.Default.ProfileLayer).Key
                               : db.LayerZero);

            // Styles follow the same rule but fall back to the first entry in the dictionary's
            // enumeration order. First throws if the drawing has no label styles, so at least one
            // must exist.
            this.SelectedlabelStyle = (this.AlignmentLabelStyles.ContainsValue(TITNYLConverter.Properties.Settings.Default.AlignmentLabelStyle) && !string.IsNullOrWhiteSpace(TITNYLConverter.Properties.Settings.Default.AlignmentLabelStyle))
                                     ? this.AlignmentLabelStyles.FirstOrDefault(l => l.Value == TITNYLConverter.Properties.Settings.Default.AlignmentLabelStyle).Key
                                     : this.AlignmentLabelStyles.First().Key;

            // The alignment and profile style selections below need a non-empty AlignmentStyles
            // and ProfileStyles for the same reason.
            this.SelectedAlignmentStyle = (this.AlignmentStyles.ContainsValue(TITNYLConverter.Properties.Settings.Default.AlignmentStyle) && !string.IsNullOrWhiteSpace(TITNYLConverter.Properties.Settings.Default.AlignmentStyle))
                                         ? this.AlignmentStyles.FirstOrDefault(l => l.Value == TITNYLConverter.Properties.Settings.Default.AlignmentStyle).Key
                                         : this.AlignmentStyles.First().Key;

            this.SelectedProfileStyle = (this.ProfileStyles.ContainsValue(TITNYLConverter.Properties.Settings.Default.ProfileStyle) && !string.IsNullOrWhiteSpace(TITNYLConverter.Properties.Settings.Default.ProfileStyle))
                                       ? this.ProfileStyles.FirstOrDefault(l => l.Value == TITNYLConverter.Properties.Settings.Default.ProfileStyle).Key
                                       : this.ProfileStyles.First().Key;
        }

        /// <summary>
        /// Turns each selected id back into its name, stores it in the user settings and then saves
        /// them, so the next constructor preselects the same layers and styles. An id missing from
        /// its dictionary leaves TryGetValue's output null, and null is stored. The constructor
        /// then treats that as no saved choice.
        /// </summary>
        public void SaveSettings()
        {
            string alayer;
            this.AllLayers.TryGetValue((ObjectId)this.AlignmentLayer, out alayer);
            TITNYLConverter.Properties.Settings.Default.AlignmentLayer = alayer;

            string alstyle;
            this.AlignmentStyles.TryGetValue(this.SelectedAlignmentStyle, out alstyle);
            TITNYLConverter.Properties.Settings.Default.AlignmentStyle = alstyle;

            string allabelstyle;
            this.AlignmentLabelStyles.TryGetValue(this.SelectedlabelStyle, out allabelstyle);
            TITNYLConverter.Properties.Settings.Default.AlignmentLabelStyle = allabelstyle;

            string pflayer;
            this.AllLayers.TryGetValue((ObjectId)this.ProfileLayer, out pflayer);
            TITNYLConverter.Properties.Settings.Default.ProfileLayer = pflayer;

            string pflstyle;
            this.ProfileStyles.TryGetValue(this.SelectedProfileStyle, out pflstyle);
            TITNYLConverter.Properties.Settings.Default.ProfileStyle = pflstyle;
            
            // Without this call the assigned values last only for the running process and are not
            // persisted.
            TITNYLConverter.Properties.Settings.Default.Save();

        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the change only when a handler is attached. CallerMemberName fills in the
        /// setter's property name.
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
