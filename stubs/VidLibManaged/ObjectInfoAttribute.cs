// Stand-in for the viewer: the kinds of object attributes.
namespace VidLibManaged
{
    public class ObjectInfoAttribute
    {
        public enum AttributeType
        {
            ATTRIBUTE_LINK
        }
    }
}
