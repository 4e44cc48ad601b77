using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Syleto.Import.CivilHelper;
using Syleto.Import.GraHelper;
using Syleto.Import.Properties;
using Syleto.Import.TraHelper;
using Toporail.Model.Import;

namespace Syleto.Import
{
    /// <summary>
    /// View model of the import dialog. The choices are restored from the user settings by name
    /// and saved back to them on OK, as names, because object ids do not carry over to another
    /// session.
    /// </summary>
    public class ImportModel : INotifyPropertyChanged
    {
        private string _importPath;
        private string _importPathProfile;
        private string _alignmentName;
        private string _profileName;
        private TraEntities _traData;
        private GraEntities _graData;
        private ObjectId _alignmentLayer;
        private ObjectId _profileLayer;
        private ObjectId _selectedAlignmentStyle;
        private ObjectId _selectedlabelStyle;
        private ObjectId _selectedProfileStyle;
        private ObjectId _referenceAlignment;
        private bool _isTrackBased;
        private bool _useStationFromReferencedAlignment;
        private PivotMethodType _pivotMethod;
        private AddhocCANTType _cANTType;

        /// <summary>
        /// Needs an active Civil document. A saved name that is no longer in the drawing falls back
        /// to layer 0 or the first style; the reference alignment starts unset.
        /// </summary>
        public ImportModel()
        {
            CivilDocument doc = CivilApplication.ActiveDocument;
            Database db = HostApplicationServices.WorkingDatabase;

            AllLayers = DrawingHelper.GetLayerIDS();
            AlignmentStyles = DrawingHelper.GetAlignmentStyles(doc);
            AlignmentLabelStyles = DrawingHelper.GetAlignmentlabelStyles(doc);
            ProfileStyles = DrawingHelper.GetProfileStyles(doc);
            Alignments = new Dictionary<ObjectId, string> { { ObjectId.Null, "" } };
            TransactionHelper.Wrap(ta =>
            {
                foreach (var id in db.GetAllObjectIdsOfType<Alignment>())
                {
                    Alignments.Add((ObjectId)id, ((Alignment)ta.GetObject((ObjectId)id, OpenMode.ForRead)).Name);
                }
            }, false, false, false);

            AlignmentLayer = Find(AllLayers, Settings.Default.AlignmentLayer, db.LayerZero);
            ProfileLayer = Find(AllLayers, Settings.Default.ProfileLayer, db.LayerZero);
            SelectedAlignmentStyle = Find(AlignmentStyles, Settings.Default.AlignmentStyle, AlignmentStyles.First().Key);
            SelectedlabelStyle = Find(AlignmentLabelStyles, Settings.Default.AlignmentLabelStyle, AlignmentLabelStyles.First().Key);
            SelectedProfileStyle = Find(ProfileStyles, Settings.Default.ProfileStyle, ProfileStyles.First().Key);
            IsTrackBased = Settings.Default.IsTrackBased;
            UseStationFromReferencedAlignment = Settings.Default.UseStationFromReferencedAlignment;
            PivotMethod = Enum.TryParse(Settings.Default.PivotMethod, out PivotMethodType pivotMethod) ? pivotMethod : PivotMethodType.CenterBaseline;
            CANTType = Enum.TryParse(Settings.Default.CantType, out AddhocCANTType cantType) ? cantType : AddhocCANTType.None;
        }

        public Dictionary<ObjectId, string> AllLayers { get; }
        public Dictionary<ObjectId, string> AlignmentStyles { get; }
        public Dictionary<ObjectId, string> AlignmentLabelStyles { get; }
        public Dictionary<ObjectId, string> ProfileStyles { get; }

        /// <summary>
        /// The drawing's alignments for the reference picker, with an empty entry for none.
        /// </summary>
        public Dictionary<ObjectId, string> Alignments { get; }

        public string ImportPath
        {
            get { return _importPath; }
            set { _importPath = value; NotifyPropertyChanged(); }
        }

