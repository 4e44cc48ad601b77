// Stand-in for the host's start: opens a new drawing, creates the add-in class named on the
// command line, calls its Initialize as the host does on loading, then runs the named commands.
// Usage: Host "<add-in class>, <assembly>" [COMMAND ...]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;

if (args.Length == 0)
{
    Console.Error.WriteLine("Usage: Host \"<add-in class>, <assembly>\" [COMMAND ...]");
    return 2;
}

try
{
    Application.DocumentManager.Add("acad.dwt");
    var addinType = Type.GetType(args[0], throwOnError: true);
    var addin = (IExtensionApplication)Activator.CreateInstance(addinType);
    Console.WriteLine($"Loaded {addinType.FullName} into {Application.DocumentManager.MdiActiveDocument.Name}.");
    addin.Initialize();
    foreach (var name in args.Skip(1))
    {
        var command = addinType.GetMethods().FirstOrDefault(m =>
            m.GetCustomAttributes<CommandMethodAttribute>().Any(c => string.Equals(c.GlobalName, name, StringComparison.OrdinalIgnoreCase)))
            ?? throw new ArgumentException($"Unknown command {name}.");
        Console.WriteLine($"Command: {name}");
        command.Invoke(addin, null);
    }
    return 0;
}
catch (System.Exception e) when (IsDesktopOnly(e))
{
    Console.Error.WriteLine($"WPF cannot run on this machine: the add-in reached a Windows desktop type ({e.GetBaseException().Message.Trim()})");
    return 3;
}

// A missing Windows desktop assembly (WPF, WinForms, System.Drawing) or a Windows-only API.
static bool IsDesktopOnly(System.Exception e)
{
    for (; e != null; e = e.InnerException)
    {
        if (e is PlatformNotSupportedException || e is DllNotFoundException) return true;
        if (e is FileNotFoundException f && f.FileName != null
            && new[] { "PresentationCore", "PresentationFramework", "WindowsBase", "System.Windows", "System.Drawing", "System.Xaml" }.Any(f.FileName.StartsWith))
            return true;
    }
    return false;
}
