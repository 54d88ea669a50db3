using System.Windows.Forms;

namespace Branelor.UIControls {
    /// <summary>
    /// The company's message box: a message with a caption and, where asked for, buttons.
    /// </summary>
    public static class BranelorMessageBox {
        public static DialogResult Show(string text, string caption) {
            return MessageBox.Show(text, caption);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) {
            return MessageBox.Show(text, caption, buttons);
        }
    }
}
