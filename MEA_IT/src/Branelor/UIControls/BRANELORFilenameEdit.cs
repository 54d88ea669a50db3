using System.ComponentModel;
using System.Windows.Forms;

namespace Branelor.UIControls {
    /// <summary>
    /// A text box that holds a file or folder name.
    /// </summary>
    public class BRANELORFilenameEdit : TextBox {
        public BRANELORFilenameEdit(IContainer container) {
            if (container != null) {
                container.Add(this);
            }
        }

        public string Filename {
            get { return Text; }
            set { Text = value; }
        }
    }
}
