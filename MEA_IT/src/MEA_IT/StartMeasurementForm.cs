/*
 * Picks an MEA from the database or describes a new one, and in measure mode stores a new or
 * changed MEA record before closing with OK. The MEA combo drives the fields: an existing MEA
 * fills ID, layout, internal reference and first usage from its database entry, while the new item
 * clears them and takes the internal reference from its layout's ranges. entry holds the chosen
 * MEA's record and is null for a new one, which is how the layout handler tells the two apart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AldaTix;

namespace MEA_IT
{
	/// <summary>
	/// The dialog behind Load... and Measure...: which MEA, and for a new one its layout, internal
	/// reference and first usage. OK stores a new MEA, or the changed ID or settings of an existing
	/// one, in the database. In load mode only an existing MEA can be chosen, as it is stored.
	/// </summary>
	public class StartMeasurementForm : Form
	{
		private const string NewMea = "<new MEA>";

		private readonly MeaDb db;
		private readonly ImpedanceRanges ranges;
		private readonly bool load;
		private MeaDbEntry entry;

		private readonly ComboBox cbMea = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly TextBox tbMeaId = new TextBox();
		private readonly ComboBox cbLayout = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly CheckBox cbInternalReference = new CheckBox { Text = "Internal reference" };
		private readonly DateTimePicker dtpFirstUsage = new DateTimePicker { Format = DateTimePickerFormat.Short };
		private readonly TextBox tbComment = new TextBox { Multiline = true };

		public StartMeasurementForm(string meaId, MeaDb db, CMC_LayoutNet layout, ImpedanceRanges ranges, bool load, ushort adapterCode)
		{
			this.db = db;
			this.ranges = ranges;
			this.load = load;

			Text = load ? "Load Measurement" : "New Measurement";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(330, 255);
			string[] captions = { "MEA", "MEA ID", "Layout", "", "First usage", "Comment" };
			Control[] fields = { cbMea, tbMeaId, cbLayout, cbInternalReference, dtpFirstUsage, tbComment };
			for (int i = 0; i < fields.Length; i++)
			{
				Controls.Add(new Label { Text = captions[i], Bounds = new Rectangle(10, 13 + 28 * i, 80, 20) });
				// Rows are 28 pixels apart, and only the comment box (row 5) is 60 high: it starts
				// at y 150 and ends at 210, above the buttons at 222.
				fields[i].SetBounds(95, 10 + 28 * i, 225, i == 5 ? 60 : 20);
				Controls.Add(fields[i]);
			}
			Button ok = new Button { Text = "OK" };
			ok.SetBounds(160, 222, 75, 23);
			ok.Click += btOK_Click;
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			cancel.SetBounds(245, 222, 75, 23);
			Controls.AddRange(new Control[] { ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;

			CMC_LayoutNet.CConfigurationNet config = layout.GetMeaConfig();
			cbLayout.Items.AddRange(config.GetAvail().GetAvailTypes());
			if (config.GetNumberOfLayouts() > 0)
				cbLayout.SelectedIndex = config.GetSelectedTypeIndex(0);
			// Attached only after the initial selection, so that selection leaves the internal
			// reference alone. For a new MEA the MEA handler calls this itself.
			cbLayout.SelectedIndexChanged += cbLayout_SelectedIndexChanged;

			if (!load)
				cbMea.Items.Add(NewMea);
			string[] meas = db.GetMeas();
			Array.Sort(meas);
			cbMea.Items.AddRange(meas);
			cbMea.SelectedIndexChanged += cbMea_SelectedIndexChanged;
			int index = cbMea.Items.IndexOf(meaId);
			// Falls back to the first item, which in measure mode is the new-MEA entry. With no
			// items at all, which can only happen in load mode, Min(0, -1) leaves nothing
			// selected.
			cbMea.SelectedIndex = index >= 0 ? index : Math.Min(0, cbMea.Items.Count - 1);
			// Must follow the selection above, whose handler clears the ID box for a new MEA. For
			// meaId "A12" not in the database in measure mode, index 0 is chosen, the box is
			// cleared, then set to "A12".
			if (index < 0 && !load)
				tbMeaId.Text = meaId;
			tbMeaId.ReadOnly = load;
			cbLayout.Enabled = cbInternalReference.Enabled = dtpFirstUsage.Enabled = !load;
		}

		/// <summary>
		/// The existing MEA chosen, or null for a new one.
		/// </summary>
		private string ExistingMea
		{
			get { return cbMea.SelectedIndex < 0 || (string)cbMea.SelectedItem == NewMea ? null : (string)cbMea.SelectedItem; }
		}

		private void cbMea_SelectedIndexChanged(object sender, EventArgs e)
		{
			string mea = ExistingMea;
			if (mea != null)
			{
				// entry is set before the layout index changes, so the layout handler sees it
				// non-null and keeps the stored internal reference.
				entry = db.GetEntry(mea);
				tbMeaId.Text = mea;
				// IndexOf gives -1 for a layout name missing from the list, which leaves no layout
				// selected and MeaLayoutText empty.
				cbLayout.SelectedIndex = cbLayout.Items.IndexOf(db.GetLayout(mea));
				cbInternalReference.Checked = entry.InternalReference;
				dtpFirstUsage.Value = entry.FirstUsage;
			}
			else
			{
				entry = null;
				tbMeaId.Text = "";
				dtpFirstUsage.Value = DateTime.Today;
				cbLayout_SelectedIndexChanged(sender, e);
			}
		}

		/// <summary>
		/// A new MEA takes the internal reference setting of its layout's ranges.
		/// </summary>
		private void cbLayout_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (entry == null && ranges != null)
				cbInternalReference.Checked = ranges[MeaLayoutText].InternalReference != 0;
		}

		private void btOK_Click(object sender, EventArgs e)
		{
			// MEA_ID is trimmed, so an ID of only spaces is refused too, and the dialog stays
			// open.
			if (MEA_ID == "")
			{
				MessageBox.Show("Please enter an MEA ID.", "No MEA ID");
				return;
			}
			if (!load)
			{
				string mea = ExistingMea;
				bool stored = true;
				// An existing MEA is written only when something differs, with first usage
				// compared by date alone. A false result from either call keeps the dialog open.
				if (mea == null)
					stored = db.AddNewMea(MEA_ID, MeaLayoutText, InternalReference, FirstUsage);
				else if (MEA_ID != mea || MeaLayoutText != entry.MeaLayout || InternalReference != entry.InternalReference || FirstUsage != entry.FirstUsage.Date)
					stored = db.ChangeMea(mea, MEA_ID, MeaLayoutText, InternalReference, FirstUsage);
				if (!stored)
				{
					MessageBox.Show("The MEA ID \"" + MEA_ID + "\" exists already.", "MEA ID exists");
					return;
				}
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		public string MEA_ID
		{
			get { return tbMeaId.Text.Trim(); }
		}

		public string MeaLayoutText
		{
			get { return cbLayout.SelectedItem as string ?? ""; }
		}

		public bool InternalReference
		{
			get { return cbInternalReference.Checked; }
		}

		public DateTime FirstUsage
		{
			get { return dtpFirstUsage.Value.Date; }
		}

		public string Comment
		{
			get { return tbComment.Text; }
			set { tbComment.Text = value; }
		}
	}
}
