/*
 * A fixed-size dialog with a caption label, a number field and a unit label. Their texts and the
 * number's range are left to whoever shows it, through the public fields. OK and Cancel close it
 * through their DialogResult, and Enter and Escape press them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MEA_IT
{
	/// <summary>
	/// Asks for one limit of the colour bar: its name, the value and its unit.
	/// </summary>
	public class ChangeRangeValueDlg : Form
	{
		public Label label = new Label();
		public Label unit = new Label();
		public NumericUpDown numericUpDown = new NumericUpDown();

		public ChangeRangeValueDlg()
		{
			Text = "Change Range Value";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(260, 80);
			label.SetBounds(10, 12, 90, 20);
			numericUpDown.SetBounds(100, 10, 100, 20);
			// Only the decimal places are set here, so unless Minimum and Maximum are changed the
			// field keeps the NumericUpDown defaults of 0 to 100.
			numericUpDown.DecimalPlaces = 1;
			unit.SetBounds(205, 12, 50, 20);
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			ok.SetBounds(90, 45, 75, 23);
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			cancel.SetBounds(175, 45, 75, 23);
			Controls.AddRange(new Control[] { label, numericUpDown, unit, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}
	}
}
