// Stand-in for the viewer's model updates: checks and reverts the Scene's materials.
using System.Collections.Generic;
using System.Linq;

namespace VidLibManaged
{
    public static class VmViewerRemoteUpdateModel
    {
        /// <summary>
        /// True when the scene holds every id.
        /// </summary>
        public static bool AreValidOperationIds(List<int> ids)
        {
            return ids.All(id => Scene.Materials.ContainsKey(id));
        }

        public static void RevertUpdateOperations(List<int> ids)
        {
            ids.ForEach(id => Scene.Materials.Remove(id));
        }

        public static void FinishUpdateOperation(int operation, List<int> ids)
        {
        }

        public static void EndUpdateOperation()
        {
        }
    }
}
