// Stand-in for the resizable message box library: hands on to MessageBox.
using System.Windows.Forms;

namespace FlexibleMessageBoxNS
{
    public static class FlexibleMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
