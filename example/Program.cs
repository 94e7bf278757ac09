/*
 * Sets up the project and VmMainViewModel singletons, uses MEF to gather every IVdcImportFactory
 * exported by the assembly of VmMainViewModel, then raises the project-loaded and before-import
 * events in that order. Each command-line file goes to the first factory that lists its extension
 * and accepts the file. Finally each VdcImportVmModel in the store is printed with its group tree
 * indented beneath it.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using VdcCommon;
using VdcModuleVm;
using VdcObjects;

namespace Example
{
    /// <summary>
    /// Does the host application's part: starts a project with the viewer module, imports the
    /// model files named on the command line and prints the project tree.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            VdcProject.Instance = new VdcProject();
            VmMainViewModel.Instance = new VmMainViewModel(new VmRenderControl());
            CompositionContainer container = new CompositionContainer(new AssemblyCatalog(typeof(VmMainViewModel).Assembly));
            // The factories are added in the order the container returns them, and that order
            // decides which one wins when several match a file.
            VdcProject.Instance.ImportFactories.AddRange(container.GetExportedValues<IVdcImportFactory>());
            VdcProject.Instance.RaiseOnProjectLoaded();
            VdcProject.Instance.RaiseBeforeAskImport();

            foreach (string file in args)
            {
                // Drops the dot, so "house.MDL" gives "MDL", which still matches "mdl" because the
                // comparison ignores case; a file with no extension gives "".
                string extension = Path.GetExtension(file).TrimStart('.');
                IVdcImportFactory factory = VdcProject.Instance.ImportFactories.FirstOrDefault(f =>
                    f.Extensions.Any(e => String.Equals(e, extension, StringComparison.OrdinalIgnoreCase)) && f.AskCompatibility(file));
                // A factory must match both the extension and AskCompatibility; otherwise the file
                // is reported and skipped, and the loop goes on.
                if (factory == null)
                    Console.WriteLine("No import factory takes " + file);
                else
                    factory.Import(file, "", null);
            }

            // Reads back whatever the Import calls added to the store, keeping only viewer-model
            // imports.
            foreach (VdcImportVmModel import in VdcProject.Instance.Store.OfType<VdcImportVmModel>())
            {
                Console.WriteLine(import.ImportDisplayName);
                PrintGroups(import, "  ");
            }
        }

        /// <summary>
        /// Depth-first: prints each group whose Parent is exactly parent, then recurses with two
        /// more spaces, so the store is scanned once per printed group.
        /// </summary>
        private static void PrintGroups(IVdcObject parent, string indent)
        {
            foreach (VdcVmGroup group in VdcProject.Instance.Store.OfType<VdcVmGroup>().Where(g => g.Parent == parent))
            {
                Console.WriteLine(indent + group.Name);
                PrintGroups(group, indent + "  ");
            }
        }
    }
}
