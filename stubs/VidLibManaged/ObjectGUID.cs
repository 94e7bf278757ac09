// Stand-in for the viewer: an object's GUID as the model file gives it.
namespace VidLibManaged
{
    public class ObjectGUID
    {
        private string _text;

        public ObjectGUID(string text)
        {
            _text = text;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
