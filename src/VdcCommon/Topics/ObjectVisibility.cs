/*
 * Visibility and highlight settings for objects matched by an attribute name and value; the name
 * starts as "Group".
 */
namespace VdcCommon.Topics
{
    public class ObjectVisibility
    {
        public class VisibilityParameters
        {
            public bool Visible { get; set; }
            public bool Highlight { get; set; }
        }

        public string VmAttributeName { get; set; } = "Group";
        public string VmAttributeValue { get; set; }
        public VisibilityParameters Parameters { get; set; } = new VisibilityParameters();
    }
}
