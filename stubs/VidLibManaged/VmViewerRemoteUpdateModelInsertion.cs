// Stand-in for the viewer's model updates: inserts into the Scene.
using System.Linq;

namespace VidLibManaged
{
    public static class VmViewerRemoteUpdateModelInsertion
    {
        /// <summary>
        /// Stores the material in the scene and returns its new id.
        /// </summary>
        public static int InsertVMMaterial(VMFileLib_Material material, int parent)
        {
            int id = Scene.Materials.Count == 0 ? 1 : Scene.Materials.Keys.Max() + 1;
            Scene.Materials[id] = material;
            VmViewerRemoteUpdateModel.InsertedIds.Add(id);
            return id;
        }
    }
}
