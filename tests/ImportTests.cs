/*
 * Drives the module's import path end to end: files are written into a fresh folder, handed to the
 * import factories or to the project's update and plug-in calls, and the results are checked in
 * the Store and in the in-memory Scene. Every test starts with Host.Start, which replaces the
 * static project, Store and main view model, so no test depends on the order in which the tests
 * run. The model text files hold one object per line as "group;guid". A "/" in the group name
 * nests that group under the group named by the part before it. Tests that set environment
 * variables clear them in a finally block, because those variables are process-wide and would
 * otherwise leak into later tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VdcCommon;
using VdcModuleVm;
using VdcObjects;
using VidLibManaged;
using Xunit;

namespace Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Store is read through VdcProject.Instance on every access, so it always follows the
        /// project that the current test's Host.Start created.
        /// </summary>
        private static VdcStore Store
        {
            get { return VdcProject.Instance.Store; }
        }

        [Fact]
        public void ImportNamesLoadsAndNestsGroupsAndCarriesGroupStates()
        {
            Host.Start();
            // "A/B" is expected to become a child of group "A", and "A" a child of the import
            // node, so only the top-level name hangs directly under the import.
            string a = Host.File("a.txt", "A;g1", "A/B;g2");
            // The factory is looked up only after RaiseBeforeAskImport, which the plug-in loader
            // test below shows filling ImportFactories with one factory per format.
            VdcProject.Instance.RaiseBeforeAskImport();
            ImportFactoryVm factory = VdcProject.Instance.ImportFactories.OfType<ImportFactoryVm>().First(f => f.Extensions.Contains("txt"));

            // The parameters passed in are empty, yet the import is expected to end with
            // "InitializeDefault:1", the same string ImportConfigDialog returns for this file in
            // the last test.
            VdcImportVmModel first = (VdcImportVmModel)factory.Import(a, "", null);
            VdcVmGroup groupA = Store.OfType<VdcVmGroup>().Single(g => g.Name == "A" && g.Parent == first);
            Assert.Single(Store.OfType<VdcVmGroup>(), g => g.Name == "A/B" && g.Parent == groupA);
            Assert.True(first.Loaded && first.IsHandled);
            Assert.Equal("InitializeDefault:1", first.Parameters);
            // These states are changed on the first import so that the second import of the same
            // file can be checked for carrying them over by group name.
            groupA.IsVisible = false;
            groupA.IsHighlighted = true;

            // The same path imported again gets the display name "a.txt (2)", and both imports
            // stay in Scene.Imports rather than one replacing the other.
            VdcImportVmModel second = Host.Import(a);
            Assert.Equal("a.txt", first.ImportDisplayName);
            Assert.Equal("a.txt (2)", second.ImportDisplayName);
            Assert.Equal(2, Scene.Imports.Count);
            VdcVmGroup newA = Store.OfType<VdcVmGroup>().Single(g => g.Name == "A" && g.Parent == second);
            Assert.False(newA.IsVisible);
            Assert.True(newA.IsHighlighted);
        }

        [Fact]
        public void FailedImportAsksAndCancelAborts()
        {
            Host.Start();
            // The only line has no ';' in it, and the test expects an import of this file to fail.
            string empty = Host.File("empty.txt", "no objects here");
            // Answer returns Cancel for the failure question, and the import is then expected to
            // throw with exactly the message checked below.
            VdcProject.Instance.progress = new Answer(DialogResult.Cancel);
            Exception ex = Assert.Throws<Exception>(() => new ImportFactoryVm().Import(empty, "InitializeDefault:1", null));
            Assert.Equal("Aborted by user due to failed file import", ex.Message);

            // With OK the import goes on. It returns a node that is not Loaded and leaves nothing
            // in Scene.Imports. Answer.Asked is used to check that the question named the file.
            Answer ok = new Answer(DialogResult.OK);
            VdcProject.Instance.progress = ok;
            VdcImportVmModel node = (VdcImportVmModel)new ImportFactoryVm().Import(empty, "InitializeDefault:1", null);
            Assert.Contains(empty, ok.Asked);
            Assert.False(node.Loaded);
            Assert.Empty(Scene.Imports);
        }

        [Fact]
        public void LeakDetectionSavesDialogParametersOnceAndReadsThemAfter()
        {
            Host.Start();
            string a = Host.File("a.txt", "A;g1");
            // With the parameters "leakdetection", the dialog's result is expected to become the
            // node's Parameters and to be written next to the model as a.txt + ".importconfig".
            Assert.Equal("InitializeDefault:1", new ImportFactoryVm().Import(a, "leakdetection", null).Parameters);
            Assert.Equal("InitializeDefault:1", File.ReadAllText(a + ".importconfig"));

            // Once the .importconfig file exists, its contents are expected to be used instead of
            // asking again, so editing the file to "Custom:2" changes the parameters.
            File.WriteAllText(a + ".importconfig", "Custom:2");
            Assert.Equal("Custom:2", new ImportFactoryVm().Import(a, "leakdetection", null).Parameters);
        }

        [Fact]
        public void ZippedProjectImportsAnExtractedCopy()
        {
            Host.Start();
            // The zip entry uses '/' while the import below names it with backslashes. The node
            // must keep the name exactly as given in Filename and load from an extracted copy
            // whose TempFile starts with VdcProject._tempPath.
            Host.ZippedProject("project.zip", "imports/a.txt", "A;g1");

            VdcImportVmModel node = (VdcImportVmModel)new ImportFactoryVm().Import(@"imports\a.txt", "InitializeDefault:1", null);
            Assert.True(node.Loaded);
            Assert.Equal(@"imports\a.txt", node.Filename);
            Assert.StartsWith(VdcProject._tempPath, node.TempFile);
            Assert.Single(Store.OfType<VdcVmGroup>(), g => g.Parent == node);
        }

        [Fact]
        public void UpdateImportFileAddsCancelsFailsAndReimports()
        {
            Host.Start();
            string a = Host.File("a.txt", "A;old1", "A;old2");
            string error = "";
            VdcImportBaseObject node = null;
            // UpdateImportFile returns one of three results: false here, for a null node with an
            // empty path; null for a missing file, with the error naming it; and true when the
            // file loads.
            Assert.Equal(false, VdcProject.Instance.UpdateImportFile(ref node, "", false, ref error));
            Assert.Null(VdcProject.Instance.UpdateImportFile(ref node, Path.Combine(Host.Dir, "missing.txt"), false, ref error));
            Assert.Contains("missing.txt", error);
            // With a path and the flag set to true, the call creates a new import node and hands
            // it back through ref node.
            Assert.Equal(true, VdcProject.Instance.UpdateImportFile(ref node, a, true, ref error));
            VdcImportVmModel model = (VdcImportVmModel)node;
            Assert.True(model.Loaded);
            Assert.Equal("a.txt", model.ImportDisplayName);
            Assert.Single(Store.OfType<VdcVmGroup>(), g => g.Parent == node);

            // The file is rewritten with a different group and guid, and Parameters is changed, so
            // the re-read below can show what is kept and what is replaced.
            model.Parameters = "Custom:1";
            File.WriteAllLines(a, new[] { "B;new1" });
            // An empty path with an existing node re-reads that node's own file. The node object,
            // its Parameters and its display name are expected to stay, while the Scene objects
            // ("new1" only) and the groups ("B" only) are replaced.
            Assert.Equal(true, VdcProject.Instance.UpdateImportFile(ref node, "", false, ref error));
            Assert.Same(model, node);
            Assert.Equal("Custom:1", model.Parameters);
            Assert.Equal(new[] { "new1" }, VmViewerManagedAPI.HandleGetAllObjectGUIDs().Values.Select(g => g.ToString()));
            Assert.Single(Store.OfType<VdcImportVmModel>());
            Assert.Equal("a.txt", model.ImportDisplayName);
            Assert.Equal(new[] { "B" }, Store.OfType<VdcVmGroup>().Select(g => g.Name));
        }

        [Fact]
        public void PluginLoaderRegistersAFactoryPerFormatAndDropsSlowOnesForInspection()
        {
            Host.Start();
            // Straight after Start, the supported extensions are expected in exactly this order
            // and in lower case, unlike the "LST" the factory itself reports below.
            Assert.Equal(new[] { "txt", "mdl", "lst", "vm" }, VdcCommon.VdcProjectExt.GetSupportedImportFileExtensions());

            // The three factories listed first are expected to be removed when VDC_INSPECTIONTOOL
            // is set, while ImportFactoryVmVm is kept.
            IVdcImportFactory[] slow = { new ImportFactoryPathFile(), new ExcelSixDImport(), new MsProjectImport() };
            IVdcImportFactory kept = new ImportFactoryVmVm();
            VdcProject.Instance.ImportFactories.AddRange(slow);
            VdcProject.Instance.ImportFactories.Add(kept);
            // The variable is process-wide, so it is cleared in finally to keep a failing call
            // from leaving inspection mode on for other tests.
            Environment.SetEnvironmentVariable("VDC_INSPECTIONTOOL", "1");
            try
            {
                VdcProject.Instance.RaiseBeforeAskImport();
            }
            finally
            {
                Environment.SetEnvironmentVariable("VDC_INSPECTIONTOOL", null);
            }

            // The kept factory is expected to move to the front. After it come only the two
            // factories the loader added: "Text models" for txt and mdl, and "Model lists" for
            // LST.
            Assert.Same(kept, VdcProject.Instance.ImportFactories[0]);
            Assert.Equal(new[] { "Text models", "Model lists" }, VdcProject.Instance.ImportFactories.Skip(1).Select(f => f.Description));
            Assert.Equal(new[] { "txt", "mdl" }, VdcProject.Instance.ImportFactories[1].Extensions);
            Assert.Equal(new[] { "LST" }, VdcProject.Instance.ImportFactories[2].Extensions);
        }

        /// <summary>
        /// This subclass and the next one are empty, so only their type names set them apart from
        /// ImportFactoryVm, and the loader is expected to drop a factory of each kind.
        /// </summary>
        private class ExcelSixDImport : ImportFactoryVm
        {
        }

        private class MsProjectImport : ImportFactoryVm
        {
        }

        [Fact]
        public void AskCompatibilityTakesViewerFormatsAndLandXml()
        {
            Host.Start();
            ImportFactoryVm factory = new ImportFactoryVm();
            // The extension check ignores case. A .xml file passes only when its root is LandXML
            // in one of the two namespaces shown. A different namespace or malformed XML gives
            // false rather than an exception.
            Assert.True(factory.AskCompatibility(Host.File("a.LST", "A;g1")));
            Assert.True(factory.AskCompatibility(Host.File("road.xml", "<LandXML xmlns=\"http://www.landxml.org/schema/LandXML-1.2\"/>")));
            Assert.True(factory.AskCompatibility(Host.File("infra.xml", "<LandXML xmlns=\"http://www.inframodel.fi/inframodel\"/>")));
            Assert.False(factory.AskCompatibility(Host.File("other.xml", "<root xmlns=\"urn:other\"/>")));
            Assert.False(factory.AskCompatibility(Host.File("broken.xml", "<root")));
        }

        [Fact]
        public void DcmImportAddsThePluginDocument()
        {
            Host.Start();
            Environment.SetEnvironmentVariable("VIDLIB_PLUGIN_DOCUMENT", Host.File("doc.txt", "Road;r1", "Road/Lane;r2"));
            try
            {
                VdcProject.Instance.DcmImport();
            }
            finally
            {
                Environment.SetEnvironmentVariable("VIDLIB_PLUGIN_DOCUMENT", null);
            }

            VdcImportBaseObject import = Store.OfType<VdcImportBaseObject>().Single();
            Assert.Same(Store.ImportedNode, import.Parent);
            VdcVmGroup road = Store.OfType<VdcVmGroup>().Single(g => g.Name == "Road" && g.Parent == import);
            Assert.Single(Store.OfType<VdcVmGroup>(), g => g.Name == "Road/Lane" && g.Parent == road);
        }

        [Fact]
        public void ImportConfigDialogReturnsParametersOrNullOnCancel()
        {
            Host.Start();
            VdcImportVmModel model = new VdcImportVmModel() { Filename = Host.File("a.txt", "A;g1") };
            // For an existing file the dialog returns the parameter string. With an empty Filename
            // it returns null, which callers can read as a cancel.
            Assert.Equal("InitializeDefault:1", VdcProject.Instance.ImportConfigDialog(model, ""));
            model.Filename = "";
            Assert.Null(VdcProject.Instance.ImportConfigDialog(model, ""));
        }
    }
}
