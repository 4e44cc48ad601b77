/*
 * Generic picker for one name out of a list. TypeDialog uses a ChangeTypSettings as its data
 * context; callers fill Items, SelectedTyp, Header and ToolTip, open the dialog modally, and read
 * SelectedTyp after it closes to apply and save the choice.
 */
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Toporail.UI
{
    /// <summary>
    /// Interaction logic for TypeDialog.xaml
    /// </summary>
    public partial class TypeDialog : AddinBaseDialog
    {
        public TypeDialog(ChangeTypSettings settings) : base(ToporailAddin.Instance)

        {
            InitializeComponent();
            DataContext = settings;

           
        }

       

       
    }

    /// <summary>
    /// Holds the picker's list, current selection and texts as plain auto-properties.
    /// </summary>
    public class ChangeTypSettings : System.ComponentModel.INotifyPropertyChanged
    {
        public CollectionView Items
        {
            get; set;
        }

        public string SelectedTyp
        {
            get; set;
        }
        public string Header { get; set; }

        public string ToolTip { get; set; }
        /// <summary>
        /// Convenience constructor; it leaves ToolTip unset.
        /// </summary>
        public ChangeTypSettings(CollectionView items, string selectionTyp, string header)
        {
            Items = items;
            SelectedTyp= selectionTyp;
            this.Header = header;
        }
        public ChangeTypSettings()
        {
            
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling member's name, so a property setter can call this
        /// with no argument.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

    }
}
