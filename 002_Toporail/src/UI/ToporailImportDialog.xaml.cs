/*
 * Edits an ImportModel, which is also the dialog's data context, before an import runs. The
 * open-file button has ToporailImport.ReadTopoRail fill the model, which holds three lists:
 * alignments, kilometer alignments and points. Clicking a column header flips the checked or
 * follow-tangent state of a whole list. Each style or layer button opens a modal picker seeded
 * with the last saved choice, writes the picked value onto only the checked items of its list, and
 * saves that choice to Settings1. The toggle flags are static, so their state carries over from
 * one dialog instance to the next; OK saves the pivot method and cant type before closing.
 */
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Civil.ApplicationServices;
using NLog.LayoutRenderers;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Toporail.Import;
using Toporail.Model.Common;
using Toporail.Model.Import;
using Toporail.Properties;

namespace Toporail.UI
{
    /// <summary>
    /// Interaction logic for ToporailImportDialog.xaml
    /// </summary>
    public partial class ToporailImportDialog : AddinBaseDialog
    {
        /// <summary>
        /// Same object as the DataContext; the handlers change its items directly instead of going
        /// through the controls.
        /// </summary>
        private ImportModel _ImportModel = null;

        /// <summary>
        /// Toggle flags for the select-all headers of the alignment, kilometer alignment and point
        /// lists. They are static and start at false, so the first header click in a session
        /// unchecks every item, later clicks alternate, and a new dialog continues where the last
        /// one stopped.
        /// </summary>
        private static bool CheckAlignments;
        private static bool CheckKAlignments;
        private static bool CheckPoints;

        /// <summary>
        /// Matching flags for the follow-tangent columns; they work like the flags above but drive
        /// IsCheckedTangent instead of IsChecked.
        /// </summary>
        private static bool CheckTangentAlignments = false;
        private static bool CheckTangentKAlignments = false;
        /// <summary>
        /// Captured once in the constructor; every style picker reads its list of names from this
        /// document.
        /// </summary>
        private Autodesk.Civil.ApplicationServices.CivilDocument _doc;

        /// <summary>
        /// The model passed in is bound for display and also kept for the click handlers; the base
        /// class receives the add-in instance.
        /// </summary>
        public ToporailImportDialog(Toporail.Model.Import.ImportModel importModel) : base(ToporailAddin.Instance)
        {
            new MELDERIA.Toolkit.WPF.Utilities.EnumerationExtension(typeof(Model.Import.PivotMethodType));
            this.InitializeComponent();

            // Bindings declared in the XAML read from this model.
            DataContext = importModel;
            _ImportModel = importModel;
            _doc = CivilApplication.ActiveDocument;
        }


        private void Button_OpenFile_Click(object sender, RoutedEventArgs e)
        {
            // Fills the model lists that every other handler walks; the toggle handlers return
            // early while a list is still null.
            ToporailImport.ReadTopoRail(_ImportModel);
        }



