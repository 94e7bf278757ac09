// Stand-in for the file-system utility library: a folder on disk or a zip archive behind one
// base type. Both '\' and '/' separate folders.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace FSUtilsNS
{
    public abstract class FolderBase
    {
        public abstract bool FileExists(string path);
        public abstract string[] GetFileList(string folder, string pattern);
        public abstract FileAttributesInfo GetAttributes(string path);
        public abstract Stream OpenRead(string path);
        public abstract void WriteFile(string path, Stream data, DateTime lastWriteTime);

        protected static string Normalize(string path)
        {
            return path.Replace('\\', '/');
        }

        protected static string[] Match(string[] names, string pattern)
        {
            Regex regex = new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            return names.Where(n => regex.IsMatch(n)).ToArray();
        }
    }
}
