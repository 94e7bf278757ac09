// Stand-in for the viewer's model: draws nothing, works on the in-memory Scene.
using System;
using System.Windows.Forms;
using VdcObjects;

namespace VidLibManaged
{
    public class VidVMModel
    {
        private const string PluginPrefix = "plugin://";
        private Control _window;

        public VidVMModel(Control window)
        {
            _window = window;
            Scene.Clear();
            Scene.View = window;
        }

        /// <summary>
        /// The last model imported.
        /// </summary>
        public string m_ModelFile
        {
            get { return Scene.LastModel; }
        }

        public IntPtr m_hWnd
        {
            get { return _window.Handle; }
        }

        public CameraPosition camerapos
        {
            get { return Scene.Camera.Copy(); }
            set { Scene.Camera = value.Copy(); }
        }

        public void SetHome()
        {
            Scene.Home = Scene.Camera.Copy();
        }

        public void SaveCurrentNavigationStep()
        {
            Scene.NavigationSteps.Add(Scene.Camera.Copy());
        }

        public void ApplyClipPlanesString(string clipPlanes)
        {
            Scene.ClipPlanes = clipPlanes;
        }

        public void UpdateView(UpdateViewFlags flags, bool showProgress)
        {
        }

        public void UpdateWindow(bool show)
        {
        }

        public bool ImportConfigDialog(ref string file, ref string parameters, ref string error, ref bool cancel)
        {
            string document = file;
            return ResolvePlugin(ref document, ref error) && ModelIOM.ImportConfigDialog(ref document, ref parameters, ref error, ref cancel);
        }

        public bool ImportFile(ref string url, object parent, ref string parameters, BoundingBox bbox, ref string error, ref IntPtr import)
        {
            string document = url;
            return ResolvePlugin(ref document, ref error) && ModelIOM.ImportFile(ref document, parent, ref parameters, ref error, ref import);
        }

        /// <summary>
        /// A "plugin://NAME" URL names the document open in that plug-in's program, given by the
        /// environment variable VIDLIB_PLUGIN_DOCUMENT.
        /// </summary>
        private static bool ResolvePlugin(ref string url, ref string error)
        {
            if (url == null || !url.StartsWith(PluginPrefix))
                return true;
            string name = url.Substring(PluginPrefix.Length);
            url = Environment.GetEnvironmentVariable("VIDLIB_PLUGIN_DOCUMENT");
            if (!String.IsNullOrEmpty(url))
                return true;
            error = "no document open in " + name;
            return false;
        }
    }
}
