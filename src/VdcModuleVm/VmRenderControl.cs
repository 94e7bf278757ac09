using System.Windows.Forms;
using VidLibManaged;

namespace VdcModuleVm
{
    /// <summary>
    /// The control that makes and holds the viewer.
    /// </summary>
    public class VmRenderControl : UserControl
    {
        private VidVMModel _model;

        public VmRenderControl()
        {
            AllowRenderWindowUpdate = true;
            _model = new VidVMModel(this);
        }

        public VidVMModel GetModel()
        {
            return _model;
        }

        public bool AllowRenderWindowUpdate { get; set; }
    }
}
