using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using FSUtilsNS;
using ProgressInfo;
using VdcCommon;
using VdcModuleVm;
using VdcObjects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the module as the example does, in a new folder of its own.
    /// </summary>
    internal static class Host
    {
        public static string Dir;

        public static VmMainViewModel Start(params IVdcObject[] storeItems)
        {
            Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Dir);
            VdcProject.Instance = new VdcProject();
            VdcProject.projectfs = new AnyFolder() { fs = new DiskFolder("") };
            VdcProject._tempPath = "";
            foreach (IVdcObject item in storeItems)
            {
                VdcProject.Instance.Store.Add(item);
            }
            VmMainViewModel.Instance = new VmMainViewModel(new VmRenderControl());
            return VmMainViewModel.Instance;
        }

        /// <summary>
        /// Writes a file into the test's folder and returns its path.
        /// </summary>
        public static string File(string name, params string[] lines)
        {
            string path = Path.Combine(Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Writes a zip of the given entry names and texts into the test's folder and opens it as
        /// the project's folder.
        /// </summary>
        public static void ZippedProject(string name, params string[] entriesAndTexts)
        {
            string path = Path.Combine(Dir, name);
            using (ZipArchive archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                for (int i = 0; i < entriesAndTexts.Length; i += 2)
                {
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry(entriesAndTexts[i]).Open()))
                    {
                        writer.Write(entriesAndTexts[i + 1]);
                    }
                }
            }
            VdcProject.projectfs = new AnyFolder() { fs = new ZipFolder(path, FileMode.Open) };
        }

        public static VdcImportVmModel Import(string file)
        {
            return (VdcImportVmModel)new ImportFactoryVmVm().Import(file, "", null);
        }
    }

    /// <summary>
    /// Answers every question with the same button.
    /// </summary>
    internal class Answer : IProgressCallback
    {
        private DialogResult _result;

        public Answer(DialogResult result)
        {
            _result = result;
        }

        public string Asked;

        public void Begin()
        {
        }

        public void End()
        {
        }

        public DialogResult MsgBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            Asked = text;
            return _result;
        }
    }
}