        /// <summary>
        /// Header click for the alignment list: gives every alignment the same IsChecked value, and
        /// that value decides which items the style and layer buttons change.
        /// </summary>
        private void AlignmentName_Click(object sender, RoutedEventArgs e)
        {
            // With no list there is nothing to toggle, and the flag stays as it is.
            if (_ImportModel.AlignmentObjects is null)
            {
                return;
            }

            // A true flag means this click checks everything and then flips the flag to false.
            // Starting from false, click one unchecks all and sets true, and click two checks all
            // and sets false.
            if (CheckAlignments == true)
            {

                foreach (TopoRailObject item in _ImportModel.AlignmentObjects)
                {
                    item.IsChecked = true;
                }


                CheckAlignments = false;
            }

            else
            {
                foreach (TopoRailObject item in _ImportModel.AlignmentObjects)
                {
                    item.IsChecked = false;
                }
                CheckAlignments = true;
            }

        }
        /// <summary>
        /// Picks one layer and assigns it to the checked alignments.
        /// </summary>
        private void Layer_Click(object sender, RoutedEventArgs e)
        {

            // Header and tooltip texts come from the localized resources.
            var changeLayerSettings = new ChangeLayerSettings(Toporail.Properties.Resources.SelectLayer, Toporail.Properties.Resources.ChangeLayer);

            // Preselects the layer whose ID string equals the one saved by the last run of this
            // handler; if none matches, FirstOrDefault yields the default ID.
            changeLayerSettings.layerID = Toporail.Model.Common.CivilHelper.GetLayerIDS().Where(id => id.ToString() == Settings1.Default.SelectedLayerID).FirstOrDefault();


            var layerDialog = new LayerDialog(changeLayerSettings);
            // ShowModalWindow blocks until the picker closes, so the code below reads layerID only
            // after the user has finished.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(layerDialog);


            // An explicit false result means the picker was cancelled, so items and settings stay
            // untouched.
            if (layerDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            // Only checked alignments get the layer; unchecked ones keep the one they have.
            foreach (TopoRailObject item in _ImportModel.AlignmentObjects)
            {
                if (item.IsChecked)

                {
                    item.AlignmentLayer = changeLayerSettings.layerID;

                }
            }

            // Stored as the ID's string form so the lookup at the start of this handler can match
            // it next time; Save persists it to the application settings.
            Toporail.Properties.Settings1.Default.SelectedLayerID = changeLayerSettings.layerID.ToString();
            Toporail.Properties.Settings1.Default.Save();



        }
        /// <summary>
        /// Same flow as Layer_Click, but the picker lists the alignment style names of _doc and the
        /// result is a style name string.
        /// </summary>
        private void AlignmentStyle_Click(object sender, RoutedEventArgs e)
        {
            var changeTypSettings = new ChangeTypSettings();


            // CollectionView wraps the name list so the picker can bind to it.
            changeTypSettings.Items = new CollectionView(CivilHelper.GetAlignmentStyleNames(_doc));
            // Preselects the last saved alignment style; the main and kilometer lists keep
            // separate saved keys.
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedAlignmentstyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectAlignmentStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangeAlignmentStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            // Writes the chosen name onto checked alignments only.
            foreach (TopoRailObject alignment in _ImportModel.AlignmentObjects)
            {
                if (alignment.IsChecked == true)
                {
                    alignment.AlignmentStyle = changeTypSettings.SelectedTyp;
                }
            }


            // Saved as the default for the next time this picker opens.
            Toporail.Properties.Settings1.Default.SelectedAlignmentstyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();



        }

        /// <summary>
        /// Alignment label sets: same flow, with label set names and the
        /// SelectedAlignmentLabelstyle key.
        /// </summary>
        private void AlignmentLabelStyle_Click(object sender, RoutedEventArgs e)
        {
            var changeTypSettings = new ChangeTypSettings();


            changeTypSettings.Items = new CollectionView(CivilHelper.GetAlignmentlabelSetNames(_doc));
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedAlignmentLabelstyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectAlignmentLabelStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangeAlignmentLabelStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoRailObject alignment in _ImportModel.AlignmentObjects)
            {
                if (alignment.IsChecked == true)
                {
                    alignment.AlignmentLabelSetStyle = changeTypSettings.SelectedTyp;
                }
            }


            Toporail.Properties.Settings1.Default.SelectedAlignmentLabelstyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();

        }

        /// <summary>
        /// Profile style for the checked alignments, remembered under SelectedProfileStyle.
        /// </summary>
        private void ProfileStyle_Click(object sender, RoutedEventArgs e)
        {
            var changeTypSettings = new ChangeTypSettings();


            changeTypSettings.Items = new CollectionView(CivilHelper.GetProfileStyleNames(_doc));
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedProfileStyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectProfileStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangeProfileStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoRailObject alignment in _ImportModel.AlignmentObjects)
            {
                if (alignment.IsChecked == true)
                {
                    alignment.ProfileStyle = changeTypSettings.SelectedTyp;
                }
            }

            Toporail.Properties.Settings1.Default.SelectedProfileStyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();
        }


        /// <summary>
        /// Profile label set for the checked alignments, remembered under
        /// SelectedProfileLabelStyle.
        /// </summary>
        private void ProfileLabelSet_Click(object sender, RoutedEventArgs e)
        {
            var changeTypSettings = new ChangeTypSettings();


            changeTypSettings.Items = new CollectionView(CivilHelper.GetProfilelabelSetNames(_doc));
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedProfileLabelStyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectProfileLableStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangeProfileLabelStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoRailObject alignment in _ImportModel.AlignmentObjects)
            {
                if (alignment.IsChecked == true)
                {
                    alignment.ProfileLabelStyle = changeTypSettings.SelectedTyp;
                }
            }


