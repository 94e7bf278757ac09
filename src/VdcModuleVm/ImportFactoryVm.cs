/*
 * Import factories for model files. ImportFactoryVm creates VdcImportVmModel nodes and takes the
 * import parameters from a leak-detection config file or from the model's config dialog. It gives
 * each node a display name not yet used in the Store and adds it there. Its compatibility check
 * accepts any format the model probe recognizes, any path that does not exist, and XML whose root
 * namespace is LandXML 1.0–1.2 or Inframodel. ImportFactoryVmVm is the MEF-exported subclass that
 * registers the vm and vmz extensions and accepts every file.
 */
using System;
using System.Linq;
using VdcCommon;
using VidLibManaged;

using System.Windows.Forms;
using System.ComponentModel.Composition;
using FlexibleMessageBoxNS;
using VdcCommon.Library;
using ProgressInfo;
using System.IO;
using System.Xml;

namespace VdcModuleVm
{
	public class ImportFactoryVm : VdcImportBaseFactory
	{
		public ImportFactoryVm()
		{
			this.Id = "vm";
		}

		public override IVdcImport CreateNewImport()
		{
			return new VdcObjects.VdcImportVmModel();
		}

        /// <summary>
        /// In "leakdetection" mode the parameters are read from Filename plus ".importconfig". When
        /// that file is missing, the dialog runs and its result is written there, so later runs
        /// skip the dialog. Returns null on cancel or on a dialog error.
        /// </summary>
        public override IVdcImport Import(string Filename, string Parameters, IProgressCallback progress)
        {
            bool leakdetect = (Parameters == "leakdetection");

            string importconfigfile = null;
            if (leakdetect)
            {
                importconfigfile = Filename + ".importconfig";
                if (!File.Exists(importconfigfile))
                    Parameters = "";
                else
                    Parameters = File.ReadAllText(importconfigfile);
            }

            // Default config if config file doesn't exist
            if (Parameters == "")
            {
                string error = "";
                bool cancel = false;
                if (!VmMainViewModel.Instance.GetModel().ImportConfigDialog(ref Filename, ref Parameters, ref error, ref cancel))
                {
                    // Cancel is ok, it doesn't set error text
                    if (cancel)
                        return null;

                    MessageBox.Show("Error: " + error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }

                // Save temporarily for leakdetection
                if (leakdetect)
                {
                    if (!File.Exists(importconfigfile))
                        File.WriteAllText(importconfigfile, Parameters);
                }
            }

            IVdcImport import = CreateNewImport();
            import.Filename = Filename;
            import.Parameters = Parameters;

            // Same naming scheme as UpdateImportFile: the bare file name first, then " (2)", "
            // (3)" and so on until no Store model uses it.
            VdcObjects.VdcImportVmModel[] vm = VdcProject.Instance.Store.OfType<VdcObjects.VdcImportVmModel>().ToArray<VdcObjects.VdcImportVmModel>();
            string origName = Path.GetFileName(Filename);
            string newName = null;
            for (int i = 0; i < Int32.MaxValue; i++)
            {
                if (i == 0)
                    newName = origName;
                else
                    newName = origName + " (" + (i + 1).ToString() + ")";

                if (vm.Where(x => x.ImportDisplayName == newName).FirstOrDefault() == null)
                    break;
            }
            ((VdcObjects.VdcImportVmModel)import).ImportDisplayName = newName;
            if (import is IVdcExplorable)
            {
                (import as IVdcExplorable).IsVisible = true;
            }
            
            // The progress callback brackets only the addition of the node to the Store.
            if (progress != null)
                progress.Begin();
            VdcProject.Instance.Store.Add(import);
            if (progress != null)
                progress.End();

            return import;
        }

        public override bool AskCompatibility(string Filename)
        {
            string format = "", description = "";

            if (ModelIOM.ProbeFileFormat(Filename, ref format, ref description))
                return true;

            // A path that does not exist is reported as compatible rather than rejected.
            if (!File.Exists(Filename))
                return true;

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                doc.XmlResolver = null;
                doc.Load(Filename);

                if (doc.DocumentElement.NamespaceURI == "http://www.landxml.org/schema/LandXML-1.0")
                    return true;
                else if (doc.DocumentElement.NamespaceURI == "http://www.landxml.org/schema/LandXML-1.1")
                    return true;
                else if (doc.DocumentElement.NamespaceURI == "http://www.landxml.org/schema/LandXML-1.2")
                    return true;
                else if (doc.DocumentElement.NamespaceURI == "http://www.inframodel.fi/inframodel")
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                // Any load or parse failure, including a document with no root element, means the
                // file is not compatible.
                return false;
            }
        }
    }

    /// <summary>
    /// The Export attribute makes this subclass, not its base, the factory that MEF composition
    /// discovers as an IVdcImportFactory.
    /// </summary>
    [Export(typeof(IVdcImportFactory))]
    public class ImportFactoryVmVm : ImportFactoryVm
    {
        public ImportFactoryVmVm()
		{
			this.Id = "vm";

            this.Description = "VDC Model files";
            this.Extensions.Add("vm");
            this.Extensions.Add("vmz");
        }

        public override bool AskCompatibility(string Filename)
        {
            // Files with the registered extensions are always accepted without probing their
            // contents.
            return true;
        }
    }
}
