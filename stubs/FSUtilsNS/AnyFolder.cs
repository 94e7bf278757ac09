// Stand-in for the file-system utility library: a project's folder, on disk or in a zip.
using System;
using System.IO;

namespace FSUtilsNS
{
    public class AnyFolder
    {
        public FolderBase fs { get; set; }

        public bool IsZip()
        {
            return fs is ZipFolder;
        }

        public bool FileExists(string path)
        {
            return fs.FileExists(path);
        }

        public string[] GetFileList(string folder, string pattern, string options)
        {
            return fs.GetFileList(folder, pattern);
        }

        public FileAttributesInfo GetAttributes(string path, string attributes)
        {
            return fs.GetAttributes(path);
        }

        /// <summary>
        /// Extracts the file into the temporary folder, made when tempPath is empty; returns its
        /// path there, or "" when it fails.
        /// </summary>
        public string ExtractAsTemporary(ref string tempPath, string path)
        {
            if (String.IsNullOrEmpty(tempPath))
                tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string relative = path.Replace('\\', '/').TrimStart('/');
            if (!FSUtils.CopyFile(fs, new DiskFolder(tempPath), path, relative))
                return "";
            return Path.Combine(tempPath, relative);
        }
    }
}
