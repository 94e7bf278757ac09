using VdcCommon;

namespace VdcObjects
{
    public class VdcImportVmModel : VdcImportBaseObject, IVdcImport, IVdcExplorable
    {
        public string Filename { get; set; }
        public string Parameters { get; set; }
        public string TempFile { get; set; }
        public string ImportDisplayName { get; set; }

        /// <summary>
        /// True when made, so that adding the node to the store loads it into the viewer.
        /// </summary>
        public bool Loaded { get; set; } = true;

        public bool IsHandled { get; set; }
        public bool FileTimeMatch { get; set; }
        public bool IsVisible { get; set; }
        public long FileTimeStamp { get; set; }
    }
}