        public string ImportPathProfile
        {
            get { return _importPathProfile; }
            set { _importPathProfile = value; NotifyPropertyChanged(); }
        }

        public string AlignmentName
        {
            get { return _alignmentName; }
            set { _alignmentName = value; NotifyPropertyChanged(); }
        }

        public string ProfileName
        {
            get { return _profileName; }
            set { _profileName = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Setting the records read from a .TRA file names the alignment after the file.
        /// </summary>
        public TraEntities TraData
        {
            get { return _traData; }
            set { _traData = value; NotifyPropertyChanged(); AlignmentName = value?.Name; }
        }

        /// <summary>
        /// Setting the records read from a .GRA file names the profile after the file.
        /// </summary>
        public GraEntities GraData
        {
            get { return _graData; }
            set { _graData = value; NotifyPropertyChanged(); ProfileName = value?.Name; }
        }

        public ObjectId AlignmentLayer
        {
            get { return _alignmentLayer; }
            set { _alignmentLayer = value; NotifyPropertyChanged(); }
        }

        public ObjectId ProfileLayer
        {
            get { return _profileLayer; }
            set { _profileLayer = value; NotifyPropertyChanged(); }
        }

        public ObjectId SelectedAlignmentStyle
        {
            get { return _selectedAlignmentStyle; }
            set { _selectedAlignmentStyle = value; NotifyPropertyChanged(); }
        }

        public ObjectId SelectedlabelStyle
        {
            get { return _selectedlabelStyle; }
            set { _selectedlabelStyle = value; NotifyPropertyChanged(); }
        }

        public ObjectId SelectedProfileStyle
        {
            get { return _selectedProfileStyle; }
            set { _selectedProfileStyle = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// The alignment whose stations the records' chainages are; ObjectId.Null for none.
        /// </summary>
        public ObjectId ReferenceAlignment
        {
            get { return _referenceAlignment; }
            set { _referenceAlignment = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// The gradient's chainages are stations of the reference alignment, and are projected
        /// from it onto the new alignment.
        /// </summary>
        public bool IsTrackBased
        {
            get { return _isTrackBased; }
            set { _isTrackBased = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// The new alignment is stationed as the reference alignment is where it starts.
        /// </summary>
        public bool UseStationFromReferencedAlignment
        {
            get { return _useStationFromReferencedAlignment; }
            set { _useStationFromReferencedAlignment = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Set by the alignment step once the new alignment has its stations from the reference
        /// alignment; the chainages then apply to it directly.
        /// </summary>
        public bool IsStationAddedSuccessfully { get; set; }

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

        public void SaveSettings()
        {
            Settings.Default.AlignmentLayer = AllLayers.GetValueOrDefault(AlignmentLayer);
            Settings.Default.ProfileLayer = AllLayers.GetValueOrDefault(ProfileLayer);
            Settings.Default.AlignmentStyle = AlignmentStyles.GetValueOrDefault(SelectedAlignmentStyle);
            Settings.Default.AlignmentLabelStyle = AlignmentLabelStyles.GetValueOrDefault(SelectedlabelStyle);
            Settings.Default.ProfileStyle = ProfileStyles.GetValueOrDefault(SelectedProfileStyle);
            Settings.Default.IsTrackBased = IsTrackBased;
            Settings.Default.UseStationFromReferencedAlignment = UseStationFromReferencedAlignment;
            Settings.Default.PivotMethod = PivotMethod.ToString();
            Settings.Default.CantType = CANTType.ToString();
            Settings.Default.Save();
        }

        /// <summary>
        /// The entry of that name, or the fallback when the name is blank or not in the drawing.
        /// </summary>
        private static ObjectId Find(Dictionary<ObjectId, string> items, string name, ObjectId fallback) =>
            !string.IsNullOrWhiteSpace(name) && items.ContainsValue(name) ? items.First(i => i.Value == name).Key : fallback;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
