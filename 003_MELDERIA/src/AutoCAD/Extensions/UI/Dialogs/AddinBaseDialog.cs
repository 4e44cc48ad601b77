/*
 * Gives every add-in dialog the same frame. The constructor makes the AutoCAD main window the
 * owner, fixes the size, binds the shared OK command to OnOk and replaces the window template with
 * one built in code. Derived dialogs supply only their content and may override OnOk, calling the
 * base method to close.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using AutoCAD.Extensions.UI.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.UI.Dialogs
{
    /// <summary>
    ///     Base of the add-in dialogs: a window owned by the host's window that puts OK and Cancel below
    ///     its content. OK runs <see cref="OnOk" />; Cancel closes the dialog with a false result.
    /// </summary>
    public class AddinBaseDialog : Window
    {
        /// <summary>
        /// One static command serves all dialogs; the binding each instance adds routes it to that
        /// instance's OnOk.
        /// </summary>
        public static readonly RoutedCommand OkCommand = new RoutedCommand("Ok", typeof(AddinBaseDialog));

        public AddinBaseDialog(AutoCADAddin addin)
        {
            Addin = addin;
            // Setting the owner through WindowInteropHelper ties the WPF window to AutoCAD's
            // native window, which CenterOwner then centres on.
            new WindowInteropHelper(this).Owner = Application.MainWindow.Handle;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            CommandBindings.Add(new CommandBinding(OkCommand, OnOk));
            // Because the template is set here, a derived dialog's Content is shown by the
            // template's ContentPresenter above the buttons.
            Template = CreateTemplate();
        }

        /// <summary>
        ///     Gets the add-in that opened the dialog.
        /// </summary>
        protected AutoCADAddin Addin { get; }

        /// <summary>
        ///     Closes the dialog with a true result.
        /// </summary>
        public virtual void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog; WPF throws if the
            // window was shown without it.
            DialogResult = true;
        }

        private static ControlTemplate CreateTemplate()
        {
            var buttons = new FrameworkElementFactory(typeof(StackPanel));
            buttons.SetValue(DockPanel.DockProperty, Dock.Bottom);
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            buttons.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            buttons.SetValue(MarginProperty, new Thickness(8));
            buttons.AppendChild(CreateButton("OK", Button.CommandProperty, OkCommand, Button.IsDefaultProperty));
            // Cancel has no command: IsCancel makes both the button and the Escape key close the
            // dialog with DialogResult false.
            buttons.AppendChild(CreateButton("Cancel", null, null, Button.IsCancelProperty));

            // The buttons are added to the DockPanel first and docked at the bottom, so the
            // ContentPresenter, as the last child, fills the remaining space.
            var layout = new FrameworkElementFactory(typeof(DockPanel));
            layout.AppendChild(buttons);
            layout.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));

            // The AdornerDecorator gives the content an adorner layer, which WPF needs to draw
            // validation and focus adorners inside a custom window template.
            var decorator = new FrameworkElementFactory(typeof(AdornerDecorator));
            decorator.AppendChild(layout);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, SystemColors.ControlBrush);
            border.AppendChild(decorator);
            return new ControlTemplate(typeof(Window)) { VisualTree = border };
        }

        private static FrameworkElementFactory CreateButton(string text, DependencyProperty commandProperty, ICommand command, DependencyProperty roleProperty)
        {
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(ContentControl.ContentProperty, text);
            button.SetValue(MinWidthProperty, 75.0);
            button.SetValue(MarginProperty, new Thickness(4, 0, 0, 0));
            button.SetValue(roleProperty, true);
            if (commandProperty != null) button.SetValue(commandProperty, command);
            return button;
        }
    }
}
