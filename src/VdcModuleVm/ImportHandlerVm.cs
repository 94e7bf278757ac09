/*
 * Loads model files into the VM viewer when an import object is added to the project's store. It
 * also refreshes the viewer's object-to-GUID map when the store is reset or an import is removed.
 * VmMainViewModel subscribes Store_ListChanged and Store_OnRemovingItem to the store. An added
 * import runs HandleImport, which extracts the file from a zipped project when needed and calls
 * the native ImportFile. HandleImport then records the outcome on the import and lets the project
 * collect the groups the import created.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using VdcCommon;
using VdcObjects;

namespace VdcModuleVm
{
    public class ImportHandlerVm
    {

        /// <summary>
        /// Owning view model; it supplies the render control and native model used for each import,
        /// and its GUID map is refreshed after every handled import.
        /// </summary>
        private VmMainViewModel _viewModel;
        public ImportHandlerVm(VmMainViewModel ViewModel)
        {
            _viewModel = ViewModel;
        }

        private void HandleImport(VdcImportVmModel imp)
        {
            // Only imports already flagged Loaded are processed; the flag is then overwritten with
            // the outcome, so a failed extraction or import leaves it false.
            if (!imp.Loaded)
                return;

            string errormsg = "";
            // Compares the file's current last-write time in ticks with the stored stamp, so
            // FileTimeMatch is false when the file changed on disk since the stamp was taken.
            imp.FileTimeMatch = File.GetLastWriteTime(imp.Filename).Ticks == imp.FileTimeStamp;
            VdcObjects.BoundingBox bbox = new VdcObjects.BoundingBox();
            string parameters = imp.Parameters;

            VdcProject proj = VdcProject.Instance;
            VidLibManaged.VdcProjectExt.GetSet(proj, true, 1);
            // Import count before this import; GetNewGroups receives it at the end together with
            // the import.
            int oldimportcount = VdcProject.Instance.Imports.Count();

            string importfilename = imp.Filename;
            // In a zipped project the file is extracted to a temporary path, and that path is
            // imported instead; an empty path from extraction marks the import as not loaded and
            // stops.
            if (VdcProject.projectfs.IsZip())
            {
                importfilename = VdcProject.projectfs.ExtractAsTemporary(ref VdcProject._tempPath, imp.Filename);
                if (importfilename == "")
                {
                    imp.Loaded = false;
                    return;
                }
                imp.TempFile = importfilename;
            }

            // Render window updates stay off while the native import runs and are switched back on
            // before the single UpdateView call.
            _viewModel.RenderControl.AllowRenderWindowUpdate = false;
            bool result = _viewModel.GetModel().ImportFile(ref importfilename, null, ref parameters, bbox, ref errormsg, ref imp.obj);
            // ImportFile may rewrite the file name by reference; the new name is kept only for
            // unzipped projects, so the stored name never becomes the temporary extraction path.
            if (!VdcProject.projectfs.IsZip())
                imp.Filename = importfilename;
            imp.Parameters = parameters;
            _viewModel.RenderControl.AllowRenderWindowUpdate = true;
            _viewModel.GetModel().UpdateView(0, false);
            imp.Loaded = result;
            if (!result)
            {
                // A failed import asks the user whether to continue; any answer but OK throws,
                // which aborts the surrounding project load, while OK carries on with Loaded
                // false.
                if (VdcProject.Instance.progress.MsgBox("Error: " + errormsg
                    + "\n\nContinue project loading ?" + "\nOk to continue loading, Cancel to abort.", "Error",
                    System.Windows.Forms.MessageBoxButtons.OKCancel,
                    System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1)
                    != System.Windows.Forms.DialogResult.OK)
                    throw new Exception("Aborted by user due to failed file import");
            }

            _viewModel.UpdateModelAttributes();
            imp.IsHandled = true;

            proj.GetNewGroups(oldimportcount, imp);
        }

        #region Event handling
        public void Store_ListChanged(object sender, ListChangedEventArgs e)
        {
            VdcStore store = (VdcStore)sender;
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    _viewModel.UpdateModelAttributes();
                    break;
                case ListChangedType.ItemAdded:
                    // Only additions of import objects start an import; other added items are
                    // ignored, and Reset only refreshes the GUID map.
                    if (!(store[e.NewIndex] is VdcImportVmModel))
                        return;
                    VdcImportVmModel imp = store[e.NewIndex] as VdcImportVmModel;
                    HandleImport(imp);
                    break;
            }
        }
        #endregion

        public void Store_OnRemovingItem(object sender, ObservableBindingList<IVdcObject>.RemoveItemEventArgs<IVdcObject> e)
        {
            if (e.RemovedItem is VdcImportVmModel)
            {
               _viewModel.UpdateModelAttributes();
            }
        }
    }
}
