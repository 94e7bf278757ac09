// Stand-in for the file-system utility library: copying between folders and zips.
using System;
using System.IO;

namespace FSUtilsNS
{
    public static class FSUtils
    {
        /// <summary>
        /// Copies a file, keeping its last write time; false when it fails.
        /// </summary>
        public static bool CopyFile(FolderBase from, FolderBase to, string source, string destination)
        {
            try
            {
                using (Stream data = from.OpenRead(source))
                {
                    to.WriteFile(destination, data, from.GetAttributes(source).LastWriteTime);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
