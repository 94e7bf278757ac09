// Stand-in for the file-system utility library: a zip archive, in a file or, with no path, in
// memory.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace FSUtilsNS
{
    public class ZipFolder : FolderBase
    {
        private ZipArchive _archive;

        public ZipFolder(string path, FileMode mode)
        {
            Stream stream = (path == null) ? (Stream)new MemoryStream() : new FileStream(path, mode, FileAccess.ReadWrite);
            _archive = new ZipArchive(stream, ZipArchiveMode.Update);
        }

        private ZipArchiveEntry Entry(string path)
        {
            return _archive.GetEntry(Normalize(path).TrimStart('/'));
        }

        public override bool FileExists(string path)
        {
            return Entry(path) != null;
        }

        public override string[] GetFileList(string folder, string pattern)
        {
            string prefix = Normalize(folder).Trim('/') + "/";
            string[] names = _archive.Entries.Select(e => e.FullName)
                .Where(n => n.StartsWith(prefix) && n.IndexOf('/', prefix.Length) < 0)
                .Select(n => n.Substring(prefix.Length)).ToArray();
            return Match(names, pattern);
        }

        public override FileAttributesInfo GetAttributes(string path)
        {
            ZipArchiveEntry entry = Entry(path);
            using (Stream s = entry.Open())
            {
                return new FileAttributesInfo() { LastWriteTime = entry.LastWriteTime.LocalDateTime, Size = s.Length };
            }
        }

        public override Stream OpenRead(string path)
        {
            MemoryStream copy = new MemoryStream();
            using (Stream s = Entry(path).Open())
            {
                s.CopyTo(copy);
            }
            copy.Position = 0;
            return copy;
        }

        public override void WriteFile(string path, Stream data, DateTime lastWriteTime)
        {
            ZipArchiveEntry old = Entry(path);
            if (old != null)
                old.Delete();
            ZipArchiveEntry entry = _archive.CreateEntry(Normalize(path).TrimStart('/'));
            entry.LastWriteTime = lastWriteTime;
            using (Stream to = entry.Open())
            {
                data.CopyTo(to);
            }
        }
    }
}
