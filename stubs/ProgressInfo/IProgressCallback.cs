// Stand-in for the progress library: what the module calls of a progress display.
using System.Windows.Forms;

namespace ProgressInfo
{
    public interface IProgressCallback
    {
        void Begin();
        void End();
        DialogResult MsgBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);
    }
}
