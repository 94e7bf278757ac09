// Stand-in for the viewer's file library: a colour, each channel 0..1.
namespace VidLibManaged
{
    public struct VMFileLib_Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }
}
