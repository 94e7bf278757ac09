// Stand-in for the viewer's project bindings: reads the Scene's imports and groups.
using System;
using System.Linq;
using VdcCommon;
using VdcObjects;

namespace VidLibManaged
{
    public static class VdcProjectExt
    {
        /// <summary>
        /// Get reads the scene's imports into Imports, keeping the ones already there in order,
        /// appending new ones and dropping unloaded ones.
        /// </summary>
        public static void GetSet(this VdcProject pthis, bool get, int level = 0)
        {
            if (!get)
                return;
            pthis.Imports.RemoveAll(i => !Scene.Imports.Any(s => s.Handle == i.obj));
            foreach (Scene.Import import in Scene.Imports)
            {
                if (!pthis.Imports.Any(i => i.obj == import.Handle))
                    pthis.Imports.Add(new VdcImportBaseObject() { obj = import.Handle });
            }
        }

        /// <summary>
        /// Get reads the import's groups into Groups.
        /// </summary>
        public static void GetSet(this VdcImportBaseObject pthis, bool get)
        {
            if (!get)
                return;
            pthis.Groups = Scene.Imports.First(i => i.Handle == pthis.obj).Groups
                .Select(g => new VdcVmGroup() { Name = g.Name, obj = g.Handle, IsVisible = g.Visible, IsHighlighted = g.Highlighted }).ToList();
        }

        public static void UnloadImport(this VdcProject pthis, IntPtr import)
        {
            Scene.Imports.RemoveAll(i => i.Handle == import);
        }
    }
}
