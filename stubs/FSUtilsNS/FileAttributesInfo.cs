// Stand-in for the file-system utility library: a file's last write time and size.
using System;

namespace FSUtilsNS
{
    public class FileAttributesInfo
    {
        public DateTime LastWriteTime { get; set; }
        public long Size { get; set; }

        /// <summary>
        /// Same size, and the same last write time at the two-second step that zip keeps.
        /// </summary>
        public bool HasSameAttributes(FileAttributesInfo other)
        {
            return Size == other.Size && Math.Abs((LastWriteTime - other.LastWriteTime).TotalSeconds) < 2;
        }
    }
}
