/*
 * A saved view: camera, clip planes, per-object visibilities and the request kinds to apply. The
 * request values are bit flags, so 3 means activate the viewpoint and set group visibilities.
 */
using System;
using System.Collections.Generic;

namespace VdcCommon.Topics
{
    public class Viewpoint
    {
        [Flags]
        public enum VmRequestType
        {
            ActivateViewpoint = 1,
            SetGroupVisibilities = 2,
            SaveGroupsStates = 4
        }

        public VmRequestType VmRequest { get; set; }
        public List<ObjectVisibility> ObjectVisibilities { get; set; } = new List<ObjectVisibility>();
        public KeyFrame Camera { get; set; }
        public string ClipPlanes { get; set; }
    }
}
