using System.Collections.Generic;

namespace VdcCommon.Library
{
    public class LibraryCollection
    {
        public List<string> LoadedFiles { get; set; } = new List<string>();
        public LibrarySettingsBase Materials { get; set; } = new LibrarySettingsBase();

        /// <summary>
        /// Adds the other collection's materials to this one.
        /// </summary>
        public void Append(LibraryCollection other)
        {
            Materials.ChildItems.AddRange(other.Materials.ChildItems);
        }
    }
}
