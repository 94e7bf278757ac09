// Stand-in for the viewer's model updates: checks, records and reverts the Scene's materials.
using System.Collections.Generic;
using System.Linq;

namespace VidLibManaged
{
    public static class VmViewerRemoteUpdateModel
    {
        /// <summary>
        /// Ids inserted since the last finished update operation.
        /// </summary>
        internal static List<int> InsertedIds = new List<int>();

        /// <summary>
        /// True when the scene holds every id.
        /// </summary>
        public static bool AreValidOperationIds(List<int> ids)
        {
            return ids.All(id => Scene.Materials.ContainsKey(id));
        }

        /// <summary>
        /// Removes the ids from the scene and from the list.
        /// </summary>
        public static void RevertUpdateOperations(List<int> ids)
        {
            ids.ForEach(id => Scene.Materials.Remove(id));
            ids.Clear();
        }

        /// <summary>
        /// Records the ids inserted since the last update operation in the list.
        /// </summary>
        public static void FinishUpdateOperation(int operation, List<int> ids)
        {
            ids.AddRange(InsertedIds);
        }

        public static void EndUpdateOperation()
        {
            InsertedIds.Clear();
        }
    }
}
