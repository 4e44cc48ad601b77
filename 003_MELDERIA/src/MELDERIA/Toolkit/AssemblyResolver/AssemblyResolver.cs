using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace MELDERIA.Toolkit.AssemblyResolver
{
    /// <summary>
    ///     Resolves assemblies the runtime cannot find by looking for them, by name, in registered folders.
    /// </summary>
    public class AssemblyResolver
    {
        private readonly List<DirectoryInfo> _directories = new List<DirectoryInfo>();

        private AssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        /// <summary>
        ///     Gets the one resolver of the application domain.
        /// </summary>
        public static AssemblyResolver Instance { get; } = new AssemblyResolver();

        /// <summary>
        ///     Registers a folder to search; a folder registered twice is searched once.
        /// </summary>
        /// <param name="directory">The folder.</param>
        public void AddAssemblyDirectory(DirectoryInfo directory)
        {
            lock (_directories)
            {
                if (!_directories.Exists(d => string.Equals(d.FullName, directory.FullName, StringComparison.OrdinalIgnoreCase)))
                    _directories.Add(directory);
            }
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Folders are searched in the order they were registered; the first file named after
            // the assembly wins.
            var fileName = new AssemblyName(args.Name).Name + ".dll";
            lock (_directories)
            {
                foreach (var directory in _directories)
                {
                    var path = Path.Combine(directory.FullName, fileName);
                    if (File.Exists(path)) return Assembly.LoadFrom(path);
                }
            }

            return null;
        }
    }
}
