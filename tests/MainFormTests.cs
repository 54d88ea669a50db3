/*
 * Drives the main window end to end on the simulated device. Each test makes a fresh database and
 * device file through App and starts MainForm. It then queues the answers for the dialogs it
 * expects and calls the button handlers by reflection. Finally it checks the private lists, labels
 * and colours those handlers fill. Answers are queued before each handler call, because the call
 * returns only after its dialogs close; App's UI timer answers them in the meantime. Some tests
 * read the device file back to see what the program wrote to the device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Branelor.ToolsSrc;
using LanveLix.MEA;
using Xunit;

namespace MEA_IT.Tests
{
	/// <summary>
	/// The program's jobs through MainForm, on the simulated device.
	/// </summary>
	public class MainFormTests
	{
		/// <summary>
		/// An MEA60 device: channels 60-89 read 150000 Ohm at 40°, and channels 90-119 read 800000
		/// Ohm at 65°.
		/// </summary>
		static readonly string[] Mea60 = { "SerialNumber: 1234", "AdapterCode: 0x0001", "Firmware: 1.2.0", "Channel: 60-89 150000 40", "Channel: 90-119 800000 65" };

		static double Number(string text)
		{
			// Cells such as "800 kOhm" or "65°" are cut to their first word and any trailing
			// degree sign before parsing.
			return double.Parse(text.Split(' ')[0].TrimEnd('°'));
		}

		/// <summary>
		/// A measurement lists hwid + 1 as ID, a loaded one the hwid.
		/// </summary>
		static void AssertListMatchesDevice(ListView list, int deselected, int idOfHwid0)
		{
			Assert.Equal(60, list.Items.Count);
			foreach (ListViewItem item in list.Items)
			{
				// idOfHwid0 is the ID listed for hwid 0, so subtracting it turns any listed ID
				// back into a hwid.
				int hwid = int.Parse(item.SubItems[0].Text) - idOfHwid0;
				if (hwid == deselected)
					continue;
				// MEA60 electrodes are measured on device channel 119 - hwid.
				Assert.InRange(Number(item.SubItems[2].Text), hwid < 30 ? 790 : 148, hwid < 30 ? 810 : 152);
				Assert.InRange(Number(item.SubItems[3].Text), hwid < 30 ? 64.5 : 39.5, hwid < 30 ? 65.5 : 40.5);
			}
		}

		[Fact]
		public void StartWithoutDeviceShowsNoConnectionAndTheMea60Grid()
		{
			App.NewDatabase();
			App.Device(null);
			MainForm form = App.Start();
			Assert.Equal("No Connection", App.Get<Label>(form, "lbSerialNumber").Text);
			Assert.False(App.Get<Button>(form, "btMeasure").Enabled);
			// With no device, the grid falls back to the 60 electrodes of MEA60 and measuring
			// stays disabled.
			Assert.Equal(60, App.Get<PanelMEAControl>(form, "MEAControl").Controls.Count);
			form.Dispose();
		}

		[Fact]
		public void MeasureSaveAndLoadOnMea60()
		{
			string db = App.NewDatabase();
			App.Device(Mea60);
			MainForm form = App.Start();
			Assert.Equal("S/N: 1234 (for MEA60)", App.Get<Label>(form, "lbSerialNumber").Text);
			// Electrode 5 is left out, so its row, ID 6 because measured IDs are hwid + 1, shows
			// N/A instead of a value.
			App.Get<PanelMEAControl>(form, "MEAControl").DeSelectedElectrodes.Add(5);
			App.AnswerMea("Chip-1");
			App.Call(form, "btMeasure_Click", null, EventArgs.Empty);
			ListView list = App.Get<ListView>(form, "lvSortedResults");
			AssertListMatchesDevice(list, 5, 1);
			Assert.Equal("N/A", list.Items.Cast<ListViewItem>().Single(i => i.SubItems[0].Text == "6").SubItems[2].Text);

			// Closing asks before an unsaved measurement is discarded.
			App.AnswerMessage("Existing Measurement", DialogResult.No);
			form.Close();
			// Answering No to the question cancels the close, so the window is still shown.
			Assert.True(form.Visible);

			App.Call(form, "btSave_Click", null, EventArgs.Empty);
			string data = Directory.GetFiles(db, "Data.txt", SearchOption.AllDirectories).Single();
			// Saving writes one Data.txt somewhere under the new database folder.
			Assert.Equal(2, File.ReadAllLines(data).Length);

			// The view is emptied first, so the list checked afterwards comes only from the load,
			// whose IDs are the plain hwids.
			App.Call(form, "EmptyView");
			App.AnswerMea("Chip-1");
			App.Call(form, "btLoad_Click", null, EventArgs.Empty);
			Assert.Equal("Chip-1", App.Get<TextBox>(form, "tbMea_ID").Text);
			AssertListMatchesDevice(list, 5, 0);
			form.Dispose();
		}

		[Fact]
		public void EmptyMeaIdIsRefused()
		{
			App.NewDatabase();
			App.Device(Mea60);
			MainForm form = App.Start();
			App.AnswerMea("");
			// The second dialog answer is queued only after the "No MEA ID" box is answered. That
			// way it catches the MEA dialog shown again after the refusal, not the first one, and
			// cancelling it ends the run without measuring.
			App.Answer(f => f.Text == "No MEA ID", f => { f.DialogResult = DialogResult.OK; App.Answer(d => d is StartMeasurementForm, d => d.DialogResult = DialogResult.Cancel); });
			App.Call(form, "btMeasure_Click", null, EventArgs.Empty);
			Assert.Equal(0, App.Get<ListView>(form, "lvSortedResults").Items.Count);
			form.Dispose();
		}

		[Fact]
		public void RemovingTheDeviceCancelsTheRunAndPluggingItInProbesAgain()
		{
			App.NewDatabase();
			string device = App.Device(Mea60);
			MainForm form = App.Start();
			App.AnswerMea("Chip-2");
			// The device file is moved away 150 ms into the run, which the program sees as an
			// unplug.
			App.UnplugSoon(device);
			App.Call(form, "btMeasure_Click", null, EventArgs.Empty);
			Assert.Equal("Measurement canceled", App.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel").Text);

			Label serial = App.Get<Label>(form, "lbSerialNumber");
			// The probe is polled for up to 40 × 50 ms = 2 s, with events pumped so the label can
			// update.
			for (int i = 0; i < 40 && serial.Text != "No Connection"; i++) { System.Threading.Thread.Sleep(50); Application.DoEvents(); }
			Assert.Equal("No Connection", serial.Text);
			// Putting the file back plugs the device in again; the same 2 s wait then expects the
			// serial number to return.
			File.Move(device + ".away", device);
			for (int i = 0; i < 40 && serial.Text == "No Connection"; i++) { System.Threading.Thread.Sleep(50); Application.DoEvents(); }
			Assert.StartsWith("S/N: 1234", serial.Text);
			form.Dispose();
		}

		[Fact]
		public void RemovingTheDeviceDuringTheFirstMuxPlateCancelsTheRun()
		{
			App.NewDatabase();
			// A multiwell adapter with a multiplexed 4 × 288 plate and its clamp closed.
			string device = App.Device("SerialNumber: MW2", "AdapterCode: 0x0301", "PlateType: PLATE_TYPE_24W700_4X288_FMA", "PlateClamp: PLATE_CLAMP_CLOSED", "Channel: 0-287 100000 45");
			MainForm form = App.Start();
			App.AnswerMea("Plate-2");
			App.UnplugSoon(device);
			App.Call(form, "btMeasure_Click", null, EventArgs.Empty);
			Assert.Equal("Measurement canceled", App.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel").Text);
			// The run stops within the first plate; the label may already say "No Connection".
			Assert.InRange(App.Get<List<ImpedanceValue>>(form, "Impedances").Count, 0, 287);
			// Any message box shown while closing would be answered and recorded, so an empty list
			// shows that the close asked nothing and the form was disposed straight away.
			List<string> messages = App.AnswerMessages(form);
			form.Close();
			Assert.True(form.IsDisposed);
			Assert.Empty(messages);
		}

		[Fact]
		public void MultiplexedMultiwellPlateIsMeasuredAsFourPlates()
		{
			App.NewDatabase();
			// The trailing number on each Channel line selects a plate: plates 0 to 3 read 100000,
			// 200000, 300000 and 400000 Ohm on all 288 channels.
			string device = App.Device("SerialNumber: MW1", "AdapterCode: 0x0301", "Firmware: 1.2.0", "PlateType: PLATE_TYPE_24W700_4X288_FMA", "PlateClamp: PLATE_CLAMP_OPEN",
				"Channel: 0-287 100000 45 0", "Channel: 0-287 200000 45 1", "Channel: 0-287 300000 45 2", "Channel: 0-287 400000 45 3");
			MainForm form = App.Start();
			Assert.Equal("S/N: MW1 (for Multiwell-ICC) MUX plate", App.Get<Label>(form, "lbSerialNumber").Text);
			// Everything except channel 3 of each 288-channel plate is deselected, so only four
			// electrodes are measured.
			App.Get<PanelMEAControl>(form, "MEAControl").DeSelectedElectrodes = Enumerable.Range(0, 4 * 288).Where(i => i % 288 != 3).ToList();
			bool clampMessage = false;
			App.Answer(f => f is StartMeasurementForm, f =>
			{
				App.Get<TextBox>(f, "tbMeaId").Text = "Plate-1";
				// The message answer is queued from inside the MEA dialog's answer, so it catches
				// the box that follows, here the one for the open clamp.
				App.Answer(m => m.GetType().Name == "MessageBoxForm", m => { clampMessage = true; m.DialogResult = DialogResult.OK; });
				App.Call(f, "btOK_Click", null, EventArgs.Empty);
			});
			App.Call(form, "btMeasure_Click", null, EventArgs.Empty);
			Assert.True(clampMessage);
			Assert.EndsWith("(4/4)", App.Get<Label>(form, "lbSerialNumber").Text);
			List<ImpedanceValue> impedances = App.Get<List<ImpedanceValue>>(form, "Impedances");
			for (int plate = 0; plate < 4; plate++)
				Assert.InRange(impedances[plate * 288 + 3].impedance, (plate + 1) * 97000, (plate + 1) * 103000);
			// The rows for the SQL database hold every plate, the first one's too.
			Assert.Contains(App.Get<List<KeyValuePair<string, double>>>(form, "SQL_Database"), row => row.Value > 97 && row.Value < 103);

			// A plate that is not multiplexed, put in next, is measured once.
			File.WriteAllLines(device, new[] { "SerialNumber: MW1", "AdapterCode: 0x0301", "Firmware: 1.2.0", "PlateType: PLATE_TYPE_NONE", "PlateClamp: PLATE_CLAMP_CLOSED", "Channel: 0-287 100000 45" });
			App.AnswerMessage("Existing Measurement", DialogResult.Yes);
			App.AnswerMea("Plate-1");
			App.Call(form, "btMeasure_Click", null, EventArgs.Empty);
			Assert.Equal(288, App.Get<List<ImpedanceValue>>(form, "Impedances").Count);
			form.Dispose();
		}

		[Fact]
		public void Me2100MeasuresThroughItsAcquisitionOnTheChosenScuAndHeadstage()
		{
			App.NewDatabase();
			// Version words such as 0x00010002 show as "v1.2" in the lists below; the two SCUs and
			// the two headstages each get a destination.
			string device = App.Device("SerialNumber: 2100A", "AdapterCode: 0x0400", "Firmware: 1.2.0", "Destination: DEST_SCU 5001 0x00010002",
				"Destination: DEST_SCU2 5002 0x00010002", "Destination: DEST_HS21 7001 0x00020003", "Destination: DEST_HS23 7003 0x00020003",
				"Channel: 31 250000 30", "Channel: 0-30 600000 60");
			MainForm form = App.Start();
			ComboBox scu = App.Get<ComboBox>(form, "comboBox2"), headstage = App.Get<ComboBox>(form, "comboBox1");
			Assert.Equal(new object[] { "1: 5001 (v1.2)", "2: 5002 (v1.2)" }, scu.Items.Cast<object>());
			scu.SelectedIndex = 1;
			Assert.Equal("1: 7001  (v2.3)", headstage.Items[0]);
			headstage.SelectedIndex = 2;
			PanelMEAControl grid = App.Get<PanelMEAControl>(form, "MEAControl");
			grid.SelectAll();
			grid.DeSelectedElectrodes.Remove(0);
			App.AnswerMea("Chip-3");
			App.Call(form, "btMeasure_Click", null, EventArgs.Empty);
			// Electrode 0 reads the values of "Channel: 31 250000 30", so it is measured on device
			// channel 31.
			ImpedanceValue measured = App.Get<List<ImpedanceValue>>(form, "Impedances")[0];
			Assert.InRange(measured.impedance, 245000, 255000);
			Assert.InRange(measured.phase, 29, 31);
			// SCU 2 (index 1), headstage 3 (index 2): GAIN cleared, 6 in the headstage's byte; 1000 Hz and 7750.
			string[] lines = File.ReadAllLines(device);
			Assert.Contains("Register 0xDA14: 0x00060000", lines);
			// The upper half 0x03E8 is 1000 and the lower half 0x1E46 is 7750; in 0x00060000, bits
			// 16 to 23 hold the 6.
			Assert.Contains("Register 0xDA1C: 0x03E81E46", lines);
			form.Dispose();
		}

		[Fact]
		public void LoadedMeasurementIsComparedWithTheFirstOrLastBefore()
		{
			string database = App.NewDatabase();
			App.Device(null);
			MeaDb db = new MeaDb();
			db.SetPath(database);
			db.AddNewMea("Old", "MEA60", false, DateTime.Today);
			foreach (double kohm in new[] { 100, 50, 60 })
				db.GetEntry("Old").SaveNewMeasurement(DateTime.Now.AddDays(kohm - 200), Enumerable.Range(0, 60).Select(i => new ImpedanceValue(kohm * 1000, 40, 1000)).ToArray(), "");
			MainForm form = App.Start();
			App.AnswerMea("Old");
			App.Call(form, "btLoad_Click", null, EventArgs.Empty);
			PanelMEAControl grid = App.Get<PanelMEAControl>(form, "MEAControl");
			PlotHeartbeat plot = App.Get<Dictionary<int, PlotHeartbeat>>(grid, "plots")[0];
			// The loaded measurement is the 60 kOhm one; "first" compares it with 100 and "last"
			// with 50, the one saved before it.
			Assert.Equal("60", plot.Label);

			// Against 50 the change is (60 - 50) / 50 = +20 %.
			App.Get<RadioButton>(form, "rbLast").Checked = true;
			Assert.Equal("50", plot.SideLabel);
			// +20 % lies inside the comparison's good range of -25 %..25 %.
			Assert.Equal(Color.Lime.ToArgb(), App.Get<Dictionary<int, Color>>(grid, "colors")[0].ToArgb());
			App.Get<RadioButton>(form, "rbFirst").Checked = true;
			Assert.Equal("100", plot.SideLabel);
			// -40 % lies 0.6 of the way from -25 % to -50 %: hue 120 - 0.6 * 120.
			Assert.Equal(48, App.Get<Dictionary<int, Color>>(grid, "colors")[0].GetHue(), 0);
			form.Dispose();
		}

		internal static IEnumerable<Control> All(Control parent)
		{
			// Flattens the control tree depth first, each control before its descendants, so that
			// controls nested inside the file dialog can be found.
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}

		[Fact]
		public void ExportWritesTheMeasurementsOfTheMea()
		{
			App.NewDatabase();
			App.Device(Mea60);
			MainForm form = App.Start();
			App.AnswerMea("Chip-E");
			App.Call(form, "btMeasure_Click", null, EventArgs.Empty);
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
			// Export offers to save the measurement first; then the file dialog takes the name.
			App.Answer(f => f.Text == "Recent Measurement", f =>
			{
				f.DialogResult = DialogResult.Yes;
				App.Answer(d => d.Text == "Save As", d =>
				{
					// The Save As dialog's file name box is its drop-down combo; the & is stripped
					// because it marks the button's access key.
					All(d).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
					All(d).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
				});
			});
			App.Call(form, "btExport_Click", null, EventArgs.Empty);
			// The export is read back as code page 1252.
			string[] lines = File.ReadAllLines(file, System.Text.Encoding.GetEncoding(1252));
			Assert.Equal(4, lines.Length);
			// 62 tab-separated columns, 60 of them one per electrode; the export writes Ohm, so
			// the first electrode, hwid 0 on channel 119, reads about 800000 rather than 800.
			Assert.Equal(62, lines[3].Split('\t').Length);
			Assert.InRange(double.Parse(lines[3].Split('\t')[1]), 790000, 810000);
			Assert.Equal("12", lines[1].Split('\t')[1]);
			form.Dispose();
		}

		[Fact]
		public void FirmwareIsUpdatedOnConnectAndShownInAbout()
		{
			App.NewDatabase();
			// An MEA120 adapter with firmware 1.0.0; connecting writes 1.2.0 back into the device
			// file, and About then shows that version.
			string device = App.Device("SerialNumber: FW1", "AdapterCode: 0x0002", "Firmware: 1.0.0");
			MainForm form = App.Start();
			Assert.Equal("S/N: FW1 (for MEA120)", App.Get<Label>(form, "lbSerialNumber").Text);
			Assert.Contains("Firmware: 1.2.0", File.ReadAllLines(device));
			string about = null;
			App.Answer(f => f is About, f => { about = App.Get<Label>(f, "labelFirmwareVersion").Text; f.DialogResult = DialogResult.OK; });
			App.Call(form, "btInfo_Click", null, EventArgs.Empty);
			Assert.Equal("Device S/N: FW1 / Firmware Version: 1.2.0", about);
			form.Dispose();
		}

		[Fact]
		public void PreferencesOkKeepsTheExportDirection()
		{
			App.NewDatabase();
			App.Device(null);
			MainForm form = App.Start();
			// The direction is clicked to vertical and confirmed with OK; vertical is then saved
			// as 1 under ExportDirection in the user's ini file.
			App.Answer(f => f is Preferences, f => { App.Get<RadioButton>(f, "radioButtonVertical").Checked = true; App.Call(f, "radioButtonDirection_Click", null, EventArgs.Empty); App.Call(f, "btOK_Click", null, EventArgs.Empty); });
			App.Call(form, "btPreferences_Click", null, EventArgs.Empty);
			Assert.Equal(ExportFile.eDirection.vertical, App.Get<ExportFile.eDirection>(form, "m_exportdirection"));
			App.Call(form, "SaveToPrivateIniFile");
			Assert.Equal(1, new IniFileHandler(Paths.GetApplicationDataIniFileName())["Settings"].GetInt("ExportDirection", 0));
			form.Dispose();
		}

		[Fact]
		public void ColourBarLimitIsChangedAndSaved()
		{
			App.NewDatabase();
			App.Device(null);
			MainForm form = App.Start();
			App.Get<RadioButton>(form, "rbAbsValues").Checked = true;
			App.Set(form, "sSelectedLayout", "MEA60");
			App.Call(form, "UpdateColors", 1);
			ColorFlow bar = App.Get<ColorFlow>(form, "colorFlow");
			App.Answer(f => f is ChangeRangeValueDlg, f => { ((ChangeRangeValueDlg)f).numericUpDown.Value = 7; f.DialogResult = DialogResult.OK; });
			// A click two pixels above the bar's bottom opens the dialog for LowBad; 7 is then
			// written to the common ini file in the section for MEA60.
			App.Call(bar, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, bar.ClientSize.Height - 2, 0));
			Assert.Equal(7, new IniFileHandler(Paths.GetCommonApplicationDataIniFileName())["Range MEA60"].GetDouble("LowBad", 0));
			form.Dispose();
		}

		[Fact]
		public void UpdateColorsFadesFromGoodToBadOutsideTheGoodRange()
		{
			App.NewDatabase();
			App.Device(null);
			MainForm form = App.Start();
			App.Get<RadioButton>(form, "rbAbsValues").Checked = true;
			App.Set(form, "sSelectedLayout", "MEA60");
			List<ImpedanceValue> impedances = App.Get<List<ImpedanceValue>>(form, "Impedances");
			// The values go to electrodes 0 to 4; electrode 5 gets none.
			foreach (double kohm in new[] { 5, 15, 50, 150, 300 })
				impedances.Add(new ImpedanceValue(kohm * 1000, 45, 1000));
			App.Call(form, "UpdateColors", 1);
			Dictionary<int, Color> colors = App.Get<Dictionary<int, Color>>(App.Get<PanelMEAControl>(form, "MEAControl"), "colors");
			// Ranges of MEA60: 10, 20, 100, 200 kOhm; the bar's colours are red, lime, red.
			Assert.Equal(Color.Red.ToArgb(), colors[0].ToArgb());
			// 15 kOhm lies halfway between 10 and 20, (15 - 10) / (20 - 10) = 0.5, so its hue is
			// halfway from red (0) to lime (120): 60; 150 lies halfway between 100 and 200 in the
			// same way.
			Assert.Equal(60, colors[1].GetHue(), 0);
			Assert.Equal(Color.Lime.ToArgb(), colors[2].ToArgb());
			Assert.Equal(60, colors[3].GetHue(), 0);
			Assert.Equal(Color.Red.ToArgb(), colors[4].ToArgb());
			// An electrode without a value is shown light gray.
			Assert.Equal(Color.LightGray.ToArgb(), colors[5].ToArgb());
			form.Dispose();
		}
	}
}