            Toporail.Properties.Settings1.Default.SelectedProfileLabelStyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();

        }


        /// <summary>
        /// Flips IsCheckedTangent on every alignment using its own static flag; it is explicitly
        /// false at start, so the first click clears all tangent marks.
        /// </summary>
        private void FollowTangent_Click(object sender, RoutedEventArgs e)
        {
            if (_ImportModel.AlignmentObjects is null)
            {
                return;
            }

            if (CheckTangentAlignments == true)
            {

                foreach (TopoRailObject item in _ImportModel.AlignmentObjects)
                {
                    item.IsCheckedTangent = true;
                }


                CheckTangentAlignments = false;
            }

            else
            {
                foreach (TopoRailObject item in _ImportModel.AlignmentObjects)
                {
                    item.IsCheckedTangent = false;
                }
                CheckTangentAlignments = true;
            }

        }


        /// <summary>
        /// Select-all toggle for the kilometer alignment list; its flag is independent of the main
        /// list's flag.
        /// </summary>
        private void AlignmentKilometerName_Click(object sender, RoutedEventArgs e)
        {
            if (_ImportModel.KilometerAlignmentObjects is null)
            {
                return;
            }

            if (CheckKAlignments == true)
            {

                foreach (TopoRailObject item in _ImportModel.KilometerAlignmentObjects)
                {
                    item.IsChecked = true;
                }


                CheckKAlignments = false;
            }

            else
            {
                foreach (TopoRailObject item in _ImportModel.KilometerAlignmentObjects)
                {
                    item.IsChecked = false;
                }
                CheckKAlignments = true;
            }

        }

        /// <summary>
        /// Layer picker for the kilometer alignments; it uses its own saved key, so main and
        /// kilometer layers are remembered separately.
        /// </summary>
        private void LayerKilometer_Click(object sender, RoutedEventArgs e)
        {

            var changeLayerSettings = new ChangeLayerSettings(Toporail.Properties.Resources.SelectLayer, Toporail.Properties.Resources.ChangeLayer);

            // Same string lookup as in Layer_Click, but against SelectedKilometerLayerID.
            changeLayerSettings.layerID = Toporail.Model.Common.CivilHelper.GetLayerIDS().Where(id => id.ToString() == Settings1.Default.SelectedKilometerLayerID).FirstOrDefault();


            var layerDialog = new LayerDialog(changeLayerSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(layerDialog);


            if (layerDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoRailObject item in _ImportModel.KilometerAlignmentObjects)
            {
                if (item.IsChecked)

                {
                    item.AlignmentLayer = changeLayerSettings.layerID;

                }
            }

            Toporail.Properties.Settings1.Default.SelectedKilometerLayerID = changeLayerSettings.layerID.ToString();
            Toporail.Properties.Settings1.Default.Save();



        }
        /// <summary>
        /// Kilometer version of the alignment style handler: same list of names, but it writes to
        /// KilometerAlignmentObjects and reads and saves the kilometer-specific key.
        /// </summary>
        private void AlignmentStyleKilometer_Click(object sender, RoutedEventArgs e)
        {


            var changeTypSettings = new ChangeTypSettings();


            changeTypSettings.Items = new CollectionView(CivilHelper.GetAlignmentStyleNames(_doc));
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedKilomterAlignmentstyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectAlignmentStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangeAlignmentStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoRailObject alignment in _ImportModel.KilometerAlignmentObjects)
            {
                if (alignment.IsChecked == true)
                {
                    alignment.AlignmentStyle = changeTypSettings.SelectedTyp;
                }
            }

            Toporail.Properties.Settings1.Default.SelectedKilomterAlignmentstyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();
        }

        /// <summary>
        /// Kilometer version of the alignment label set handler, with its own saved key.
        /// </summary>
        private void AlignmentLabelStyleKilometer_Click(object sender, RoutedEventArgs e)
        {
            var changeTypSettings = new ChangeTypSettings();


            changeTypSettings.Items = new CollectionView(CivilHelper.GetAlignmentlabelSetNames(_doc));
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedkilometerAlignmentLabelstyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectAlignmentLabelStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangeAlignmentLabelStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoRailObject alignment in _ImportModel.KilometerAlignmentObjects)
            {
                if (alignment.IsChecked == true)
                {
                    alignment.AlignmentLabelSetStyle = changeTypSettings.SelectedTyp;
                }
            }

            Toporail.Properties.Settings1.Default.SelectedkilometerAlignmentLabelstyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();


        }

        /// <summary>
        /// Kilometer version of the profile style handler, with its own saved key.
        /// </summary>
        private void ProfileStyleKilometer_Click(object sender, RoutedEventArgs e)
        {
            var changeTypSettings = new ChangeTypSettings();


            changeTypSettings.Items = new CollectionView(CivilHelper.GetProfileStyleNames(_doc));
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedKilometerProfileStyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectProfileStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangeProfileStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoRailObject alignment in _ImportModel.KilometerAlignmentObjects)
            {
                if (alignment.IsChecked == true)
                {
                    alignment.ProfileStyle = changeTypSettings.SelectedTyp;
                }
            }

            Toporail.Properties.Settings1.Default.SelectedKilometerProfileStyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();
        }

        /// <summary>
        /// Kilometer version of the profile label set handler, with its own saved key.
        /// </summary>
        private void ProfileLabelSetKilometer_Click(object sender, RoutedEventArgs e)
        {
            var changeTypSettings = new ChangeTypSettings();

            changeTypSettings.Items = new CollectionView(CivilHelper.GetProfilelabelSetNames(_doc));
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedKilometerProfileLabelStyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectProfileLableStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangeProfileLabelStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoRailObject alignment in _ImportModel.KilometerAlignmentObjects)
            {
                if (alignment.IsChecked == true)
                {
                    alignment.ProfileLabelStyle = changeTypSettings.SelectedTyp;
                }
            }
            Toporail.Properties.Settings1.Default.SelectedKilometerProfileLabelStyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();

        }

        /// <summary>
        /// Tangent toggle for the kilometer list, with a flag separate from CheckTangentAlignments.
        /// </summary>
        private void FollowTangentK_Click(object sender, RoutedEventArgs e)
        {
            if (_ImportModel.KilometerAlignmentObjects is null)
            {
                return;
            }

            if (CheckTangentKAlignments == true)
            {

                foreach (TopoRailObject item in _ImportModel.KilometerAlignmentObjects)
                {
                    item.IsCheckedTangent = true;
                }


                CheckTangentKAlignments = false;
            }

            else
            {
                foreach (TopoRailObject item in _ImportModel.KilometerAlignmentObjects)
                {
                    item.IsCheckedTangent = false;
                }
                CheckTangentKAlignments = true;
            }

        }

        /// <summary>
        /// Select-all toggle for the point list; it flips TopoPointObject.IsChecked, which the two
        /// point style buttons read.
        /// </summary>
        private void PointCode_Click(object sender, RoutedEventArgs e)
        {

            if (_ImportModel.PointObjects is null)
            {
                return;
            }

            if (CheckPoints == true)
            {

                foreach (TopoPointObject item in _ImportModel.PointObjects)
                {
                    item.IsChecked = true;
                }


                CheckPoints = false;
            }

            else
            {
                foreach (TopoPointObject item in _ImportModel.PointObjects)
                {
                    item.IsChecked = false;
                }
                CheckPoints = true;
            }

        }
        /// <summary>
        /// Point style picker: lists the point style names of _doc and applies the choice to
        /// checked points.
        /// </summary>
        private void PointStyle_Click(object sender, RoutedEventArgs e)
        {
            var changeTypSettings = new ChangeTypSettings();


            changeTypSettings.Items = new CollectionView(CivilHelper.GetPointStyleNames(_doc));
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedPointStyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectPointStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangePointStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoPointObject point in _ImportModel.PointObjects)
            {
                if (point.IsChecked == true)
                {
                    point.PointStyle = changeTypSettings.SelectedTyp;
                }
            }


            Toporail.Properties.Settings1.Default.SelectedPointStyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();
        }

        /// <summary>
        /// Point label style picker: same flow, storing the chosen name in each checked point's
        /// LabelStyle.
        /// </summary>
        private void PointLabelStyles_Click(object sender, RoutedEventArgs e)
        {
            var changeTypSettings = new ChangeTypSettings();


            changeTypSettings.Items = new CollectionView(CivilHelper.GetPointLabelStyleNames(_doc));
            changeTypSettings.SelectedTyp = Settings1.Default.SelectedPointLabelStyle;
            changeTypSettings.Header = Toporail.Properties.Resources.SelectPointLabelStyle;
            changeTypSettings.ToolTip = Toporail.Properties.Resources.ChangePointLabelStyle;


            var typeDialog = new TypeDialog(changeTypSettings);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);


            if (typeDialog.DialogResult == false)

            {
                //Einstellungen wurden auf der Dialog abgebrochen.
                return;
            }

            foreach (TopoPointObject alignment in _ImportModel.PointObjects)
            {
                if (alignment.IsChecked == true)
                {
                    alignment.LabelStyle = changeTypSettings.SelectedTyp;
                }
            }
            Toporail.Properties.Settings1.Default.SelectedPointLabelStyle = changeTypSettings.SelectedTyp;
            Toporail.Properties.Settings1.Default.Save();
        }

        /// <summary>
        /// Saves the pivot method and cant type chosen in the dialog as their ToString text, then
        /// lets the base class handle OK; saving comes first, so the values are stored before
        /// base.OnOk runs.
        /// </summary>
        public override void OnOk(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {

Toporail.Properties.Settings1.Default.PivotMethodType= _ImportModel.PivotMethod.ToString();
            Toporail.Properties.Settings1.Default.CantType= _ImportModel.CANTType.ToString();
            Toporail.Properties.Settings1.Default.Save();
            base.OnOk(sender, e);
        }

    }


}
