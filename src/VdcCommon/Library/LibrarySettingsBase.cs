/*
 * A named settings node with child nodes and viewer ids; both lists start empty rather than null.
 */
using System.Collections.Generic;

namespace VdcCommon.Library
{
    public class LibrarySettingsBase
    {
        public string SettingsName { get; set; }
        public List<LibrarySettingsBase> ChildItems { get; set; } = new List<LibrarySettingsBase>();
        public List<int> ExternalIds3d { get; set; } = new List<int>();
    }
}
