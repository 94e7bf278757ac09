using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FSUtilsNS;
using ProgressInfo;
using VdcObjects;

namespace VdcCommon
{
    public class VdcProject
    {
        /// <summary>
        /// Set by whoever starts the program.
        /// </summary>
        public static VdcProject Instance { get; set; }

        /// <summary>
        /// A folder on disk until a zipped project is opened.
        /// </summary>
        public static AnyFolder projectfs = new AnyFolder() { fs = new DiskFolder("") };

        /// <summary>
        /// Empty until a temporary folder is made.
        /// </summary>
        public static string _tempPath = "";

        public static string UserTextureLibraryPath { get; set; }

        public VdcStore Store { get; } = new VdcStore();

        /// <summary>
        /// The viewer's imports, read by GetSet.
        /// </summary>
        public List<VdcImportBaseObject> Imports { get; } = new List<VdcImportBaseObject>();

        public List<IVdcImportFactory> ImportFactories { get; } = new List<IVdcImportFactory>();

        public object VmXmlConf { get; set; }

        public Image Screenshot { get; set; }

        public IProgressCallback progress = new ProgressCallback();

        public class ProjectLoadedEventArgs : EventArgs
        {
        }

        public event EventHandler<ProjectLoadedEventArgs> OnProjectLoaded;
        public event EventHandler BeforeAskImport;

        public void RaiseOnProjectLoaded()
        {
            if (OnProjectLoaded != null)
                OnProjectLoaded(this, new ProjectLoadedEventArgs());
        }

        public void RaiseBeforeAskImport()
        {
            if (BeforeAskImport != null)
                BeforeAskImport(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unloads the node's import from the viewer, then removes the node and every store item
        /// under it.
        /// </summary>
        public void RemoveGroup(VdcImportBaseObject node)
        {
            VidLibManaged.VdcProjectExt.UnloadImport(this, node.obj);
            foreach (IVdcObject item in Store.Where(x => IsUnder(x, node)).ToList())
            {
                Store.Remove(item);
            }
        }

        private static bool IsUnder(IVdcObject item, IVdcObject node)
        {
            for (IVdcObject x = item; x != null; x = x.Parent)
            {
                if (x == node)
                    return true;
            }
            return false;
        }
    }
}
