using System;
using System.Collections.Generic;
using VdcCommon;

namespace VdcObjects
{
    public class VdcImportBaseObject : VdcBaseObject
    {
        /// <summary>
        /// The viewer's handle of this import.
        /// </summary>
        public IntPtr obj;

        public List<VdcVmGroup> Groups { get; set; } = new List<VdcVmGroup>();
    }
}
