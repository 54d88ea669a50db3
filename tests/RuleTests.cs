/*
 * Checks, with xUnit, the rules behind the program's data and helper classes: the per-chip
 * database, export table layout, impedance range tables, INI handling, result sorting, sine
 * fitting and the ME2100 zero search. Each test builds its own state, mostly in a fresh temporary
 * folder from NewFolder, so no test reads another's files. Private members of device objects are
 * set and called through the App helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AldaTix;
using Branelor.ToolsSrc;
using Branelor.Usb;
using DalmeVel;
using Xunit;

namespace MEA_IT.Tests
{
	/// <summary>
	/// The rules the program's jobs rest on.
	/// </summary>
	public class RuleTests
	{
		/// <summary>
		/// Gives each test an empty folder under the system temp path with a random name, so
		/// database and INI files of separate tests do not mix.
		/// </summary>
		static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return dir;
		}

		[Fact]
		public void MeaDbAddsChangesAndRefusesTakenIds()
		{
			MeaDb db = new MeaDb();
			db.SetPath(NewFolder());
			DateTime day = new DateTime(2024, 5, 6, 13, 0, 0);
			// A name can be added only once: the second add of "A" returns false whatever its
			// other arguments.
			Assert.True(db.AddNewMea("A", "MEA60", true, day));
			Assert.True(db.AddNewMea("B", "MEA60", false, day));
			Assert.False(db.AddNewMea("A", "MEA60", false, day));
			// Renaming onto a name already in use (B) is refused with false, while a rename to a
			// free name succeeds.
			Assert.False(db.ChangeMea("A", "B", "MEA60", true, day));
			Assert.True(db.ChangeMea("A", "C", "MEA120 200/30", false, day));
			// After the rename "A" no longer exists, so changing it throws instead of returning
			// false.
			Assert.Throws<Exception>(() => db.ChangeMea("A", "D", "MEA60", false, day));
			MeaDbEntry entry = db.GetEntry("C");
			// FirstUsage keeps only the date: 13:00 on the given day reads back as midnight of
			// that day.
			Assert.Equal(new object[] { "C", "MEA120 200/30", false, day.Date }, new object[] { entry.Name, entry.MeaLayout, entry.InternalReference, entry.FirstUsage });
			// The order of GetMeas is not relied on, hence the sort.
			Assert.Equal(new[] { "B", "C" }, db.GetMeas().OrderBy(m => m));
		}

		[Fact]
		public void MeaDbWritesAndReadsMeasurementsAndConvertsVersion1()
		{
			string dir = NewFolder();
			MeaDb db = new MeaDb();
			db.SetPath(dir);
			db.AddNewMea("A", "MEA60", false, DateTime.Today);
			DateTime when = new DateTime(2024, 1, 2, 3, 4, 5);
			// Two channels are stored, and the all-zero second value still counts toward the
			// read-back array length of 2.
			db.GetEntry("A").SaveNewMeasurement(when, new[] { new ImpedanceValue(12000, 45.5, 1000), new ImpedanceValue(0, 0, 0) }, "first");
			MeaDbEntry entry = db.GetEntry("A");
			Assert.Equal(1, entry.NumberOfMeasurements);
			DateTime read;
			ImpedanceValue[] values;
			string comment;
			entry.ReadMeasurement(0, out read, out values, out comment);
			// The timestamp comes back exact to the tick, and the comment text is kept.
			Assert.Equal(new object[] { when, 12000.0, 45.5, 2, "first" }, new object[] { read, values[0].impedance, values[0].phase, values.Length, comment });

			string data = Directory.GetFiles(dir, "Data.txt", SearchOption.AllDirectories).Single();
			// Overwrites the data file with one version 1 line: ticks, channel count 2, impedances
			// 12 and 3.5, then the comment.
			File.WriteAllText(data, "MEA-IT DB File / Version: 1\n" + when.Ticks + "\t2\t12\t3.5\told\n");
			entry = db.GetEntry("A");
			entry.ReadMeasurement(0, out read, out values, out comment);
			// Version 1 impedances are scaled by 1000 on reading, so 12 and 3.5 become 12000 and
			// 3500, and phase reads as -1 because that format holds none.
			Assert.Equal(new object[] { 12000.0, 3500.0, -1.0, "old" }, new object[] { values[0].impedance, values[1].impedance, values[0].phase, comment });
			// Reading an old file also rewrites it under the version 2 header.
			Assert.StartsWith("MEA-IT DB File / Version: 2", File.ReadAllText(data));
			Assert.Equal(new[] { when }, entry.GetMeasurementDates());
		}

		[Fact]
		public void ExportFileDirectionsPatternsAndValues()
		{
			List<string> names = new List<string> { "12", "13" };
			List<DateTime> when = new List<DateTime> { new DateTime(2024, 1, 2) };
			List<ImpedanceValue[]> values = new List<ImpedanceValue[]> { new[] { new ImpedanceValue(1000, 60, 1000), new ImpedanceValue(2000, 30, 1000) } };
			List<string> comments = new List<string> { "c" };

			// In the horizontal one-pattern layout, row 0 gives each channel's 1-based position,
			// not its name, once per chosen value, plus a blank comment column. Row 2 holds the
			// headers and row 3 the values, with impedance as a whole number and phase to one
			// decimal.
			List<List<string>> one = new ExportFile(ExportFile.eDirection.horizontal, ExportFile.eValue.impedance | ExportFile.eValue.phase, ExportFile.ePattern.one).CreateExportList(names, when, values, comments);
			Assert.Equal(new[] { "ID", "1", "1", "2", "2", "" }, one[0]);
			Assert.Equal(new[] { "Date / Time", "Impedance [Ohm]", "Phase [°]", "Impedance [Ohm]", "Phase [°]", "Comment" }, one[2]);
			Assert.Equal(new[] { "1000", "60.0", "2000", "30.0", "c" }, one[3].Skip(1));

			// In the vertical separate layout, each row holds position, name, value label and
			// number. Rows 1 and 3 both belong to channel 1 (name 12), first impedance and then R,
			// so each value kind gets its own block of rows.
			List<List<string>> separate = new ExportFile(ExportFile.eDirection.vertical, ExportFile.eValue.impedance | ExportFile.eValue.r, ExportFile.ePattern.separate).CreateExportList(names, when, values, comments);
			Assert.Equal(6, separate.Count);
			Assert.Equal(new[] { "1", "12", "Impedance [Ohm]", "1000" }, separate[1]);
			Assert.Equal(new[] { "1", "12", "R [Ohm]", "2000" }, separate[3]);
			// NValues counts the flags that are set: c and phase give 2.
			Assert.Equal(2, ExportFile.NValues(ExportFile.eValue.c | ExportFile.eValue.phase));
			// An empty comment list for one measurement makes CreateExportList throw.
			Assert.Throws<Exception>(() => new ExportFile(ExportFile.eDirection.horizontal, ExportFile.eValue.c, ExportFile.ePattern.one).CreateExportList(names, when, values, new List<string>()));
		}

		[Fact]
		public void ImpedanceRangesFromFileWithDefaultsAndDeepClone()
		{
			string dir = NewFolder();
			// The file has a header, a valid MEA60 row, a row with too few fields, and an Outliers
			// row that is not a layout. Only the two complete rows are kept.
			File.WriteAllLines(Path.Combine(dir, "ImpedanceRanges.txt"), new[] { "Mea-IT Impedance Ranges", "Version: 1", "Table:", "No\tName", "1\tMEA60\t0\t1.5\t2\t3\t4", "2\tbad row", "3\tOutliers\t0\t-1\t-0.5\t0.5\t1" });
			CMC_LayoutNet layout = new CMC_LayoutNet();
			layout.GetMeaConfig().GetAvail().LoadAvail(Path.Combine(App.OutputDir, "MeaLayouts"));
			ImpedanceRanges ranges = new ImpedanceRanges(dir, layout);
			// Count is the two file rows plus the available layouts that got default ranges.
			Assert.Equal(2 + 12, ranges.Count);
			Assert.Equal(new[] { 0, 1.5, 2, 3, 4 }, new[] { ranges["MEA60"].InternalReference, ranges["MEA60"].LowBad, ranges["MEA60"].LowGood, ranges["MEA60"].HighGood, ranges["MEA60"].HighBad });
			// A layout missing from the file, MEA120 200/30, gets the defaults 1, 10, 20, 100 and
			// 200.
			Assert.Equal(new[] { 1, 10, 20, 100, 200.0 }, new[] { ranges["MEA120 200/30"].InternalReference, ranges["MEA120 200/30"].LowBad, ranges["MEA120 200/30"].LowGood, ranges["MEA120 200/30"].HighGood, ranges["MEA120 200/30"].HighBad });
			// Index 1 is the second kept row, so file rows come first and in file order.
			Assert.Equal("Outliers", ranges[1].Name);
			// Clone is deep: changing the copy's MEA60 leaves the original at 1.5.
			ImpedanceRanges clone = ranges.Clone();
			clone["MEA60"].LowBad = 9;
			Assert.Equal(1.5, ranges["MEA60"].LowBad);
			// An unknown name returns default values instead of throwing.
			Assert.Equal(10, ranges["unknown"].LowBad);
			File.WriteAllText(Path.Combine(dir, "ImpedanceRanges.txt"), "");
			// An empty file gives one default entry for each available layout.
			Assert.Equal(layout.GetMeaConfig().GetAvail().Length, new ImpedanceRanges(dir, layout).Count);
		}

		[Fact]
		public void IniFileReadsWritesIncludesAndEscapes()
		{
			string path = Path.Combine(NewFolder(), "x.ini");
			// Base defines keys A to E, and Range X includes Base, overrides B and leaves C empty.
			// The checks below show that section names ignore case, included keys are inherited,
			// an empty value counts as no key, and a semicolon inside a value is kept.
			File.WriteAllText(path, "; comment\n[Base]\nA=1\nB=2\nC=3\nE=a;b\n\n[Range X]\n*Include=Base\nB=5\nC=\n");
			IniFileHandler ini = new IniFileHandler(path);
			Assert.Equal(new[] { 1, 5 }, new[] { ini["range x"].GetInt("A", 0), ini["Range X"].GetInt("B", 0) });
			Assert.False(ini["Range X"].HasKey("C"));
			Assert.Equal(2.5, ini["Base"].GetDouble("missing", 2.5));
			Assert.Equal("a;b", ini["Base"].GetString("E", ""));
			Assert.Null(ini["Base"].GetString("missing", null));
			// Newlines and backslashes in values are escaped on save and restored on load, and a
			// Windows path reads back unchanged.
			ini["New"].SetString("Text", "two\nlines\\");
			ini["New"].SetString("Dir", @"C:\new\reports");
			ini["New"].SetDouble("D", 0.25);
			ini.Save();
			IniFileHandler again = new IniFileHandler(path);
			Assert.Equal("two\nlines\\", again["New"].GetString("Text", ""));
			Assert.Equal(@"C:\new\reports", again["New"].GetString("Dir", ""));
			Assert.Equal(0.25, again["New"].GetDouble("D", 0));

			// A plain file name is saved in the current folder; a handler's encoding is kept.
			string cwd = Environment.CurrentDirectory;
			// The current folder is switched so the plain name lands next to x.ini, then restored
			// before the check.
			Environment.CurrentDirectory = Path.GetDirectoryName(path);
			IniFileHandler latin = new IniFileHandler(path, Encoding.GetEncoding(1252));
			latin["New"].SetString("Name", "Müller");
			latin.Save("plain.ini");
			Environment.CurrentDirectory = cwd;
			// Reading again with code page 1252 returns the umlaut intact, so the save used the
			// handler's encoding.
			Assert.Equal("Müller", new IniFileHandler(Path.Combine(Path.GetDirectoryName(path), "plain.ini"), Encoding.GetEncoding(1252))["New"].GetString("Name", ""));
		}

		[Fact]
		public void ResultOrdererSortsNumbersBordersAndNames()
		{
			ListView list = new ListView();
			// Column 2 mixes numbers with units, border values marked < and >, and N/A.
			foreach (string[] row in new[] { new[] { "1", "21", "150 KOhm" }, new[] { "2", "12", ">10000 KOhm" }, new[] { "3", "13", "<1 KOhm" }, new[] { "4", "31", "N/A" }, new[] { "5", "14", "20 KOhm" } })
				list.Items.Add(new ListViewItem(row));
			ListViewItem[] items = list.Items.Cast<ListViewItem>().ToArray();
			Array.Sort(items, new ResultOrderer(2, SortOrder.Descending).Compare);
			// Descending order puts >10000 above 150 and 20, then <1, with N/A last.
			Assert.Equal(new[] { "2", "1", "5", "3", "4" }, items.Select(i => i.Text));
			// Column 1 sorts numerically, ascending.
			Array.Sort(items, new ResultOrderer(1, SortOrder.Ascending).Compare);
			Assert.Equal(new[] { "12", "13", "14", "21", "31" }, items.Select(i => i.SubItems[1].Text));
		}

		[Fact]
		public void SineFitRecoversOffsetAmplitudeAndShift()
		{
			// Fifty samples of 12 + 800·sin(2π(i − 6.5)/50) cover exactly one period, so the fit
			// should find offset 12, amplitude 800 and shift 6.5.
			double[] data = Enumerable.Range(0, 50).Select(i => 12 + 800 * Math.Sin(2 * Math.PI * (i - 6.5) / 50)).ToArray();
			FitSinFunction f = new FitSinFunction(data);
			MinimizeFunction mf = new MinimizeFunction(f);
			// The starting guesses are near the true values but not at them; the amplitude is
			// compared by absolute value.
			mf.values[0] = 0;
			mf.values[1] = 700;
			mf.values[2] = 4;
			mf.initial_step[0] = 100;
			mf.initial_step[1] = 100;
			mf.initial_step[2] = 1;
			mf.Minimize();
			Assert.Equal(12, mf.values[0], 1);
			Assert.Equal(800, Math.Abs(mf.values[1]), 1);
			Assert.Equal(6.5, mf.values[2], 2);
			// An all-zero series of 20 samples makes Function return -1.
			Assert.Equal(-1, new FitSinFunction(new double[20]).Function(mf.values));
		}

		[Fact]
		public void Me2100FindsTheRisingZeroOfTheReference()
		{
			App.Device("SerialNumber: 2100A", "AdapterCode: 0x0400");
			CBranelorUsbListEntryNet entry = new CBranelorUsbListNet(DeviceEnumNet.BRANELOR_MEA_DEVICE).GetUsbListEntry(0);
			CME2100ImpedanceDeviceNet device = new CME2100ImpedanceDeviceNet(entry);
			// Replaces the device's raw data with a single channel of nine samples.
			App.Set(device, "mRawData", new[] { new[] { 3, 1, -2, -5, -1, 0, 4, -3, 2 } });
			// Starting at 0, the first rise to zero is from -1 at index 4 to 0 at index 5, giving
			// 5. Starting at 6, -3 at index 7 rises to 2 at index 8, giving 8. Starting at 8 there
			// is no later rise, and the result is 9, the sample count.
			Assert.Equal(5, App.Call(device, "GetNextZeroWithPositiveSlopeOffset", 0));
			Assert.Equal(8, App.Call(device, "GetNextZeroWithPositiveSlopeOffset", 6));
			Assert.Equal(9, App.Call(device, "GetNextZeroWithPositiveSlopeOffset", 8));
		}
	}
}
