using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Input;
using AutoCAD.Extensions.UI.Utilities;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.UI.Runtime
{
    /// <summary>
    ///     Base of an add-in: the host calls Initialize on loading, which puts one ribbon button on the
    ///     add-ins tab for each command method that carries a <see cref="RibbonButtonFromResourceAttribute" />.
    /// </summary>
    public abstract class AutoCADAddin : IExtensionApplication
    {
        private const string TabId = "AutoCAD.Extensions.Addins";
        private readonly Type _addinType;

        /// <param name="addinType">The add-in class whose command methods get buttons.</param>
        protected AutoCADAddin(Type addinType)
        {
            _addinType = addinType;
        }

        public virtual void Initialize()
        {
            var tab = ComponentManager.Ribbon.Tabs.FirstOrDefault(t => t.Id == TabId);
            if (tab == null)
            {
                tab = new RibbonTab { Id = TabId, Title = "Add-ins" };
                ComponentManager.Ribbon.Tabs.Add(tab);
            }

            var source = new RibbonPanelSource { Title = _addinType.Assembly.GetName().Name };
            tab.Panels.Add(new RibbonPanel { Source = source });

            foreach (var method in _addinType.GetMethods())
            {
                var button = method.GetCustomAttribute<RibbonButtonFromResourceAttribute>();
                var command = method.GetCustomAttribute<CommandMethodAttribute>();
                if (button == null || command == null) continue;

                var resources = (ResourceManager)button.ResourceType
                    .GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .GetValue(null);
                // An empty key gives no text; a key missing from the resources is shown as it is.
                string Lookup(string key) => string.IsNullOrEmpty(key) ? key : resources.GetString(key) ?? key;

                source.Items.Add(new RibbonButton
                {
                    Text = Lookup(button.TextKey),
                    ShowText = true,
                    ToolTip = Lookup(button.ToolTipKey),
                    Image = ((Bitmap)resources.GetObject(button.SmallImageKey)).ToImageSource(),
                    ShowImage = true,
                    Size = button.Size,
                    Orientation = button.Orientation,
                    CommandParameter = command.GlobalName,
                    CommandHandler = new CommandLineCommand(),
                });
            }
        }

        public virtual void Terminate()
        {
        }

        /// <summary>
        ///     Sends the pressed button's command (its CommandParameter) to the host's command line, so
        ///     that it runs as a command does, with the document locked.
        /// </summary>
        private class CommandLineCommand : ICommand
        {
            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter) =>
                Application.DocumentManager.MdiActiveDocument.SendStringToExecute(((RibbonButton)parameter).CommandParameter + " ", true, false, true);
        }
    }
}
