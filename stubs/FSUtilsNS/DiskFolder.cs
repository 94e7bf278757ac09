// Stand-in for the file-system utility library: a folder on disk.
using System;
using System.IO;
using System.Linq;

namespace FSUtilsNS
{
    public class DiskFolder : FolderBase
    {
        private string _root;

        public DiskFolder(string root)
        {
            _root = root;
        }

        private string Resolve(string path)
        {
            return Path.Combine(Normalize(_root), Normalize(path));
        }

        public override bool FileExists(string path)
        {
            return File.Exists(Resolve(path));
        }

        public override string[] GetFileList(string folder, string pattern)
        {
            string dir = Resolve(folder);
            if (!Directory.Exists(dir))
                return new string[0];
            return Match(Directory.GetFiles(dir).Select(Path.GetFileName).ToArray(), pattern);
        }

        public override FileAttributesInfo GetAttributes(string path)
        {
            FileInfo info = new FileInfo(Resolve(path));
            return new FileAttributesInfo() { LastWriteTime = info.LastWriteTime, Size = info.Length };
        }

        public override Stream OpenRead(string path)
        {
            return File.OpenRead(Resolve(path));
        }

        public override void WriteFile(string path, Stream data, DateTime lastWriteTime)
        {
            string target = Resolve(path);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
            using (Stream to = File.Create(target))
            {
                data.CopyTo(to);
            }
            File.SetLastWriteTime(target, lastWriteTime);
        }
    }
}
