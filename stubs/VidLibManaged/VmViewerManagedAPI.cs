// Stand-in for the viewer's managed API: answers from the in-memory Scene.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VidLibManaged
{
    public static class VmViewerManagedAPI
    {
        public static Dictionary<VMObject, ObjectGUID> HandleGetAllObjectGUIDs()
        {
            return Scene.Objects.ToDictionary(o => o, o => o.Guid);
        }

        public static VMObject HandleGetObjectByID(IntPtr id)
        {
            return Scene.Objects.FirstOrDefault(o => o.Id == id);
        }

        public static CameraPosition HandleGetViewerPos()
        {
            return Scene.Camera.Copy();
        }

        public static void HandleUpdateView()
        {
        }

        /// <summary>
        /// Nothing is drawn, so the view's screenshot is a blank bitmap of its size.
        /// </summary>
        public static void HandleCopyScreenshotToClipboard()
        {
            Clipboard.SetImage(new Bitmap(Math.Max(1, Scene.View.Width), Math.Max(1, Scene.View.Height)));
        }
    }
}
