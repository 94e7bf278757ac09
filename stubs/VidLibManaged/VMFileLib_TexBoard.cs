// Stand-in for the viewer's file library: a texture board.
namespace VidLibManaged
{
    public struct VMFileLib_TexBoard
    {
    }
}
