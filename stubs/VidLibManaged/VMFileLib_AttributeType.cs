// Stand-in for the viewer's file library: an attribute type.
namespace VidLibManaged
{
    public struct VMFileLib_AttributeType
    {
        public string allowableValues;
        public int attributeType;
        public bool editable;
        public string name;
        public int source;
        public string unit;
    }
}
