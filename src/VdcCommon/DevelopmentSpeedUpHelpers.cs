/*
 * Inspection-tool mode is on only when VDC_INSPECTIONTOOL is exactly "1".
 */
using System;

namespace VdcCommon
{
    public static class DevelopmentSpeedUpHelpers
    {
        public static bool IsInspectionToolMode()
        {
            return Environment.GetEnvironmentVariable("VDC_INSPECTIONTOOL") == "1";
        }
    }
}
