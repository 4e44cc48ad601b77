using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AddinTests
{
    /// <summary>Each test works in a new drawing, made active as the host would, and a folder of its own.</summary>
    public abstract class Drawing : IDisposable
    {
        protected Drawing()
        {
            Application.DocumentManager.Add("acad.dwt");
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "addin-tests", Guid.NewGuid().ToString("N"), "Road1")).FullName;
        }

        protected string Folder { get; }

        public void Dispose() => Directory.Delete(Path.GetDirectoryName(Folder), true);
    }
}
