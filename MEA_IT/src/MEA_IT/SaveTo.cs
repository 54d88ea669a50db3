/*
 * A small modal choice between two radio buttons, with the file database checked at the start.
 * Only OK copies the choice into target and raises OnApply. Cancel closes with DialogResult.Cancel
 * and leaves target at its last value.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MEA_IT
{
	/// <summary>
	/// Asks where a measurement goes: the file database or the SQL database. OK raises OnApply,
	/// with target true for the file database.
	/// </summary>
	public class SaveTo : Form
	{
		public delegate void ApplyEvent(SaveTo saveTo);
		public ApplyEvent OnApply = null;
		public bool target = true;

		private readonly RadioButton rbFile = new RadioButton { Text = "File database", Checked = true };
		private readonly RadioButton rbSql = new RadioButton { Text = "SQL database" };

		public SaveTo()
		{
			Text = "Save to";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(220, 110);
			rbFile.SetBounds(15, 10, 190, 22);
			rbSql.SetBounds(15, 35, 190, 22);
			Button ok = new Button { Text = "OK" };
			ok.SetBounds(40, 75, 75, 23);
			ok.Click += delegate
			{
				// target is set before closing and before OnApply runs, so handlers see the chosen
				// option. OnApply is called after Close and only when a handler is assigned.
				target = rbFile.Checked;
				DialogResult = DialogResult.OK;
				Close();
				if (OnApply != null)
					OnApply(this);
			};
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			cancel.SetBounds(125, 75, 75, 23);
			cancel.Click += delegate { Close(); };
			Controls.AddRange(new Control[] { rbFile, rbSql, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}
	}
}
