// Stand-in for the host's document manager, application window, command attribute and ribbon:
// only the members the add-ins call.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        internal Document(string name, Database database) { Name = name; Database = database; }
        public string Name { get; }
        public Database Database { get; }
        public DocumentLock LockDocument() => new DocumentLock();

        /// <summary>What was sent to the command line; the stand-in runs none of it.</summary>
        public List<string> SentToExecute { get; } = new List<string>();

        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) => SentToExecute.Add(command);
    }

    public class DocumentLock : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class DocumentCollection
    {
        private int count;
        public Document MdiActiveDocument { get; set; }
        public Document CurrentDocument => MdiActiveDocument;

        /// <summary>Opens a new drawing on a default database and makes it the active one.</summary>
        public Document Add(string templateFileName)
        {
            MdiActiveDocument = new Document($"Drawing{++count}.dwg", new Database(true, false));
            return MdiActiveDocument;
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>The host's application object; the same document manager as the core one.</summary>
    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static Windows.Window MainWindow { get; } = new Windows.Window();
        public static bool? ShowModalWindow(System.Windows.Window formToShow) => formToShow.ShowDialog();
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>The host's main window; the stand-in has no native window.</summary>
    public class Window
    {
        public IntPtr Handle => IntPtr.Zero;
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>Present because the add-ins import this namespace.</summary>
    public class Editor
    {
    }
}

namespace Autodesk.AutoCAD.Colors
{
    /// <summary>Present because the add-ins import this namespace.</summary>
    public class Color
    {
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }
}

namespace Autodesk.Windows
{
    public enum RibbonItemSize { Standard, Large }

    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }

    public class RibbonControl
    {
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
    }

    public class RibbonTab
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Title { get; set; }
        public List<RibbonButton> Items { get; } = new List<RibbonButton>();
    }

    public class RibbonButton
    {
        public string Text { get; set; }
        public bool ShowText { get; set; }
        public object ToolTip { get; set; }
        public System.Windows.Media.ImageSource Image { get; set; }
        public bool ShowImage { get; set; }
        public RibbonItemSize Size { get; set; }
        public System.Windows.Controls.Orientation Orientation { get; set; }
        public object CommandParameter { get; set; }
        public System.Windows.Input.ICommand CommandHandler { get; set; }
    }
}
