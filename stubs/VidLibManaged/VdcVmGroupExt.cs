// Stand-in for the viewer's group bindings: reads and writes a Scene group's states.
using VdcObjects;

namespace VidLibManaged
{
    public static class VdcVmGroupExt
    {
        public static void GetSet(VdcVmGroup group, bool get, int level)
        {
            Scene.Group sceneGroup = Scene.FindGroup(group.obj);
            if (sceneGroup == null)
                return;
            if (get)
            {
                group.Name = sceneGroup.Name;
                group.IsVisible = sceneGroup.Visible;
                group.IsHighlighted = sceneGroup.Highlighted;
            }
            else
            {
                sceneGroup.Visible = group.IsVisible;
                sceneGroup.Highlighted = group.IsHighlighted;
            }
        }
    }
}
