using System;
using System.IO;
using System.Reflection;
using DRATEREX.MiviNorExtension.UI;

namespace DRATEREX.MiviNorExtension
{
    /// <summary>
    /// The entry class that ESPRIT calls when it loads and unloads the add-in.
    /// </summary>
    public class AddIn
    {
        private MainApplication _mainApplication;

        /// <summary>
        /// Registered before MainApplication is created, so any resolution during its construction
        /// already finds the handler.
        /// </summary>
        public void OnConnection(Esprit.Application application)
        {
            // ESPRIT.exe has no binding redirect for the reader of the preserialized resources, built against 4.0.0.0: take the one beside the add-in.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveResourcesExtensions;
            _mainApplication = new MainApplication(application);
        }

        public void OnDisconnection()
        {
            _mainApplication?.Dispose();
            _mainApplication = null;
            // Removed only after the application is disposed, so disposal can still resolve the
            // assembly.
            AppDomain.CurrentDomain.AssemblyResolve -= ResolveResourcesExtensions;
        }

        private static Assembly ResolveResourcesExtensions(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name).Name;
            // Other names return null and are left to normal resolution.
            if (name != "System.Resources.Extensions")
            {
                return null;
            }

            // Loads the copy in the add-in's folder whatever version was requested.
            return Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(AddIn).Assembly.Location), name + ".dll"));
        }
    }
}
