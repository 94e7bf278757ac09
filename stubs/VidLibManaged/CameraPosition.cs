// Stand-in for the viewer: a camera and its look-at point.
namespace VidLibManaged
{
    public class CameraPosition
    {
        public double x;
        public double y;
        public double z;
        public double lookatx;
        public double lookaty;
        public double lookatz;

        public CameraPosition Copy()
        {
            return (CameraPosition)MemberwiseClone();
        }
    }
}
