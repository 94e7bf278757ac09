/*
 * Writes one trace line: items joined by spaces, tagged with the category.
 */
using System.Diagnostics;

namespace VdcCommon
{
    public static class FileLogger
    {
        public static void TraceLine(string category, params object[] items)
        {
            Trace.WriteLine(string.Join(" ", items), category);
        }
    }
}
