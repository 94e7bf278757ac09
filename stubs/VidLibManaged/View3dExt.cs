// Stand-in for the viewer's 3D view: moves the Scene's camera.
using VdcCommon;

namespace VidLibManaged
{
    public static class View3dExt
    {
        public static void SetCameraPosition(KeyFrame keyframe, bool updateview, bool animate)
        {
            Scene.Camera = new CameraPosition() { x = keyframe.X, y = keyframe.Y, z = keyframe.Z, lookatx = keyframe.LX, lookaty = keyframe.LY, lookatz = keyframe.LZ };
        }
    }
}
