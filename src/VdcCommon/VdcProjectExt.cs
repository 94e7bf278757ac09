/*
 * Extension helpers on VdcProject that import models into the viewer and gather the files that
 * model attributes link to. UpdateImportFile and DcmImport run an import and then hand over to
 * GetNewGroups. GetNewGroups attaches the entries appended to Imports since a recorded index, and
 * their groups, into the project Store. UpdateLinks walks URL-typed overlay attributes and link
 * attributes and passes each path to CollectFile. CollectFile resolves the path against the
 * project or imported-from folder and copies the file into LinkedDocuments. Passes 0 and 1 scan
 * and copy, and only pass 1 rewrites attribute values to the copied names; pass 2 puts the
 * recorded original paths back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VdcCommon;
using System.IO;
using VidLibManaged;
using VdcObjects;
using VdcModuleVm;
using System.Windows.Forms;
using VdcCommon.Library;
using FlexibleMessageBoxNS;

using ProgressInfo;
using System.Reflection;
using FSUtilsNS;

namespace VdcCommon
{
    public static class VdcProjectExt
    {
        /// <summary>
        /// Parses the filter string from ModelIOM as alternating description and pattern entries
        /// and keeps only the odd-indexed pattern lists. For example, "Models|*.ifc;*.DWG" yields
        /// "ifc" and "dwg", and "vm" is then appended.
        /// </summary>
        public static List<string> GetSupportedImportFileExtensions()
        {
            string supportedFileFormats = ModelIOM.GetSupportedFileFormats();
            List<string> extensions = new List<string>();
            string[] splitted = supportedFileFormats.Split(new char[] { '|' });

            for (int i = 0; i < splitted.Length; i += 2)
            {
                // A trailing description with no pattern entry after it ends the loop instead of
                // indexing past the array.
                if ((i + 1) >= splitted.Length)
                    break;

                string[] exts = splitted[i + 1].Split(new char[] { ';' });
                foreach (string extension in exts)
                {
                    string ext = extension;
                    // Only a leading "*." is stripped; an entry shorter than two characters, such
                    // as "*", is kept as it is, in lower case.
                    if (ext.Length >= 2 && ext.Substring(0, 2) == "*.")
                    {
                        ext = ext.Substring(2);
                    }

                    extensions.Add(ext.ToLower());
                }
            }
            
            // Add .vm extension here, Vm files are supported as imports.
            extensions.Add("vm");

            return extensions;
        }

        /// <summary>
        /// Returns true on success, with _impNode set to the imported node; false when the user
        /// cancels the config dialog; null when the dialog fails, a zip extraction fails or the
        /// import fails. An existing node reuses its own parameters and, when file is empty, its
        /// filename. A new node with the dialog suppressed gets "InitializeDefault:1"; otherwise
        /// empty parameters open the dialog.
        /// </summary>
        public static bool? UpdateImportFile(this VdcProject pthis, ref VdcImportBaseObject _impNode, string file, bool bSupressImportDialog, ref string error)
        {
            string parameters = "";
            VdcImportVmModel impNode = _impNode as VdcImportVmModel;
            if (impNode != null)
            {
                parameters = impNode.Parameters;
                if (String.IsNullOrEmpty(file))
                {
                    file = impNode.Filename;
                }
            }
            else if (bSupressImportDialog)
            {
                parameters = "InitializeDefault:1";
            }

            VmRenderControl renderControl = null;
            if (VmMainViewModel.Instance != null)
                renderControl = VmMainViewModel.Instance.RenderControl;

            // The config dialog only opens when no parameters came from an existing node or from
            // the suppressed-dialog default.
            if (parameters == "")
            {
                bool cancel = false;
                if (!ModelIOM.ImportConfigDialog(ref file, ref parameters, ref error, ref cancel))
                {
                    if (cancel)
                    {
                        if (renderControl != null)
                            renderControl.GetModel().UpdateView(0, false);

                        return false;
                    }
                    return null;
                }
            }

            // When an existing node is being re-imported, its groups are removed first so the
            // fresh import does not sit alongside the old graphics.
            if (impNode != null)
            {
                // Remove graphics
                VdcProject.Instance.RemoveGroup(impNode);
            }
            IntPtr importPtr = IntPtr.Zero;

            pthis.GetSet(true);
            // The Imports count is taken before the import so GetNewGroups later walks only the
            // entries this import appends.
            int iIndexAfter = VdcProject.Instance.Imports.Count;

            // Instantiate or access existing class to update object
            if (impNode == null)
            {
                impNode = new VdcImportVmModel();
            }

            string filenameToImport = file;
            // In a zipped project the file is first extracted to a temporary path. An empty result
            // means extraction failed, so the node is marked not loaded and null is returned;
            // otherwise the temp path is kept on the node.
            if (VdcProject.projectfs.IsZip())
            {
                filenameToImport = VdcProject.projectfs.ExtractAsTemporary(ref VdcProject._tempPath, filenameToImport);
                if (filenameToImport == "")
                {
                    impNode.Loaded = false;
                    return null;
                }
                impNode.TempFile = filenameToImport;
            }

            // Render window updates are switched off while ModelIOM imports and switched back on
            // with a view refresh afterwards, whether or not the import succeeded.
            if (renderControl != null)
                renderControl.AllowRenderWindowUpdate = false;
            bool importresult = ModelIOM.ImportFile(ref filenameToImport, null, ref parameters, ref error, ref importPtr);
            if (renderControl != null)
            {
                renderControl.AllowRenderWindowUpdate = true;
                renderControl.GetModel().UpdateView(0,false);
            }

            if (!importresult)
            {
                return null;
            }

            // The parameters returned by the import are stored, and Filename keeps the original
            // path rather than the temporary extracted one.
            impNode.Parameters = parameters;
            impNode.Filename = file;
            impNode.obj = importPtr;

            if (VmMainViewModel.Instance != null)
                VmMainViewModel.Instance.UpdateModelAttributes();

            impNode.IsHandled = true;

            // Passing impNode as the override parents every new group to this node, and keeps the
            // raw Imports entries from being added to the Store as separate nodes.
            GetNewGroups(pthis, iIndexAfter, impNode);

            VdcImportVmModel[] vm = VdcProject.Instance.Store.OfType<VdcImportVmModel>().ToArray<VdcImportVmModel>();
            string origName = Path.GetFileName(file);
            string newName = null;
            // Picks the first display name not already used by a model in the Store: "site.ifc",
            // then "site.ifc (2)", "site.ifc (3)" and so on, because i = 1 produces "(2)".
            for (int i = 0; i < Int32.MaxValue; i++)
            {
                if (i == 0)
                    newName = origName;
                else
                    newName = origName + " (" + (i + 1).ToString() + ")";

                if (vm.Where(x => x.ImportDisplayName == newName).FirstOrDefault() == null)
                    break;
            }
            impNode.ImportDisplayName = newName;
            impNode.IsVisible = true;

            // Loaded stays false while the node is added to the Store and becomes true only
            // afterwards.
            impNode.Loaded = false;
            pthis.Store.Add(impNode);
            impNode.Loaded = true;

            // The caller's reference receives the node, which is a newly created one when null was
            // passed in.
            _impNode = impNode;
            return true;
        }

        /// <summary>
        /// Import document and append its objects to current import
        /// </summary>
        /// <param name="pthis"></param>
        public static void DcmImport(this VdcProject pthis)
        {
            // The dialog may rewrite url, but the import below always uses the fixed plugin
            // address. Cancel returns silently, while a dialog or import failure shows the error
            // text in a message box.
            VidVMModel modelbase = VmMainViewModel.Instance.GetModel();

            string parameters = "";
            string error = "";
            bool cancel = false;

            pthis.GetSet(true);
            // Entries appended to Imports from this index on belong to this import and are
            // attached by GetNewGroups at the end.
            int iIndexAfter = VdcProject.Instance.Imports.Count;

            string url = "plugin://Novapoint";
            if (!modelbase.ImportConfigDialog(ref url, ref parameters, ref error, ref cancel))
            {
                if (cancel)
                    return;

                MessageBox.Show("Error: " + error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            IntPtr importPtr = IntPtr.Zero;
            string importUrl = "plugin://Novapoint";

            // Loading a document
            if (!modelbase.ImportFile(ref importUrl, null, ref parameters, null, ref error, ref importPtr))
            {
                MessageBox.Show("Error: " + error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // With no override, each new Imports entry is itself added to the Store and becomes
            // the parent of its own groups.
            GetNewGroups(pthis, iIndexAfter);
        }

        /// <summary>
        /// For each Imports entry from iIndexAfter to the end, the entry is put under the Store's
        /// imported node and its groups are parented and added to the Store. A group named "a/b/c"
        /// is nested under the group named "a/b" in the same import if one exists; otherwise it
        /// stays under the import or under the override.
        /// </summary>
        public static void GetNewGroups(this VdcProject pthis, int iIndexAfter, VdcImportBaseObject overrideimport = null)
        {
            pthis.GetSet(true);

            for (int iIndex = iIndexAfter; iIndex < VdcProject.Instance.Imports.Count; iIndex++)
            {
                VdcImportBaseObject import = VdcProject.Instance.Imports[iIndex];
                import.GetSet(true);
                import.Parent = VdcProject.Instance.Store.ImportedNode;

                if (overrideimport == null)
                    VdcProject.Instance.Store.Add(import);

                // The snapshot is taken for each import before its own groups are added, so a
                // group can inherit visibility and highlight state from a same-named group already
                // in the Store, including one added by an earlier entry in this loop.
                VdcVmGroup[] oldGroups = VdcProject.Instance.Store.OfType<VdcVmGroup>().ToArray<VdcVmGroup>();

                foreach (VdcVmGroup group in import.Groups)
                {
                    if (overrideimport != null)
                        group.Parent = overrideimport;
                    else
                        group.Parent = import;

                    int ilastslash = group.Name.LastIndexOf("/");
                    if (ilastslash >= 0)
                    {
                        string parentName = group.Name.Substring(0, ilastslash);
                        IEnumerable<VdcVmGroup> parents = import.Groups.Where(g => g.Name == parentName);
                        if (parents.Count() != 0)
                            group.Parent = parents.First();
                    }

                    VdcVmGroup oldGroup = oldGroups.Where(x => x.Name == group.Name).FirstOrDefault();
                    if (oldGroup != null)
                    {
                        group.IsVisible = oldGroup.IsVisible;
                        group.IsHighlighted = oldGroup.IsHighlighted;
                    }

                    VdcProject.Instance.Store.Add(group);
                }
            }
        }

        /// <summary>
        /// Returns the edited parameters, or null on cancel or error; model.Filename is updated
        /// only when the dialog succeeds.
        /// </summary>
        public static string ImportConfigDialog(this VdcProject pthis, VdcImportVmModel model, string Parameters)
        {
            string error = "";
            bool cancel = false;
            string filename = model.Filename;
            // Update parameters by dialog
            if (!VmMainViewModel.Instance.GetModel().ImportConfigDialog(ref filename, ref Parameters, ref error, ref cancel))
            {
                // Cancel is ok, it doesn't set error text
                if (cancel)
                    return null;

                MessageBox.Show("Error: " + error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            model.Filename = filename;
            return Parameters;
        }

        public static void UpdateModelMetaData(this VdcProject pthis)
        {      
            VmMainViewModel.Instance.UpdateModelAttributes();
        }

        /// <summary>
        /// Collects filenames for import.
        /// </summary>
        /// <param name="iPass">Pass index</param>
        /// <param name="oldProjectfs">Folder the project was loaded from</param>
        /// <param name="path">One path string</param>
        /// <param name="errors"></param>
        /// <returns>False if copying the file failed</returns>
        private static bool CollectFile(int iPass, AnyFolder oldProjectfs, AnyFolder projectfs, string projectPath, ref string path, ref string errors, List<Tuple<object, string>> restoreLinks, Dictionary<string, bool> scannedLinks, object obj = null)
        {
            VMObject vmobj = null;

            // Remove trailing CR and LF as this is an .ini file
            foreach (char c in new char[] { '\r', '\n' })
            {
                if (path.Contains(c))
                {
                    path = path.Substring(0, path.IndexOf(c));
                }
            }

            // The trimmed original path is what gets written back to the attribute in pass 2.
            string origPath = path;
            bool relinkNeeded = true;

            // Note: either these can be used for direct link, but usually they are just passed as a value
            if (obj is Tuple<VMObject, VMAttributeM>)
            {
                // A tuple from the link-attribute scan is unwrapped: the attribute becomes the
                // object whose Value is rewritten, and the VMObject supplies its imported-from
                // folder for the search below.
                Tuple<VMObject, VMAttributeM> attrTuple = obj as Tuple<VMObject, VMAttributeM>;
                vmobj = attrTuple.Item1;
                obj = attrTuple.Item2;
            }

            if (String.IsNullOrEmpty(path))
                return true;

            // In pass 0 each distinct path is handled once per UpdateLinks call. Later passes skip
            // this check, because every attribute that shares a path still needs its own Value
            // rewritten.
            if (iPass == 0)
            {
                // Prevent scanning twice of VMObject or attribute to prevent linking them back multiple times
                if (scannedLinks.ContainsKey(path))
                    return true;
                scannedLinks[path] = true;
            }

            // Check for valid uri
            Uri uri;
            // An unparsable URL only adds an error line and returns true, so the scan goes on with
            // the remaining links.
            if (!Uri.TryCreate(path, UriKind.RelativeOrAbsolute, out uri))
            {
                errors += "URL '" + path + "' is not valid URL\r\n";
                return true;
            }

            // Currently only support local files
            if (uri.IsAbsoluteUri && !uri.IsFile)
                return true;

            // Search imports folder
            if (relinkNeeded && !uri.IsAbsoluteUri)
            {
                // A relative path is first tried against the directory of the old project file.
                string newNameInImports = Path.Combine(projectPath, path);
                if (oldProjectfs.FileExists(newNameInImports))
                {
                    path = newNameInImports;
                }
            }

            // Search the folder the object was imported from
            if (vmobj != null)
            {
                // It is then tried against the folder the object was imported from; when both
                // exist, this second match wins.
                string newNameInImportedFromFolder = Path.Combine(vmobj.ImportedFromFolder(), path);
                if (oldProjectfs.FileExists(newNameInImportedFromFolder))
                {
                    path = newNameInImportedFromFolder;
                }
            }

            // A file that cannot be found is reported in errors but does not stop the scan.
            if (!oldProjectfs.FileExists(path))
            {
                errors += "File '" + path + "' does not exist\r\n";
                return true;
            }

            // Add to restore list
            if (relinkNeeded)
            {
                // The attribute and its original path are recorded so pass 2 can restore them;
                // UpdateLinks clears this list at the start of passes 0 and 1.
                Tuple<object, string> t = new Tuple<object, string>(obj, origPath);
                restoreLinks.Add(t);
            }

            string[] linkedDocuments = new string[0];
            string newName = Path.GetFileName(path);
            if (projectfs != null)
            {
                linkedDocuments = projectfs.GetFileList("LinkedDocuments", "*", "");
            }

            // A file already in LinkedDocuments under the same name, with equal last write time,
            // size and attributes, is treated as the same file: nothing is copied, and outside
            // pass 0 the attribute is just pointed at it.
            if (projectfs != null && linkedDocuments.Contains(newName))
            {
                if (projectfs.GetAttributes("LinkedDocuments\\" + newName, "lastwritetime,size,attributes").HasSameAttributes(
                    oldProjectfs.GetAttributes(path, "lastwritetime,size,attributes")))
                {
                    if (relinkNeeded && iPass != 0)
                        obj.GetType().GetProperty("Value").SetValue(obj, newName);
                    return true;
                }

                // On a name clash with a different file, "plan.pdf" becomes "plan_2.pdf", then
                // "plan_3.pdf" and so on. The loop stops at the first free name, which is then
                // copied, or reuses an existing numbered copy whose attributes match.
                for (int i = 2; i < Int32.MaxValue; i++)
                {
                    newName = Path.GetFileNameWithoutExtension(path) + "_" + i.ToString() + Path.GetExtension(path);

                    if (!linkedDocuments.Contains(newName))
                        break;

                    if (projectfs.GetAttributes(("LinkedDocuments\\" + newName), "lastwritetime,size,attributes").HasSameAttributes(
                        oldProjectfs.GetAttributes(path, "lastwritetime,size,attributes")))
                    {
                        if (relinkNeeded && iPass != 0)
                            obj.GetType().GetProperty("Value").SetValue(obj, newName);
                        return true;
                    }
                }
            }

            if (!relinkNeeded)
            {
                // Check for filenames with same full path, but which are different files
                string fileName = Path.GetFileName(path);
                if (fileName != newName)
                {
                    errors += "Two or more files with same filename ('" + fileName + "') are currently referring to different file - exporting is not supported.\r\n";
                    return true;
                }
            }

            string destination = @"LinkedDocuments\" + newName;
            if (projectfs != null)
            {
                // A failed copy returns false, and UpdateLinks then aborts with the errors
                // collected so far.
                if (!FSUtils.CopyFile(oldProjectfs.fs, projectfs.fs, path, destination))
                {
                    return false;
                }
            }

            // The Value property is set by reflection, so obj must expose a settable string Value;
            // pass 0 never changes attribute values.
            if (iPass != 0)
                if (relinkNeeded)
                    obj.GetType().GetProperty("Value").SetValue(obj, newName);

            return true;
        }

        /// <summary>
        /// Count occurrences of a substring.
        /// </summary>
        /// <param name="text">Text to test.</param>
        /// <param name="pattern">Substring to search.</param>
        /// <returns>Number of substring occurrences.</returns>
        public static int CountStringOccurrences(string text, string pattern)
        {
            int count = 0;
            int i = 0;
            while ((i = text.IndexOf(pattern, i)) != -1)
            {
                i += pattern.Length;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Returns success together with the collected error text. Pass 2 only writes each recorded
        /// original path back through Value and returns. Passes 0 and 1 clear restoreLinks and scan
        /// all links; any other pass number also scans, without clearing. In pass 0 a null
        /// projectfs is replaced by a new ZipFolder-backed AnyFolder before scanning.
        /// </summary>
        public static Tuple<bool, string> UpdateLinks(this VdcProject pthis, string oldProjectFilename, AnyFolder oldProjectfs, AnyFolder projectfs, int iPass, List<Tuple<object, string>> restoreLinks)
        {
            string errors = "";

            if (projectfs == null && iPass == 0)
            {
                projectfs = new AnyFolder();
                projectfs.fs = new ZipFolder(null, FileMode.CreateNew);
            }

            switch (iPass)
            {
                case 0:
                case 1:
                    restoreLinks.Clear();
                    break;
                case 2:
                    foreach (Tuple<object, string> lt in restoreLinks)
                    {
                        lt.Item1.GetType().GetProperty("Value").SetValue(lt.Item1, lt.Item2);
                    }
                    return new Tuple<bool, string>(true, "");
            }

            string projectPath = Path.GetDirectoryName(oldProjectFilename);

            // Find web links and file:// links from URL attributes
            Dictionary<string, bool> scannedLinks = new Dictionary<string, bool>();
            // Only overlay attributes whose type is TypeURL are scanned here; attributes are
            // matched to that type by id.
            foreach (VmAttributeType attrType in VmMainViewModel.Instance.OverlayAttributeTypes)
            {
                if (attrType.AttributeType == VmAttributeType.TypesEnum.TypeURL)
                {
                    string attrTypeId = attrType.Id;

                    foreach (KeyValuePair<string, VmAttributeSet> attrset in VmMainViewModel.Instance.Overlay.OverlayAttributes)
                    {
                        foreach (VmAttribute attr in attrset.Value.Attributes)
                        {
                            if (attr.AttributeTypeId == attrTypeId)
                            {
                                string path = attr.Value;

                                if (!CollectFile(iPass, oldProjectfs, projectfs, projectPath, ref path, ref errors, restoreLinks, scannedLinks, attr))
                                {
                                    return new Tuple<bool, string>(false, errors);
                                }
                                // After more than 10 newline-terminated error lines the scan
                                // stops, "..." is appended and success is still reported.
                                if (errors.Length != 0 && CountStringOccurrences(errors, "\n") > 10)
                                {
                                    errors += "...";
                                    return new Tuple<bool, string>(true, errors);
                                }
                            }
                        }
                    }
                }
            }

            // Linked images and documents
            foreach (Tuple<VMObject, VMAttributeM> attr in VMAttributeM.FindAttributes(ObjectInfoAttribute.AttributeType.ATTRIBUTE_LINK, null, false))
            {
                string path = attr.Item2.Value;

                if (!CollectFile(iPass, oldProjectfs, projectfs, projectPath, ref path, ref errors, restoreLinks, scannedLinks, attr))
                {
                    return new Tuple<bool, string>(false, errors);
                }
                if (errors.Length != 0 && CountStringOccurrences(errors, "\n") > 10)
                {
                    errors += "...";
                    return new Tuple<bool, string>(true, errors);
                }
            }

            return new Tuple<bool, string>(true, errors);
        }
    }
}
