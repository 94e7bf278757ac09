// Stand-in for the progress library: shows no progress, asks with a message box.
using System.Windows.Forms;

namespace ProgressInfo
{
    public class ProgressCallback : IProgressCallback
    {
        public void Begin()
        {
        }

        public void End()
        {
        }

        public DialogResult MsgBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
