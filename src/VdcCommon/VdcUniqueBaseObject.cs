/*
 * Each new instance gets a fresh GUID string as its Id.
 */
using System;

namespace VdcCommon
{
    public class VdcUniqueBaseObject : VdcBaseObject
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
    }
}
