/*
 * Tests the impedance of multi-electrode array channels over USB and shows the results on an
 * electrode grid, a sortable list and a colour scale. Device callbacks and EmptyView go through
 * CheckPresentDevice, which sets Adaptercode, nchannels and MaxChannelDueToChannelOrder; SetupGrid
 * then derives the grid and the final channel count from the chosen layout. DoMeasurement fills
 * Impedances and SQL_Database, which SaveRecentMeasurement or saveToSQL write out later; loading
 * reads the newest stored measurement instead. The comparison radio buttons and combo box share
 * the cbCompareFlag guard and end in HandleComparisonChecked. Settings load from two ini files on
 * Load and are written back on change.
 */
using System;
using System.Text;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;

using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;

using Branelor.Usb;
using Branelor.UsbUpdateNetDll;
using Branelor.ToolsSrc;
using Branelor.UIControls;
using LanveLix.MEA;
using AldaTix;

using DalmeVel;

namespace MEA_IT
{
	/// <summary>
	/// Main Form for MEA_IT
	/// </summary>
	public partial class MainForm : Form
	{
		/// <summary>
		/// Channel count for MEA256 adapters, and the upper bound up to which electrode labels are
		/// cleared after a stored measurement is shown.
		/// </summary>
		private const int maxchannels		= 256;

		/// <summary>
		/// Set from the command line; turns on the ControlDisplay window with the fitted curves,
		/// and makes GetStringBorder print raw numbers without the &lt;1 and &gt;10000 clamps.
		/// </summary>
		private bool debug					= false;
		/// <summary>
		/// Overwritten by CheckPresentDevice from the adapter code and again by SetupGrid from the
		/// layout. The starting 60 matches no branch in EmptyView, so the grid falls back to the
		/// MEA60 layout.
		/// </summary>
		private int nchannels				= 60;
		private System.Data.SqlClient.SqlConnection connection;
		private string connectionString;
		private CBranelorUsbListNet usblist;
		/// <summary>
		/// Replaced by a CME2100ImpedanceDeviceNet in CheckPresentDevice when an ME2100 is found;
		/// other code reaches the subclass through "is"/"as" checks.
		/// </summary>
		private CMeaImpedanceDeviceNet impedancedevice = new CMeaImpedanceDeviceNet();
		private PropertyPanelMEAControl PropertyMEAControl;
		/// <summary>
		/// MEAControl draws the electrode grid; MEAUnitsControl is a single-cell legend. Both share
		/// PropertyMEAControl.
		/// </summary>
		private PanelMEAControl MEAControl;
		private PanelMEAControl MEAUnitsControl;
		private int m_revision = 1;							//This is to indicate that MEA Chips were first used at different locatios on the MEA60 adapter.(earlier numbering of first 60 Channels 0,1,..,59 while the new numbering starts with 0,10,..,91,2,12,...,99)
		/// <summary>
		/// Moves newstart (EmptyView) → measureing → measured or canceled → saved. Loading a stored
		/// measurement also ends in canceled, so CheckDiscardMeasurement and FormClosing prompt
		/// only for an unsaved finished run.
		/// </summary>
		private eState m_state;

		/// <summary>
		/// Set by btCancel_Click or by a USB exception. The measurement loop polls it after every
		/// DoEvents, because that is the only way a Cancel click reaches the running loop.
		/// </summary>
		private bool m_canceled;

		private CMC_LayoutNet MeaLayout;

		// Without ImpedanceRanges.txt no range is stored and every layout gets the defaults.
		private ImpedanceRanges Ranges = new ImpedanceRanges();
		/// <summary>
		/// Layout name chosen in StartMeasurementForm; SetupLayout turns it into a type index, and
		/// UpdateColors uses it as the key into Ranges in reference-value mode.
		/// </summary>
		private string sSelectedLayout;
		private bool bInternalReference;
		private DateTime MeasureTime;

		/// <summary>
		/// One entry per channel 0..nchannels-1 in order, plate after plate, with zero entries for
		/// deselected channels. An entry's list index therefore equals the grid channel index that
		/// UpdateColors colours.
		/// </summary>
		private List<ImpedanceValue> Impedances = new List<ImpedanceValue>();
		private DateTime ImpedanceSampleTime;
		private string ImpedanceSampleComment;
		/// <summary>
		/// The stored measurement chosen for comparison, filled by SetLastValues. UpdateColors
		/// compares it with Impedances index by index.
		/// </summary>
		private List<ImpedanceValue> LastImpedances = new List<ImpedanceValue>();
		private DateTime LastImpedanceSampleTime;
		private string LastImpedanceSampleComment;

		/// <summary>
		/// Pairs of electrode name and impedance in kOhm that saveToSQL inserts row by row.
		/// </summary>
		private List<KeyValuePair<string, double>> SQL_Database = new List<KeyValuePair<string, double>>();

		private MeaDb MeaDb = new MeaDb();

		/// <summary>
		/// Guard against re-entry. The radio and combo handlers set Checked and SelectedIndex on
		/// each other, and without the flag each change would fire the other handler again.
		/// </summary>
		private bool cbCompareFlag;

		/// <summary>
		/// The four bounds handed to colorFlow. UpdateColors swaps in the range for the current
		/// mode, and colorFlow_ValuesChanged copies dragged bounds into it.
		/// </summary>
		ImpedanceRanges.Ranges currentrange = new ImpedanceRanges.Ranges();

        ControlDisplay controldisplay;

		private string IniFileName;

        private string m_databasepath;
		/// <summary>
		/// True only when the Settings section of the ini holds a SqlDataSource key, even an empty
		/// one. It enables the SQL keys on save, the SQL page in Preferences and the SaveTo choice
		/// on Save.
		/// </summary>
		private bool m_cylelorConfig = false; /* New Database Configuration */

		private string PrivateIniFileName;
		private string m_exportpath;
		private ExportFile.eDirection m_exportdirection;
		private ExportFile.eValue m_exportvalues = ExportFile.eValue.impedance;
		private ExportFile.ePattern m_exportpattern;

		/// <summary>
		/// Bit fields of the adapter code: the low two bits pick the standard adapter, bits 8–15
		/// the device type. Example: 0x0101 &amp; MEA_TYPE_MASK = 0x0100, which is MEA_TYPE_MEA256.
		/// </summary>
		public const uint ADAPTER_MASK       = 0x00000003u;
		public const uint ADAPTER_MEA60      = 0x00000001u;
		public const uint ADAPTER_MEA120     = 0x00000002u;
		public const uint MEA_TYPE_MASK      = 0x0000FF00u;
		public const uint MEA_TYPE_STANDARD  = 0x00000000u;
		public const uint MEA_TYPE_MEA256    = 0x00000100u;
		public const uint MEA_TYPE_JALTEDEX    = 0x00000200u;
		public const uint MEA_TYPE_MULTIWELL_ICC = 0x00000300u;
		public const uint MEA_TYPE_ME2100    = 0x00000400u;

		/// <summary>
		/// Until a device is read, 0xff masks to MEA_TYPE_STANDARD with adapter bits 3, so neither
		/// the multiwell nor the ME2100 branches run.
		/// </summary>
		private ushort Adaptercode = 0xff;
		private bool mIsMultiplexPlate;
		/// <summary>
		/// For types other than multiwell, channels are measured in reverse: the hardware channel
		/// is this value minus testval, e.g. 119 - 0 = 119 for the first electrode.
		/// </summary>
		private int MaxChannelDueToChannelOrder = 119;
		/// <summary>
		/// Stored in every ImpedanceValue of a run; only the multiwell Preferences page changes it.
		/// </summary>
		private uint mImpedanceTestFrequency_Hz = 1000;
		/// <summary>
		/// 1 for ordinary runs, 4 for multiplex plates; set at the start of each measurement and
		/// used to size the colouring loop.
		/// </summary>
		private int mMultiplexPlateCount = 1;
		/// <summary>
		/// Column last sorted; -1 forces SetSortColumn to treat the next column as new rather than
		/// flip the order.
		/// </summary>
		private int m_lastcolumn = 2;

		private string m_sqlDataSource = "";
		private string m_sqlInitialCatalog = "";
		private string m_sqlUserId = "";
		private string m_sqlPassword = "";

		private enum eState
		{
			newstart,
			measureing,
			canceled,
			measured,
			saved
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MainForm"/> class.
		/// </summary>
		public MainForm()
		{
			// Any "-d" in the command line turns on debug mode.
			if(System.Environment.CommandLine.Contains("-d"))
			{
				debug = true;
			}
			// Must run before panelMEA, panelMEAUnits and the other designer controls are used
			// below.
			InitializeComponent();

			// add handles for device dependant events

			// List for USB devices
			usblist = new CBranelorUsbListNet(DeviceEnumNet.BRANELOR_MEA_DEVICE);
			// USB callbacks can arrive on another thread; ArrivalCallback and RemovalCallback
			// marshal themselves to the UI thread with Invoke.
			usblist.DeviceArrival += new OnDeviceArrivalRemoval(ArrivalCallback);
			usblist.DeviceRemoval += new OnDeviceArrivalRemoval(RemovalCallback);

			PropertyMEAControl = new  PropertyPanelMEAControl();

			MEAControl = new PanelMEAControl(PropertyMEAControl);
			panelMEA.Controls.Add(MEAControl);
			MEAControl.Size = panelMEA.Size;

			MEAUnitsControl = new PanelMEAControl(PropertyMEAControl);
			panelMEAUnits.Controls.Add(MEAUnitsControl);
			MEAUnitsControl.Size = panelMEAUnits.Size;

			// Layout types come from the MeaLayouts folder beside the executable. Without it,
			// lookups by type name find nothing, and SetupGrid builds a grid only for a
			// non-negative index.
			MeaLayout = new CMC_LayoutNet();
			CMC_LayoutNet.CAvailTypesNet avail;
			avail = MeaLayout.GetMeaConfig().GetAvail();
			if (Directory.Exists(new FileInfo(Application.ExecutablePath).DirectoryName+@"\MeaLayouts"))
				avail.LoadAvail(new FileInfo(Application.ExecutablePath).DirectoryName+@"\MeaLayouts");
			else
				MessageBox.Show("MEA Layout directory not found.");

			if (File.Exists(new FileInfo(Application.ExecutablePath).DirectoryName+@"\ImpedanceRanges.txt"))
				Ranges = new ImpedanceRanges(new FileInfo(Application.ExecutablePath).DirectoryName, MeaLayout);
			else
				MessageBox.Show("ImpedanceRanges.txt not found.");
			
			// The legend is one 100x100 cell labelled "Elec."; SetDateComparision later puts the
			// comparison date in its side label.
			MEAUnitsControl.SetGridLayout(100,100);
 			MEAUnitsControl.AddChannel(0, "Impedance [KOhm]",  0,  0, 100, 100, true, 1);
			MEAUnitsControl.SetBackgroundText(0, "Elec.");
			MEAUnitsControl.SetSideLabel(0, "");
			MEAUnitsControl.ResetSelection();
			MEAUnitsControl.SizeChildren();

            m_sqlDataSource = "";
            m_sqlInitialCatalog = "";
            m_sqlUserId = "";
            m_sqlPassword = "";

            m_cylelorConfig = false;

			// Runs the device check and builds the first grid before the form is shown.
			EmptyView();
		}

		/// <summary>
		/// Reads the target firmware from the Firmware folder beside the executable and updates the
		/// device only when CheckFirmwareUpdateNeeded says so. A CUsbExceptionNet is reported as no
		/// device; any other error shows its message.
		/// </summary>
		private void FirmwareUpdate(CBranelorUsbNet Device)
		{
			string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), @"Firmware");

			CheckForFirmwareUpdate InitDevice = new CheckForFirmwareUpdate(Device);

			InitDevice.SetFirmwarePath(path);

			try
			{
				InitDevice.GetNewFirmwareFromIniFile();

				if (InitDevice.CheckFirmwareUpdateNeeded())
				{
					InitDevice.DoFirmwareUpdate(false);
				}
			}
			catch (CUsbExceptionNet)
			{
				MessageBox.Show("There is no device connected!", "No Device", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		#region Events
		/// <summary>
		/// Called when the user moves the colour scale bounds. The new bounds are copied into
		/// currentrange, written to the ini and applied to the grid at once.
		/// </summary>
		private void colorFlow_ValuesChanged(object sender, EventArgs e)
		{
			currentrange.LowBad  = colorFlow.LowBadRange;
			currentrange.LowGood = colorFlow.LowGoodRange;
			currentrange.HighGood= colorFlow.HighGoodRange;
			currentrange.HighBad = colorFlow.HighBadRange;

			SaveToIniFile();
			UpdateColors(mMultiplexPlateCount);
		}
		#endregion

		/// <summary>
		/// empties everything except Database path information. New status.
		/// </summary>
		private void EmptyView()
		{
			// The device check comes first, because nchannels and Adaptercode, which pick the
			// layout below, are set there.
			CheckPresentDevice();

			CMC_LayoutNet.CAvailTypesNet avail = MeaLayout.GetMeaConfig().GetAvail();
			// MEA60 is the fallback. Channel counts with no branch, such as 32 for ME2100 or the
			// starting 60, keep it.
			int index = avail.GetAvailTypeIndex("MEA60");
			if (nchannels==64)
				index = avail.GetAvailTypeIndex("MEA60");
			else if (nchannels==128)
				index = avail.GetAvailTypeIndex("MEA120 200/30");
			else if (nchannels==maxchannels)
				index = avail.GetAvailTypeIndex("256MEA 200/30");
			else if (nchannels == 50)
				index = avail.GetAvailTypeIndex("pMEA-32S12-L4");
			else if (nchannels == 288)
			{
				// Select the plate layout from the adapter code
				switch (Adaptercode & 0xFF)
				{
					case 0x01:
						index = avail.GetAvailTypeIndex("Plate_24W700_100FMA");
						break;
					case 0x02:
						index = avail.GetAvailTypeIndex("Plate_24W030MGA");
						break;
					case 0x03:
						index = avail.GetAvailTypeIndex("Plate_72W500_100PMA");
						break;
					case 0x05:
						index = avail.GetAvailTypeIndex("Plate_72W500_100FMA");
						break;
					case 0x06:
						index = avail.GetAvailTypeIndex("Plate_24W700_100FMB");
						break;
					case 0x07:
					case 0xE0:
						index = avail.GetAvailTypeIndex("Plate_96W700_100GMA");
						break;
					case 0x24:
						index = avail.GetAvailTypeIndex("Plate_96W300_80_1152FMA");
						break;
					case 0xC1:
						index = avail.GetAvailTypeIndex("Plate_24W300_30GMA");
						break;
					case 0xC2:
						index = avail.GetAvailTypeIndex("Plate_96W700_100FMA");
						break;
					default:
						// Use the 24-Well type
						index = avail.GetAvailTypeIndex("Plate_24W030MGA");
						break;
				}
			}
			// SetupGrid may change nchannels again, this time to match the chosen layout.
			SetupGrid(index);

			tbMea_ID.Text = "";
			sSelectedLayout = "";
			bInternalReference = false;
			tbLayout.Text = "";
			tbFirstUsage.Text = "";
			tbComment.Text = "";
		
			btSave.Enabled = false;
			btExport.Enabled = false;
		
			m_state = eState.newstart;
		
			lvSortedResults.Items.Clear();
			// Resets the list to sort by the impedance column, descending.
			SetSortColumn(2, true);
			lbCurrentMeasurementDate.Text = "";

			// Rebuilds the comparison controls for the now empty MEA ID.
			ComparisonSettings(true);
		}

		/// <summary>
		/// Builds the electrode grid for layout type index. First it rounds the channel count up to
		/// a power of two above the highest hardware id, then it lowers nchannels to the highest
		/// named channel + 1.
		/// </summary>
		private void SetupGrid(int index)
		{
			if (index >= 0)
			{
				CMC_LayoutNet.CConfigurationNet mealayoutconfig = MeaLayout.GetMeaConfig();
	
				mealayoutconfig.RemoveAll();
				mealayoutconfig.AddNewType(index, 0);
				CMC_LayoutNet.CAvailTypesNet avail = mealayoutconfig.GetAvail();
				int len = avail.m_types[index].m_channels.Length - 1;
	
				int hwid = 0;
				for (int i=0; i<len; i++)
					if (hwid < avail.m_types[index].m_channels[i].hwid)
						hwid = avail.m_types[index].m_channels[i].hwid;
				// Worked example: highest hwid 59 → 60, which halves to 30, 15, 7, 3, 1, 0 in 6
				// steps, so nchannels = 1 << 6 = 64.
				hwid++;
				int channels = 0;
				while (hwid>0)
				{
					hwid /= 2;
					channels++;
				}
				nchannels = 1 << channels;
	
				MeaLayout.InitLayoutIfNeeded(AldaTix.MeaSourceTypeNet.MeaLayout, (uint)nchannels,60,4,0);
				MEAControl.layout = MeaLayout;
				
				int dx, dy;
				MeaLayout.GetMaxDisplayExtend(0, AldaTix.MeaSubTypeNet.ElectrodeChannels, out dx, out dy);
                MEAControl.SetGridLayout(dx, dy);
				int max = 0;
				// Only channels with an electrode name get a grid cell. If names stop at channel
				// 59 of 64, nchannels becomes 60.
				for (int channeltoadd = 0; channeltoadd < nchannels; channeltoadd++)
				{
					string electrodename = MeaLayout.GetElectrodeName((uint)channeltoadd);
					if (electrodename != "")
					{
						int x = 0, y = 0, dispx = 0, dispy = 0;
						MeaLayout.GetElectrodeDisplayPoint((uint)channeltoadd, ref x, ref y);
						MeaLayout.GetElectrodeDisplayExtend((uint)channeltoadd, ref dispx, ref dispy);
						MEAControl.AddChannel(channeltoadd, "",  x,  y, dispx, dispy, true, 1);
						MEAControl.SetBackgroundText(channeltoadd, electrodename);
						if (channeltoadd > max)
							max = channeltoadd;
					}
				}
				nchannels = max+1;
			}
			// Runs even for a negative index, so selection and sizing are reset on whatever grid
			// is present.
			MEAControl.ResetSelection();
			MEAControl.SizeChildren();
		}
        /// <summary>
        /// The registered message from Program.GetUniqueMessage restores, raises and activates this
        /// window and is not passed on to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == Program.GetUniqueMessage())
            {
                this.WindowState = FormWindowState.Normal;
                BringToFront();
                Activate();
            }
            else
            {
                base.WndProc(ref m);
            }
        }

		/// <summary>
		/// Settings are read here, before MainForm_Shown checks m_databasepath.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			if(debug)
			{
				controldisplay = new ControlDisplay();
				controldisplay.Show();
			}

			LoadFromIniFile();
			LoadFromPrivateIniFile();
		}

		private void LoadFromIniFile()
		{
			// This file holds database, SQL, colour and range settings; export settings live in
			// the file read by LoadFromPrivateIniFile.
			IniFileName = Paths.GetCommonApplicationDataIniFileName();
										   
			IniFileHandler IniFile = new IniFileHandler(IniFileName, false);

			IniFileSection Sec_from_Ini = IniFile["Settings"];
			
			// Only the presence of the key matters; its value is read separately below.
			foreach(String key in Sec_from_Ini.AllKeys)
			{
				if (key == "SqlDataSource")
				{ /* SqlDataSource Key was found */
                    m_cylelorConfig = true;
                }
				
			}

			m_databasepath	= Sec_from_Ini.GetString("DatabasePath", "");
			m_revision		= Sec_from_Ini.GetInt("Revision", 1);
			m_sqlDataSource = Sec_from_Ini.GetString("SqlDataSource", "");
			m_sqlInitialCatalog	= Sec_from_Ini.GetString("SqlInitialCatalog", "");
			m_sqlUserId = Sec_from_Ini.GetString("SqlUserId", "");
			m_sqlPassword = Sec_from_Ini.GetString("SqlPassword", "");
			// The program stores the password encrypted for this machine; a plain SqlPassword
			// written by hand is taken first and stored encrypted on the next save.
			if (!Sec_from_Ini.HasKey("SqlPassword") && Sec_from_Ini.HasKey("SqlPasswordProtected"))
			{
				try
				{
					m_sqlPassword = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(Sec_from_Ini.GetString("SqlPasswordProtected", "")), null, DataProtectionScope.LocalMachine));
				}
				catch
				{ /* encrypted on another machine: the password is entered again in Preferences */ }
			}

			Sec_from_Ini = IniFile["Colors"];
			// Colours are stored as ARGB integers; the designer colours act as defaults.
			colorFlow.LowBadColor	= Color.FromArgb(Sec_from_Ini.GetInt("LowBad", colorFlow.LowBadColor.ToArgb()));
			colorFlow.GoodColor		= Color.FromArgb(Sec_from_Ini.GetInt("Good", colorFlow.GoodColor.ToArgb()));
			colorFlow.HighBadColor	= Color.FromArgb(Sec_from_Ini.GetInt("HighBad", colorFlow.HighBadColor.ToArgb()));

			// Each range has a section "Range <name>"; missing keys keep the values loaded from
			// ImpedanceRanges.txt.
			for (int i=0; i<Ranges.Count; i++)
			{
				ImpedanceRanges.Ranges range = Ranges[i];
				Sec_from_Ini = IniFile["Range "+range.Name];
				range.InternalReference	= Sec_from_Ini.GetInt("InternalReference", range.InternalReference);
				range.LowBad			= Sec_from_Ini.GetDouble("LowBad", range.LowBad);
				range.LowGood			= Sec_from_Ini.GetDouble("LowGood", range.LowGood);
				range.HighGood			= Sec_from_Ini.GetDouble("HighGood", range.HighGood);
				range.HighBad			= Sec_from_Ini.GetDouble("HighBad", range.HighBad);
			}
		}

		/// <summary>
		/// Rewrites the shared ini in full. It is called after colour-scale drags, preference
		/// changes and a new database path.
		/// </summary>
		private void SaveToIniFile()
		{
			IniFileHandler	IniFile		= new IniFileHandler(IniFileName, false);

			IniFileSection	Sec_to_Ini	= IniFile["Settings"];
			
			Sec_to_Ini.SetString("DatabasePath", m_databasepath);
			Sec_to_Ini.SetInt("Revision", m_revision);

			if(m_cylelorConfig)
			{ /* Only write these keys if they are known */
				Sec_to_Ini.SetString("SqlDataSource", m_sqlDataSource);
				Sec_to_Ini.SetString("SqlInitialCatalog", m_sqlInitialCatalog);
				Sec_to_Ini.SetString("SqlUserId", m_sqlUserId);
				// The password is stored encrypted with Windows DPAPI in machine scope and Base64
				// encoded, and any plain SqlPassword key is removed, so later loads use the
				// encrypted value.
				Sec_to_Ini.SetString("SqlPasswordProtected", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(m_sqlPassword), null, DataProtectionScope.LocalMachine)));
				Sec_to_Ini.Remove("SqlPassword");
			}

			Sec_to_Ini	= IniFile["Colors"];
			Sec_to_Ini.SetInt("LowBad", colorFlow.LowBadColor.ToArgb());
			Sec_to_Ini.SetInt("Good", colorFlow.GoodColor.ToArgb());
			Sec_to_Ini.SetInt("HighBad", colorFlow.HighBadColor.ToArgb());

			for (int i=0; i<Ranges.Count; i++)
			{
				ImpedanceRanges.Ranges range = Ranges[i];
				Sec_to_Ini	= IniFile["Range "+range.Name];
				Sec_to_Ini.SetInt("InternalReference", range.InternalReference);
				Sec_to_Ini.SetDouble("LowBad", range.LowBad);
				Sec_to_Ini.SetDouble("LowGood", range.LowGood);
				Sec_to_Ini.SetDouble("HighGood", range.HighGood);
				Sec_to_Ini.SetDouble("HighBad", range.HighBad);
			}

			IniFile.Save();
		}

		/// <summary>
		/// Export folder, direction, values and pattern; each falls back to a default when its key
		/// is missing.
		/// </summary>
		private void LoadFromPrivateIniFile()
		{

			PrivateIniFileName = Paths.GetApplicationDataIniFileName();

			IniFileHandler	IniFile				= new IniFileHandler(PrivateIniFileName, false);

			IniFileSection	Sec_from_Ini		= IniFile["Settings"];
			
			m_exportpath		= Sec_from_Ini.GetString("ExportPath", "");
			m_exportdirection	= (ExportFile.eDirection)Sec_from_Ini.GetInt("ExportDirection", (int)ExportFile.eDirection.horizontal);
			m_exportvalues		= (ExportFile.eValue)Sec_from_Ini.GetInt("ExportValues", (int)ExportFile.eValue.impedance);
			m_exportpattern		= (ExportFile.ePattern)Sec_from_Ini.GetInt("ExportPattern", (int)ExportFile.ePattern.one);
		}

		private void SaveToPrivateIniFile()
		{
			IniFileHandler	IniFile		= new IniFileHandler(PrivateIniFileName, false);

			IniFileSection	Sec_to_Ini	= IniFile["Settings"];
			// A null path, which can only occur before LoadFromPrivateIniFile has run, is not
			// written.
			if(m_exportpath != null) Sec_to_Ini.SetString("ExportPath", m_exportpath);
			Sec_to_Ini.SetInt("ExportDirection", (int)m_exportdirection);
			Sec_to_Ini.SetInt("ExportValues", (int)m_exportvalues);
			Sec_to_Ini.SetInt("ExportPattern", (int)m_exportpattern);
						
			IniFile.Save();
		}

		private enum enumSelectDatabasepath {first, notfound, another};
		/// <summary>
		/// Asks for the database folder; the text depends on why it is asked. Cancelling on first
		/// start or after the old path went missing closes the application; cancelling a voluntary
		/// change keeps the old path. The result is true on every path.
		/// </summary>
		private bool SelectDatabasepath(enumSelectDatabasepath type)
		{
			FolderBrowserDialog Descr 		= new FolderBrowserDialog();

			switch (type)
			{
				case enumSelectDatabasepath.first:
					Descr.Description	= "On first startup no database path is selected. " +
						"If you are unsure please select the default path by clicking OK."; 
					break;
				case enumSelectDatabasepath.notfound:
					Descr.Description	= "Last Database path not found. Please select another one.";
					break;
				default :
					Descr.Description	= "Please select a new base path for the measurement database. "+
						"All following measurements will be saved there. Old measurements remain in the old database.";
					break;
			}
			
			if (type != enumSelectDatabasepath.first)
				Descr.SelectedPath = m_databasepath;
			else
			{
				// On first start the default folder under the common application data path is
				// created so the dialog can preselect it.
				Descr.SelectedPath = System.IO.Path.Combine(Paths.GetCommonApplicationDataPath(), "Database");
				Directory.CreateDirectory(Descr.SelectedPath);
			}

			if(Descr.ShowDialog(this) == DialogResult.OK)
			{		
				m_databasepath	= Descr.SelectedPath;
				MeaDb.SetPath(m_databasepath);
				// EmptyView runs after MeaDb gets the new path, so the comparison controls read
				// the new database.
				EmptyView();
				SaveToIniFile();
			}
			else
			{
				if (type != enumSelectDatabasepath.another)
				{
					BranelorMessageBox.Show("The application could not run without a valid database path\nand will be terminated now.", 
						"No valid database path");
					Close();					
				}
			}

			return true;
		}

		/// <summary>
		/// Reconnects to the first USB entry and, from its adapter code, sets nchannels,
		/// MaxChannelDueToChannelOrder, the multiplex flag and the status text. For ME2100 it fills
		/// the SCU list and swaps impedancedevice for the ME2100 subclass. It ends with a firmware
		/// check.
		/// </summary>
		private void CheckPresentDevice()
		{
			mIsMultiplexPlate = false;
			label10.Visible = false;
			label11.Visible = false;
			comboBox1.Visible = false;
			comboBox2.Visible = false;
			// Disconnecting first makes every arrival or removal start from a fresh connection.
			impedancedevice.Disconnect();

			CMultiwellDeviceNet mdev = new CMultiwellDeviceNet();

			// Only the first device in the USB list is used. Without one, or when the bulk
			// interface fails to connect, Measure is disabled and only Load is offered.
			if (usblist.Count == 0 || impedancedevice.Connect(usblist.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_BULK_INTERFACE) != 0)
			{
				lbSerialNumber.Text = "No Connection";
				impedancedevice.Disconnect();

				btMeasure.Enabled = false;
				toolStripStatusLabel.Text = "Load existing data with \"Load\".";
				return;
			}

			lbSerialNumber.Text = "S/N: "+impedancedevice.GetSerialNumber();
			Adaptercode = impedancedevice.GetAdapterCode();
			bool AdapterCodeValid = true;
			// Example: code 0x0002 masks to type 0x0000 (standard) and adapter bits 2, which
			// selects MEA120.
			if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_STANDARD)
			{
				if ((Adaptercode & ADAPTER_MASK) == ADAPTER_MEA60)
				{
					lbSerialNumber.Text += " (for MEA60)";
					// default Parameters
					nchannels = 64;
					// Revision 0 maps the first measured electrode to hardware channel 89 instead
					// of 119.
					if (m_revision == 0)
						MaxChannelDueToChannelOrder = 89;
					else
						MaxChannelDueToChannelOrder = 119;
				}
				else if ((Adaptercode & ADAPTER_MASK) == ADAPTER_MEA120)
				{
					lbSerialNumber.Text += " (for MEA120)";
					// default Parameters
					nchannels = 128;
					MaxChannelDueToChannelOrder = 119;
				}
				else
				{
					lbSerialNumber.Text += " (unknown Adapter!)";
					toolStripStatusLabel.Text = "Invalid Adapter code.";
					AdapterCodeValid = false;
				}
			}
			else if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_MEA256)
			{
				lbSerialNumber.Text += " (for MEA256)";
				// default Parameters
				nchannels = maxchannels;
				MaxChannelDueToChannelOrder = 255;
			}
			else if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_JALTEDEX)
			{
				lbSerialNumber.Text += " (for MEA32-STIM4)";
				// default Parameters
				nchannels = 50;
				MaxChannelDueToChannelOrder = 49;
			}
			else if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_MULTIWELL_ICC)
			{
				lbSerialNumber.Text += " (for Multiwell-ICC)";
				// default Parameters
				nchannels = 288;  // Change for Multiwell Plates, we are allways using 24 electrodes per well and 12 wells
				MaxChannelDueToChannelOrder = 287;

				// Plate type is read over the separate HID interface; the three listed multiplex
				// types set mIsMultiplexPlate.
				if (usblist.Count > 0 && mdev.Connect(usblist.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_HID_INTERFACE) == 0)
				{
					// Check if it's a 2100 plate, then we have 4 Multiplex Plates
					MultiwellPlateTypeEnumNet PlateType = mdev.GetPlateType();
					switch(PlateType)
					{
						case MultiwellPlateTypeEnumNet.PLATE_TYPE_24W700_4X288_FMA:
						case MultiwellPlateTypeEnumNet.PLATE_TYPE_24W700_4X288_FMB:
						case MultiwellPlateTypeEnumNet.PLATE_TYPE_96W700:
							mIsMultiplexPlate = true;
							lbSerialNumber.Text += " MUX plate";
							break;
					}
					mdev.Disconnect();
				}
				if (!MwCheckPlateTypeReading())
				{
					lbSerialNumber.Text += " - INVALID plate type reading";
				}
			}
			else if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_ME2100)
			{
				lbSerialNumber.Text += " (for ME2100)";
				// default Parameters
				label10.Visible = true;
				label11.Visible = true;
				comboBox1.Visible = true;
				comboBox2.Visible = true;

				comboBox2.Items.Clear();

				nchannels = 32;  // Change for ME2100, we are allways using 32 electrodes per HEADSTAGE
				MaxChannelDueToChannelOrder = 31;

				// Disconnect the ImpedanceDevice
				impedancedevice.Disconnect();

				CMeaDeviceNet dev = new CMeaDeviceNet(BranelorBusTypeEnumNet.BRANELOR_BUS_USB);
				CBranelorUsbFactoryNet fac = new CBranelorUsbFactoryNet();

				string SCU1S = "not found";
				string SCU2S = "not found";

				if (fac.Connect(usblist.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_BULK_INTERFACE) == 0)
				{
					// An empty serial number leaves the entry as "not found".
					string SerNum = fac.GetDestinationSerialNumber(CFirmwareDestinationNet.DEST_SCU);
					if (SerNum != "")
					{
						SCU1S = "1: " + SerNum;
					}
					SerNum = fac.GetDestinationSerialNumber(CFirmwareDestinationNet.DEST_SCU2);
					if (SerNum != "")
					{
						SCU2S = "2: " + SerNum;
					}
					fac.Disconnect();
				}

				if (dev.Connect(usblist.GetUsbListEntry(0)) == 0)
				{
					uint fwv2 = 0;
					// SCU 1
					if (SCU1S != "not found")
					{
						fwv2 = dev.GetFirmwareVersion(CFirmwareDestinationNet.DEST_SCU);
						// The version word holds major in the high 16 bits and minor in the low
						// 16, e.g. 0x00020005 becomes " (v2.5)".
						SCU1S = SCU1S + " (v" + ((fwv2 & 0xFFFF0000) >> 16).ToString() + "." + (fwv2 & 0xFFFF) +")"; 
					}
					// SCU 2
					if (SCU2S != "not found")
					{
						fwv2 = dev.GetFirmwareVersion(CFirmwareDestinationNet.DEST_SCU2);
						SCU2S = SCU2S + " (v" + ((fwv2 & 0xFFFF0000) >> 16).ToString() + "." + (fwv2 & 0xFFFF) +")"; 
					}
					dev.Disconnect();
				}

				comboBox2.Items.Add(SCU1S);
				comboBox2.Items.Add(SCU2S);

				// Setting SelectedIndex runs comboBox2_SelectedIndexChanged, which fills comboBox1
				// through QueryHeadstages before the new device object reads
				// comboBox1.SelectedIndex. With no SCU found the index is -1, which the ushort
				// casts turn into 65535.
				if (SCU1S != "not found")
					comboBox2.SelectedIndex = 0;
				else 
				{
					if (SCU2S != "not found")
						comboBox2.SelectedIndex = 1;
					else
						comboBox2.SelectedIndex = -1;
				}
				
				// set special Multichanneldevice implementation for ME2100 Devices
				impedancedevice = new CME2100ImpedanceDeviceNet(usblist.GetUsbListEntry(0));
				// The new device takes the SCU and headstage that were preselected above.
				(impedancedevice as CME2100ImpedanceDeviceNet).ScuIndexOnInterfaceBoard = (ushort) comboBox2.SelectedIndex;
				(impedancedevice as CME2100ImpedanceDeviceNet).HeadstageIndex = (ushort) comboBox1.SelectedIndex;
				impedancedevice.Connect(usblist.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_BULK_INTERFACE);
			}
			else
			{
				lbSerialNumber.Text += " (unknown Device type!)";
				toolStripStatusLabel.Text = "Unkown Device type.";
				AdapterCodeValid = false;
			}

			// For recognized codes Measure is enabled and the status line prompts for it.
			if (AdapterCodeValid)
			{
				btMeasure.Enabled = true;
				toolStripStatusLabel.Text = "Start a new measurement with \"Measure\".";
			}

			// Runs for every device that connected, including unknown types.
			FirmwareUpdate(impedancedevice);
		}

		/// <summary>
		/// Lists the four headstages of the SCU chosen in comboBox2 (index 0 → HS11–HS14, index 1 →
		/// HS21–HS24); any other index leaves all four "not found". Serials come over HID and
		/// versions over a second connection, then both are joined per item.
		/// </summary>
		private void QueryHeadstages()
		{
			CMeaDeviceNet dev = new CMeaDeviceNet(BranelorBusTypeEnumNet.BRANELOR_BUS_USB);
			CBranelorUsbFactoryNet fac = new CBranelorUsbFactoryNet();

			string HSA = "not found";
			string HSB = "not found";
			string HSC = "not found";
			string HSD = "not found";

			if (fac.Connect(usblist.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_HID_INTERFACE) == 0)
			{
				switch (comboBox2.SelectedIndex)
				{
					case 0:
						HSA = FetchAddSerial("1: ", HSA, fac, CFirmwareDestinationNet.DEST_HS11);
						HSB = FetchAddSerial("2: ", HSB, fac, CFirmwareDestinationNet.DEST_HS12);
						HSC = FetchAddSerial("3: ", HSC, fac, CFirmwareDestinationNet.DEST_HS13);
						HSD = FetchAddSerial("4: ", HSD, fac, CFirmwareDestinationNet.DEST_HS14);
						break;
					case 1:
						HSA = FetchAddSerial("1: ", HSA, fac, CFirmwareDestinationNet.DEST_HS21);
						HSB = FetchAddSerial("2: ", HSB, fac, CFirmwareDestinationNet.DEST_HS22);
						HSC = FetchAddSerial("3: ", HSC, fac, CFirmwareDestinationNet.DEST_HS23);
						HSD = FetchAddSerial("4: ", HSD, fac, CFirmwareDestinationNet.DEST_HS24);
						break;
				}
				fac.Disconnect();
			}

			string HSAV="", HSBV="", HSCV="", HSDV="";

			if (dev.Connect(usblist.GetUsbListEntry(0)) == 0)
			{
				switch (comboBox2.SelectedIndex)
				{
					case 0:
						HSAV = FetchAddFwVersion(HSAV, dev, CFirmwareDestinationNet.DEST_HS11);
						HSBV = FetchAddFwVersion(HSBV, dev, CFirmwareDestinationNet.DEST_HS12);
						HSCV = FetchAddFwVersion(HSCV, dev, CFirmwareDestinationNet.DEST_HS13);
						HSDV = FetchAddFwVersion(HSDV, dev, CFirmwareDestinationNet.DEST_HS14);
						break;
					case 1:
						HSAV = FetchAddFwVersion(HSAV, dev, CFirmwareDestinationNet.DEST_HS21);
						HSBV = FetchAddFwVersion(HSBV, dev, CFirmwareDestinationNet.DEST_HS22);
						HSCV = FetchAddFwVersion(HSCV, dev, CFirmwareDestinationNet.DEST_HS23);
						HSDV = FetchAddFwVersion(HSDV, dev, CFirmwareDestinationNet.DEST_HS24);
						break;
				}
				dev.Disconnect();
			}

			comboBox1.Items.Clear();
			comboBox1.Items.Add(HSA + " " + HSAV);
			comboBox1.Items.Add(HSB + " " + HSBV);
			comboBox1.Items.Add(HSC + " " + HSCV);
			comboBox1.Items.Add(HSD + " " + HSDV);

			int i = 0;
			// Headstage entries that start with "not found" are skipped, whatever version text
			// follows, so the first headstage found is selected.
			while ((i < comboBox1.Items.Count) && ((string)comboBox1.Items[i]).StartsWith("not found"))
				i++;

			// When no headstage is found, comboBox1 is left without a selection.
			if (i < comboBox1.Items.Count)
				comboBox1.SelectedIndex = i;
		}

		/// <summary>
		/// Returns Header plus the serial number, or currentSerial unchanged when the device
		/// reports an empty serial.
		/// </summary>
		private string FetchAddSerial(string Header, string currentSerial, CBranelorUsbFactoryNet fac, CFirmwareDestinationNet dest)
		{
			string SerNum = fac.GetDestinationSerialNumber(dest);
			if (SerNum != "")
			{
				return Header + SerNum;
			}
			else
				return currentSerial;
		}

		/// <summary>
		/// Appends " (vMajor.Minor)" to currentVersion; any exception from the device yields
		/// currentVersion unchanged.
		/// </summary>
		private string FetchAddFwVersion(string currentVersion, CMeaDeviceNet dev, CFirmwareDestinationNet dest)
		{
			uint fwv2;
			string result = "";
			try
			{
				fwv2 = dev.GetFirmwareVersion(dest);
				result = " (v" + ((fwv2 & 0xFFFF0000) >> 16).ToString() + "." + (fwv2 & 0xFFFF) +")"; 
			}
			catch
			{
				result = "";
			}
			return currentVersion + result;
		}

		/// <summary>
		/// Invoke runs the same method again on the UI thread. A new check happens only when
		/// nothing is connected, so a second device arriving does not replace the current one.
		/// </summary>
		private void ArrivalCallback(CBranelorUsbListEntryNet entry)
		{
			if (InvokeRequired)
			{
				OnDeviceArrivalRemoval callback = new OnDeviceArrivalRemoval(ArrivalCallback);
				Invoke(callback, new object[] {entry});
			}
			else
			{
				if (!impedancedevice.IsConnected())
				{
					CheckPresentDevice();
				}
			}
		}

		/// <summary>
		/// Rechecks only when the removed entry is the connected device.
		/// </summary>
		private void RemovalCallback(CBranelorUsbListEntryNet entry)
		{
			if (InvokeRequired)
			{
				OnDeviceArrivalRemoval callback = new OnDeviceArrivalRemoval(RemovalCallback);
				Invoke(callback, new object[] {entry});
			}
			else
			{
				if (impedancedevice.IsConnected() && impedancedevice.GetUsbListEntry().Equals(entry))
				{
					CheckPresentDevice();
				}
			}
		}

		/// <summary>
		/// Returns false only when a multiwell device is reachable over HID and reports an invalid
		/// plate type. No device, a failed connect or an exception all give true.
		/// </summary>
		private bool MwCheckPlateTypeReading()
		{
			CBranelorUsbListNet deviceList = new CBranelorUsbListNet(DeviceEnumNet.BRANELOR_MEA_DEVICE);
			CMultiwellDeviceNet mwDevice = new CMultiwellDeviceNet();

			bool result = true;

			if (deviceList.Count > 0 && mwDevice.Connect(deviceList.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_HID_INTERFACE) == 0)
			{
				try
				{
					result = mwDevice.IsPlateTypeValid();
				}
				catch
				{ }
				mwDevice.Disconnect();
			}

			return result;
		}

		private void LogAndDebug(StreamWriter logfile, string text)
		{
		}

		/// <summary>
		/// Culture-dependent short date and time. The same text is used in the combo items and
		/// radio labels, so they match each other.
		/// </summary>
		private string ComparisonDateTime(DateTime dt)
		{
			return dt.ToShortDateString() + " " + dt.ToShortTimeString();
		}

		/// <summary>
		/// Builds the comparison candidates from the stored dates of the current MEA. With
		/// includinglast true every stored measurement is a candidate and the current date is now.
		/// With false, after a load, the newest is the one on display, so it becomes the current
		/// date and is dropped. Example: 3 stored, load → label shows the 3rd, candidates are the
		/// 1st and 2nd.
		/// </summary>
		private void ComparisonSettings(bool includinglast)
		{
			MeaDbEntry entry = MeaDb.GetEntry(tbMea_ID.Text);
			DateTime[] DateTimes = new DateTime[0];
			if (entry != null)
				DateTimes = entry.GetMeasurementDates();

			
			if (DateTimes.Length > 0)
			{
				if (!includinglast)
				{
					lbCurrentMeasurementDate.Text = ComparisonDateTime(DateTimes[DateTimes.Length-1]);
					// throw away last value (because it's new and not in MeaDb.
					List<DateTime> temp = new List<DateTime>(DateTimes);
					temp.RemoveAt(DateTimes.Length-1);
					DateTimes = temp.ToArray();
				}
				else
				{
					lbCurrentMeasurementDate.Text = ComparisonDateTime(DateTime.Now);
				}
			}
			else
			{
				lbCurrentMeasurementDate.Text = "";
			}

			
			// No candidates forces "none" and hides the comparison controls; one candidate offers
			// only "first", and a checked "last" moves to "first".
			if (DateTimes.Length == 0)
			{ 
				rbNone.Checked = true;
				lbCompareTo.Visible = false;
				rbFirst.Visible = false;
				rbLast.Visible = false;
				cbCompare.Visible = false;
			}
			else if (DateTimes.Length == 1)
			{
				lbCompareTo.Visible = true;
				rbFirst.Visible = true;
				rbLast.Visible = false;
				rbFirst.Text = "first ("+ComparisonDateTime(DateTimes[0])+")"; 
				if (rbLast.Checked)
					rbFirst.Checked = true;
				cbCompare.Visible = false;
			}
			else
			{
				lbCompareTo.Visible = true;
				rbFirst.Visible = true;
				rbLast.Visible = true;
				rbFirst.Text = "first ("+ComparisonDateTime(DateTimes[0])+")"; 
				rbLast.Text = "last ("+ComparisonDateTime(DateTimes[DateTimes.Length-1])+")"; 
				cbCompare.Visible = true;
			}
			
			// Combo items keep the order of DateTimes, so a combo index is also the measurement
			// index SetLastValues reads from MeaDb.
			cbCompare.Items.Clear();
			foreach (DateTime dt in DateTimes)
			{
				cbCompare.Items.Add(ComparisonDateTime(dt));
			}

			// Reapplies the current comparison mode against the new candidate list.
			HandleComparisonChecked();
		}

		private void SetupLayout()
		{
			int index = MeaLayout.GetMeaConfig().GetAvail().GetAvailTypeIndex(sSelectedLayout);

			SetupGrid(index);
		}

		/// <summary>
		/// Only an unsaved finished measurement asks; every other state counts as Yes.
		/// </summary>
		private DialogResult CheckDiscardMeasurement()
		{
			if (m_state == eState.measured)
				return BranelorMessageBox.Show("Do you want to discard the last measurement?", "Existing Measurement", MessageBoxButtons.YesNo);
			return DialogResult.Yes;
		}

		private void btLoad_Click(object sender, System.EventArgs e)
		{
			LoadMeasureCont(true);
		}

		private void btMeasure_Click(object sender, System.EventArgs e)
		{
			LoadMeasureCont(false);
		}

		/// <summary>
		/// Shared by Load and Measure. The dialog starts with the current ID and comment; on OK its
		/// choices fill the header fields and MeasureTime, which both save paths later use as the
		/// timestamp.
		/// </summary>
		private void LoadMeasureCont(bool load)
		{
			if (CheckDiscardMeasurement() != DialogResult.Yes)
				return;

			StartMeasurementForm dlg = new StartMeasurementForm(tbMea_ID.Text, MeaDb, MeaLayout, Ranges, load, Adaptercode);
			dlg.Comment = tbComment.Text;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				tbMea_ID.Text = dlg.MEA_ID;
				sSelectedLayout = dlg.MeaLayoutText;
				bInternalReference = dlg.InternalReference;
				// " iR" marks an internal reference.
				tbLayout.Text = dlg.MeaLayoutText + (dlg.InternalReference?" iR":"");
				tbFirstUsage.Text = dlg.FirstUsage.ToShortDateString();
				tbComment.Text = dlg.Comment;
				MeasureTime = DateTime.Now;

				SetupLayout();
				Impedances.Clear();

				if(controldisplay != null)
					controldisplay.ClearDisplay();

				DoMeasurement(load);
			}
		}

		/// <summary>
		/// With a connected device and load false it measures every channel. Otherwise, Measure
		/// without a device included, it shows the newest stored measurement of the MEA ID.
		/// </summary>
		private void DoMeasurement(bool load)
		{
			CMultiwellDeviceNet mdev = new CMultiwellDeviceNet();
			CBranelorUsbListNet deviceList = new CBranelorUsbListNet(DeviceEnumNet.BRANELOR_MEA_DEVICE);

			Directory.CreateDirectory(Path.Combine(Paths.GetCommonApplicationDataPath(), "Log"));
			
			string filename = tbMea_ID.Text;

			foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
			{
				filename = filename.Replace(invalidFileNameChar, '_');
			}

			lvSortedResults.Items.Clear();
			SetSortColumn(2, true);
			MEAControl.ResetSelection();
			MEAControl.ResetLabels();

			if (impedancedevice.IsConnected() && !load)
			{
				// An open plate clamp only triggers a warning; the measurement still goes on.
				if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_MULTIWELL_ICC)
				{
					if (deviceList.Count == 0 || mdev.Connect(deviceList.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_HID_INTERFACE) != 0)
					{
						mdev.Disconnect();
					}
					else
					{
						try
						{
							if (mdev.GetPlateClampState() != PlateClampEnumNet.PLATE_CLAMP_CLOSED)
							{
								MessageBox.Show("Please close plate clamp!");
							}
						}
						catch
						{ }
						finally
						{
							mdev.Disconnect();
						}
					}
					if (!MwCheckPlateTypeReading())
						MessageBox.Show("Plate type reading not valid...");
					else
					{
						// A valid plate-type reading removes an earlier INVALID note from the
						// serial label.
						if (lbSerialNumber.Text.Contains("INVALID"))
							lbSerialNumber.Text = lbSerialNumber.Text.Replace(" - INVALID plate type reading", "");
					}
				}

				// Everything but Cancel is disabled, because DoEvents inside the loop still lets
				// clicks through.
				btLoad.Enabled = false;
				btMeasure.Enabled = false;
				btCancel.Enabled = true;
				btSave.Enabled = false;
				btExport.Enabled = false;
				btPreferences.Enabled = false;

				m_canceled = false;

				// Every stored measurement becomes a comparison candidate for the new run.
				ComparisonSettings(true);

				m_state = eState.measureing;

				toolStripStatusLabel.Text = "Measuring electrodes ...";

				// Number of samples in each device result; all the signal arrays below have this
				// length.
				ushort len = impedancedevice.GetArraySize();
				
				toolStripProgressBar.Minimum = 0;
				// Progress runs over one plate's channels; on multiplex plates it restarts for
				// each plate.
				toolStripProgressBar.Maximum = nchannels;
				toolStripProgressBar.Value = 0;

				ushort[] tmparr = null;
				double[] offsets = null;
				string serialTitle = "";
				tbSampleDate.Text = "";
				tbLvComment.Text = "";
				lvSortedResults.Items.Clear();
				mMultiplexPlateCount = 1;
				if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_MULTIWELL_ICC)
				{
					// mdev stays connected after this check so the loop can switch plates with
					// SetPlateMux; it is disconnected after the loop.
					if (deviceList.Count > 0 && mdev.Connect(deviceList.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_HID_INTERFACE) == 0)
					{
						// Check if it's a 2100 plate, then we have Multiplex Plates
						MultiwellPlateTypeEnumNet PlateType = mdev.GetPlateType();
						switch(PlateType)
						{
							case MultiwellPlateTypeEnumNet.PLATE_TYPE_24W700_4X288_FMA:
							case MultiwellPlateTypeEnumNet.PLATE_TYPE_24W700_4X288_FMB:
							case MultiwellPlateTypeEnumNet.PLATE_TYPE_96W700:
								// Only here is mMultiplexPlateCount set to 4; every run starts
								// with 1.
								mMultiplexPlateCount = 4;
								serialTitle = lbSerialNumber.Text;
								nchannels = 288;  // 4 x 24 electrodes per well and 12 wells
								break;
						}
					}
				}

				// The SQL list is cleared once, so it keeps the rows of every multiplex plate.
				SQL_Database.Clear();

				// Multiplex loop
				for (uint MultiplexPlate = 0; MultiplexPlate < mMultiplexPlateCount; MultiplexPlate++)
				{
					if (mMultiplexPlateCount > 1)
					{
						mdev.SetPlateMux(MultiplexPlate);
						// The serial label shows the current plate, e.g. "(2/4)".
						lbSerialNumber.Text = serialTitle + " (" + (MultiplexPlate + 1) + "/" + mMultiplexPlateCount + ")";
					}
				
					tmparr = null;
					// testval -1 is a reference measurement taken before the electrodes. Its fit
					// becomes the baseline subtracted from each electrode, and only plate 0's
					// reference is kept.
					for (int testval = -1; testval < nchannels; testval++)
					{
						double error = 0;
						double Current = 0;
						double r = 0, c = 0, phase = 0;
						// Deselection indices count across plates, so channel 5 of plate 2 is
						// checked as 2 * nchannels + 5.
						if (!MEAControl.DeSelectedElectrodes.Contains(testval + (int)(MultiplexPlate * nchannels)))
						{
							try
							{
								if (testval == -1)
								{
									impedancedevice.StartMeasurement(0x190); // 400
								}
								else 
								{
									if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_MULTIWELL_ICC) // Multiwell-Plates
									{
										impedancedevice.StartMeasurement((ushort) testval);
									}
									else
									{
										// Reverse order: with 119, testval 3 starts hardware
										// channel 116.
										impedancedevice.StartMeasurement((ushort)(MaxChannelDueToChannelOrder - testval));
									}
								}

								// Busy-waits while pumping messages, so the window stays
								// responsive and Cancel can end the wait.
								while (impedancedevice.GetReady() == 0 && !m_canceled)
								{
									Application.DoEvents();
								}
								if (m_canceled)
									break;

								tmparr = impedancedevice.GetResult();
								double Amplitude = 0;
								double Offset = 0;
								double[] Vinc = new double[len];
								double[] avrgd = new double[len];
								int i;

								// substract 32768 (0x8000) to center to 0V

								for (i = 0; i < len; i++)
								{
									Vinc[i] = 0;
									avrgd[i] = 0;

										// With a single pass each sample is centred and inverted:
										// 33768 becomes -(33768 - 32768) = -1000.
										for (int avg = 0; avg < 1; avg++)
										{
											Vinc[i] += -(tmparr[(i + avg) % len] - 32768);
											avrgd[i] += -(tmparr[(i + avg) % len] - 32768);
										}
										Vinc[i] /= 1;
										avrgd[i] /= 1;
								}

								// characterisation of atypical MEA1060 (recognized by Prog. Adapter Code)
								if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_MULTIWELL_ICC)
								{
									for (i = 0; i < Vinc.Length; i++)
									{
										// Multiwell samples are scaled by a fixed factor before
										// fitting.
										Vinc[i] = Vinc[i] * 1.2135922330097086;
									}
								}

								// substract reference measurement 'base line'

								if (testval >= 0)
									for (i = 0; i < len; i++)
									{
										// Subtracts the reference sine offset + amplitude·sin(2π(i
										// - shift)/len), whose parameters come from the reference
										// fit of testval -1.
										Vinc[i] = Vinc[i] - (offsets[0] + offsets[1]*Math.Sin(2*Math.PI*(((i - offsets[2])/(len)))));
									}

								// calculate offset values

								Offset = 0;
								for (i = 0; i < len; i++)
								{
									Offset = Offset + Vinc[i];
								} 
								// Mean level of the centred samples, used as the starting offset
								// of the fit.
								Offset = Offset/len;

								// quick and dirty noise measurement 

								int N = (len+9)/10;
								// Averages over blocks of 10 samples; e.g. len 256 gives N = 26
								// blocks, the last with only 6 samples.
								double[] t = new double[N];
							
								for (i = 0; i<N; i++) 
								{
									t[i] = 0; 
									int k = 0;

									for (int j = 0; j < 10 && i*10+j < len; j++) 
									{
										t[i] = t[i] + Vinc[i*10 + j];
										k++;
									}
									t[i] = t[i]/k;
								}

								for (i = 0; i < len; i++)
								{
									// Pairs each sample with the one a quarter period later. For a
									// sine of one period per len samples the root of their squared
									// deviations is the amplitude at every i, so the mean
									// estimates it.
									double ampl = Math.Sqrt(Math.Pow((Vinc[i % (len)] - Offset),2) + Math.Pow((Vinc[(i + (len/4)) % len] - Offset),2));
									Amplitude = Amplitude + ampl;
								}
								Amplitude = Amplitude/len; // Mean sine amplitude

								bool w = false;
								int phi = -1;
								
								// phi becomes the start index of the first block below -A/5 after
								// some block above A/5, and stays -1 when that never happens.
								for (int k = 0; k < N; k++) 
								{
									if (t[k]>Amplitude/5) 
										w = true; // Look for signal
									
									if (w && t[k]<-Amplitude/5 && phi == -1) 
										phi = k*10;
									
									// These phase terms use the raw tmparr values, not the centred
									// Vinc. The phase they produce is overwritten after the fit.
									double a = Math.Sqrt(Math.Pow(tmparr[k % len] - Offset,2) + Math.Pow(tmparr[(k + (len/4)) % len] - Offset,2));
									
									double ph = ((double)(len/4) + k - (len * Math.Acos((tmparr[k % len] - Offset)/a) / 2 / Math.PI));
									phase = phase + ph;
								}
								phase = phase/(len/4); //mean offset phase shift to cosine fit

								// Example: crossing at block 3 gives phi 30, and with len 256 the
								// starting shift is 30 - 128 = -98.
								phi = phi - (len/2);

								// Fits offset, amplitude and shift to the samples, starting from
								// the estimates above with step sizes 100, 100 and 1.
								FitSinFunction f = new FitSinFunction(Vinc);
								MinimizeFunction mf = new MinimizeFunction(f);
							
								mf.values[0] = Offset;
								mf.values[1] = Amplitude;
								mf.values[2] = phi;
							
								mf.initial_step[0] = 100;
								mf.initial_step[1] = 100;
								mf.initial_step[2] = 1;
							
								// When the fit function is negative at the start, no fit is made
								// and fixed values are used.
								if (f.Function(mf.values) >= 0)
								{
									mf.Minimize();
								}
								else
								{
									mf.values[0] = 0;
									mf.values[1] = 0500000;
									mf.values[2] = 19;
								}

								if (testval == -1 && MultiplexPlate == 0) // store offsets around the electrode chain in a provisory value
								{
									offsets = mf.values;
								}
								// A fitted amplitude below 2 is replaced by a small fixed current,
								// giving r = 0.1 / (0.0001/100000) · 1.06 = 1.06e8 Ohm, shown as
								// ">10000".
								if (mf.values[1] < 2)
								{
									Current = 0.0001;
								}
								else
								{
									if ((Adaptercode & MEA_TYPE_MASK) != MEA_TYPE_ME2100)
									{
										// Example: amplitude 1000 → current 0.050355 → error
										// 5.0355e-7 → r = 0.1/error · 1.06 ≈ 210505 Ohm, shown as
										// 211 KOhm.
										Current = 5.035477225909819E-05*mf.values[1]; 
									}
									else
									{
										Current = 3.8147554741741054E-05*mf.values[1]; 
									}
								}
								if ((Adaptercode & MEA_TYPE_MASK) != MEA_TYPE_ME2100)
								{
									error = Current/100000; 
								}
								else
								{
									error = Current/220000; 
								}
								r = (0.1 / error)*1.06;
								// Degrees from the fitted shift; shift -13 with len 256 gives
								// 18.3°, which becomes 25.3° after the +7 below and is clamped to
								// 0–90.
								phase = -360*(mf.values[2]-0)/(len);

								if(controldisplay != null)
								{
									controldisplay.ClearDisplay();
									controldisplay.DrawDisplay(mf.values[0], mf.values[1], mf.values[2]);
									controldisplay.DrawDisplay(avrgd, "samples avrgd");
									controldisplay.DrawDisplay(Vinc, "samples - 'baseline'");
								}
							}
							catch(CUsbExceptionNet)
							{
								// catch device remove exception
								m_canceled = true;
							}
							if (m_canceled)
								break;

							if( testval >= 0 )
							{
								string electrodeBorderedImpedance = "N/A";
								string impedanceString = "N/A";
								string phasestring = "N/A";
								string rstring = "N/A";
								string cstring = "N/A";
											
								// Rounded to whole kOhm and clamped by GetStringBorder, e.g.
								// 210505 Ohm → "211 KOhm".
								electrodeBorderedImpedance = GetStringBorder((int)Math.Round(r / 1000.0)) + " KOhm";
								impedanceString = GetStringBorder((int)Math.Round(r / 1000.0));  // Color Fading
								
								phase += 7;
								if (phase < 0) phase = 0;
								if (phase > 90) phase = 90;

								double freq = mImpedanceTestFrequency_Hz;
								ImpedanceValue impValue = new ImpedanceValue(r,phase, freq);
								Impedances.Add(impValue);

								double RCheck = impValue.r;
								double CCheck = impValue.c;
								phasestring = (phase).ToString("0.0") + "°";
								// R is listed only below 89° and C only above 10°, and both only
								// when the impedance is at most 10000 kOhm; otherwise the column
								// reads "N/A".
								if ((phase < 89) && (((int)Math.Round(r / 1000.0)) <= 10000))
									rstring = ((RCheck) / 1000.0).ToString("0.0") + " KOhm";
								if ((phase > 10) && (((int)Math.Round(r / 1000.0)) <= 10000))
									cstring = ((CCheck) / 1000.0).ToString("0.00") + " nF";

								string name = MeaLayout.GetElectrodeName((uint) testval);
								if (name != "")
								{
									lvSortedResults.Items.Add(
										new ListViewItem(
										new string[] { (288 * MultiplexPlate + testval + 1).ToString(), 
														name, 
														electrodeBorderedImpedance,
														phasestring,
														rstring,
														cstring
													 }));
									// SQL rows keep only named electrodes, in kOhm, of every
									// multiplex plate for saveToSQL.
									SQL_Database.Add(new KeyValuePair<string, double>(name, r / 1000.0));
								}
								// Colours are redrawn after every channel, so the grid fills in
								// live.
								MEAControl.SetLabel((int) (288 * MultiplexPlate + testval), impedanceString);
								UpdateColors(mMultiplexPlateCount);

								toolStripProgressBar.Value = testval;
								Application.DoEvents();

								if (m_canceled)
									break;
							}
						}
						else
						{
							if( testval >= 0 )
							{
								// reset all impedances of deselected electrodes to exclude them from the analysis
								ImpedanceValue imp = new ImpedanceValue(0, 0, 0);
								Impedances.Add(imp);

								string name = MeaLayout.GetElectrodeName((uint)testval);
								if (name != "")
								{
									lvSortedResults.Items.Add(new ListViewItem(
												  new string[] { (288 * MultiplexPlate + testval + 1).ToString(), name, "N/A", "N/A", "N/A", "N/A" }));
									SQL_Database.Add(new KeyValuePair<string, double>(name, 0.0));
								}
								toolStripProgressBar.Value = testval;
								Application.DoEvents();
								if (m_canceled)
									break;
							}
						}
					} // for (int testval ...
					if (m_canceled)
						break;
				} // for (int Multiplex...
				// Runs even when mdev was never connected.
				mdev.Disconnect();
				
				// A canceled run keeps Save disabled; its partial Impedances stay on screen.
				if (m_canceled)
				{
					m_state = eState.canceled;
					toolStripStatusLabel.Text = "Measurement canceled";
				}
				else
				{
					m_state = eState.measured;
					toolStripStatusLabel.Text = "Measurement finished. Press \"Save\" to put it into the database.";
					btSave.Enabled = true;
				}
				btPreferences.Enabled = true;
				btMeasure.Enabled = true;
				btLoad.Enabled = true;
				btCancel.Enabled = false;
			}
			else
			{
				ComparisonSettings(false);
				Impedances.Clear();
				
				MeaDbEntry entry = MeaDb.GetEntry(tbMea_ID.Text);
				// Only the newest stored measurement is shown, and labels past its length are
				// cleared up to maxchannels.
				if (entry.NumberOfMeasurements > 0)
				{
					ImpedanceValue[] Imp;
					entry.ReadMeasurement(entry.NumberOfMeasurements-1, out ImpedanceSampleTime, out Imp, out ImpedanceSampleComment);
					for (int i = 0; i < Imp.Length; i++)
					{
						ImpedanceValue imp = Imp[i];
						Impedances.Add(imp);

						string impedanceString = GetStringBorder((int)Math.Round(imp.impedance / 1000.0));
						MEAControl.SetLabel(i, impedanceString);
					}
					for (int i = Imp.Length;i<maxchannels;i++)
						MEAControl.SetLabel(i, "");
				}
				UpdateColors(mMultiplexPlateCount);
				UpdateListView();

				btSave.Enabled = false;
				// Marked canceled so Save stays off and closing does not prompt.
				m_state = eState.canceled;
			}
			btExport.Enabled = true;
			toolStripProgressBar.Value = 0;
		}
		
		/// <summary>
		/// Turns each channel's value into a colour for the current mode: kOhm in reference mode,
		/// relative deviation from a trimmed mean for outliers, relative change against
		/// LastImpedances for comparisons. Values between LowGood and HighGood get the good colour
		/// and beyond them fade toward the bad colour; channels without a value are drawn grey on
		/// white.
		/// </summary>
		private void UpdateColors(int MultiplexPlateCount)
		{
			double valuedivider = 1;
			string otherunit = "0";
			string unitaddendum = " KOhm";
			List<double> colorImpedances = new List<double>();

			if (rbNone.Checked)
			{
				colorFlow.Visible = false;
			}
			else if (rbAbsValues.Checked)
			{
				colorFlow.Visible = true;
				currentrange    = Ranges[sSelectedLayout];
				valuedivider    = 1;
				otherunit		= "0";
				unitaddendum	= " KOhm";
				for (int i = 0; i < Impedances.Count; i++)
					colorImpedances.Add((int)Math.Round(Impedances[i].impedance / 1000.0));
			}
			else if (rbOutliers.Checked)
			{
				colorFlow.Visible = true;
				currentrange  = Ranges["Outliers"]; 
				valuedivider  = 100;
				otherunit	  = "0";
				unitaddendum  = "%";
				List<int> orderedImpedances = new List<int>();
				for (int i = 0; i < Impedances.Count; i++)
					orderedImpedances.Add((int)Math.Round(Impedances[i].impedance / 1000.0));

				orderedImpedances.Sort();
				// Trims 10% from each end before averaging: 60 values drop 6 at each end, leaving
				// 48, and values above 10000 count as 10000. A channel at 120 against a mean of
				// 100 then maps to 0.2.
				int Discardone = (10 * orderedImpedances.Count) / 100;
				orderedImpedances.RemoveRange(0, Discardone);
				orderedImpedances.RemoveRange(orderedImpedances.Count-Discardone, Discardone);

				double mean = 0;
				for (int i = 0; i < orderedImpedances.Count; i++)
				{
					if (orderedImpedances[i] > 10000)
						mean += 10000;
					else
						mean += orderedImpedances[i];
				}
				mean/=orderedImpedances.Count;

				for (int i = 0; i < Impedances.Count; i++)
					colorImpedances.Add((Math.Round(Impedances[i].impedance / 1000.0) - mean) / mean);
			}
			else
			{
				colorFlow.Visible = true;
				currentrange    = Ranges["Comparison"]; 
				valuedivider    = 100;
				otherunit		= "0";
				unitaddendum	= "%";
				// Covers first, last and combo-chosen comparisons; only the shorter of the two
				// lists is compared, and 220 against 200 gives 0.1.
				int len = System.Math.Min(Impedances.Count, LastImpedances.Count);
				for (int i = 0; i < len; i++)
				{
					colorImpedances.Add((Impedances[i].impedance-LastImpedances[i].impedance)/LastImpedances[i].impedance);
				}
			}
			double ImpLowMin  = 10;
			double ImpLowMax  = 20;
			double ImpHighMin = 100;
			double ImpHighMax = 200;

			ImpLowMin  =currentrange.LowBad;
			ImpLowMax  =currentrange.LowGood;
			ImpHighMin =currentrange.HighGood;
			ImpHighMax =currentrange.HighBad;

			colorFlow.SetRanges(ImpLowMin, 
								ImpLowMax, 
								ImpHighMin, 
								ImpHighMax, 
								valuedivider, 
								unitaddendum, 
								otherunit);
			for (int i = 0; i < nchannels * MultiplexPlateCount; i++)
			{
                // set default colors
				if (i < colorImpedances.Count)
				{
					double TestRes = colorImpedances[i];
					double v = 0;
					Color goodcolor = colorFlow.GoodColor;
					Color color = colorFlow.HighBadColor;
					// Example with LowBad 10, LowGood 20: a value of 15 gives v = (20 - 15)/(20 -
					// 10) = 0.5, halfway to the low-bad colour; 5 gives 1.5, clamped to 1.
					if (TestRes < ImpLowMax)
					{
						v = (ImpLowMax - TestRes) / (ImpLowMax - ImpLowMin);
						color = colorFlow.LowBadColor;
					}
					else if (TestRes > ImpHighMin)
					{
						v = (TestRes - ImpHighMin) / (ImpHighMax - ImpHighMin);
						color = colorFlow.HighBadColor;
					}
					if (v > 1)
						v = 1;
					Color bordercolor = HSLColor.MixColor(goodcolor, color, (float)v);
					// The background keeps hue and saturation but lifts brightness toward white:
					// 0.5 becomes 0.4·0.5 + 0.6 = 0.8.
					Color backcolor = (Color) new HSLColor(bordercolor.GetHue() / 360.0, bordercolor.GetSaturation(), 0.4 * bordercolor.GetBrightness() + 0.6);
					MEAControl.SetColor(i, bordercolor);
					MEAControl.SetBackgroundTextColor(i, backcolor);
				}
				else
				{
                    Color bordercolor = System.Drawing.Color.LightGray;
                    Color backcolor = System.Drawing.Color.White;
					MEAControl.SetColor(i, bordercolor);
					MEAControl.SetBackgroundTextColor(i, backcolor);
				}
			}
		}

		/// <summary>
		/// Refills the list from Impedances in "none" mode and from LastImpedances in every other
		/// mode. Reference and outlier modes have just cleared LastImpedances through
		/// SetLastValues(-1), so the list comes out empty there.
		/// </summary>
		private void UpdateListView()
		{
			// select the impedances to list
			List<ImpedanceValue> sortImpedances;

			if (rbNone.Checked)
			{
				sortImpedances = Impedances;

				if (sortImpedances.Count>0)
				{
					tbLvComment.Text = ImpedanceSampleComment;
					tbSampleDate.Text = ComparisonDateTime(ImpedanceSampleTime);
				}
				else
				{
					tbLvComment.Text = "";
					tbSampleDate.Text = "";
				}
			}
			else
			{
				sortImpedances = LastImpedances;
				if (sortImpedances.Count > 0)
				{
					tbLvComment.Text = LastImpedanceSampleComment;
					tbSampleDate.Text = ComparisonDateTime(LastImpedanceSampleTime);
				}
				else
				{
					tbLvComment.Text = "";
					tbSampleDate.Text = "";
				}
			}

			lvSortedResults.Items.Clear();

			for (int i = 0; i < sortImpedances.Count; i++)
			{
				string electrodeBorderedImpedance = GetStringBorder((int)Math.Round(sortImpedances[i].impedance / 1000.0)) + " KOhm";
				string name;
				
				// On multiplex plates names repeat every 288 channels; index 300 uses electrode
				// 12's name.
				if (mIsMultiplexPlate)
					name = MeaLayout.GetElectrodeName((uint) (i % 288));
				else
					name = MeaLayout.GetElectrodeName((uint) (i));

				string phasestring = (sortImpedances[i].phase).ToString("0.0") + "°";
				string rstring = "N/A";
				string cstring = "N/A";
				if ((sortImpedances[i].phase < 89) && (((int)Math.Round(sortImpedances[i].impedance / 1000.0)) <= 10000))
				{
					rstring = ((sortImpedances[i].r) / 1000.0).ToString("0.0") + " KOhm";
				}
				if ((sortImpedances[i].phase > 10) && (((int)Math.Round(sortImpedances[i].impedance / 1000.0)) <= 10000))
				{
					cstring = ((sortImpedances[i].c) / 1000.0).ToString("0.00") + " nF";
				}
				if (name != "")
				{
					lvSortedResults.Items.Add(new ListViewItem(
										new string[] { i.ToString(), 
														name, 
														electrodeBorderedImpedance,
														phasestring,
														rstring,
														cstring
						}));
				}
			}
		}

		/// <summary>
		/// Sorting again by the same column flips the order. A new column starts descending for
		/// impedance (column 2) and ascending otherwise. fix forces the new-column case, and the
		/// header icon is 1 for ascending and 0 for descending.
		/// </summary>
		private void SetSortColumn(int column, bool fix)
		{
			System.Windows.Forms.SortOrder sortorder;

			if (fix)
				m_lastcolumn = -1;

			if ((m_lastcolumn >= 0) && (m_lastcolumn == column))
			{
				if (lvSortedResults.Sorting == System.Windows.Forms.SortOrder.Ascending)
					lvSortedResults.Sorting = System.Windows.Forms.SortOrder.Descending;
				else
					lvSortedResults.Sorting = System.Windows.Forms.SortOrder.Ascending;
			}
			else
			{
				for (int i = 0; i < lvSortedResults.Columns.Count; i++)
				{
					sortorder = System.Windows.Forms.SortOrder.Ascending;
					if (column == 2)
					{
						sortorder = System.Windows.Forms.SortOrder.Descending;
					}

					if (column!=i)
						lvSortedResults.Columns[i].ImageIndex = -1;
					lvSortedResults.Sorting	= sortorder;
				}
				if (m_lastcolumn >= 0)
				{
					lvSortedResults.Columns[m_lastcolumn].ImageIndex = -1;
					lvSortedResults.Columns[m_lastcolumn].TextAlign = HorizontalAlignment.Left;
				}
			}
			lvSortedResults.Columns[column].ImageIndex = (lvSortedResults.Sorting == System.Windows.Forms.SortOrder.Ascending) ? 1 : 0;
			m_lastcolumn			= column; 
			// ResultOrderer gets the column and order; assigning it makes the list re-sort.
			lvSortedResults.ListViewItemSorter	= new ResultOrderer(column, lvSortedResults.Sorting);
		}
		
		private void lvSortedResults_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			SetSortColumn(e.Column, false);
		}

		/// <summary>
		/// Only sets the flag; the running measurement loop sees it at its next check.
		/// </summary>
		private void btCancel_Click(object sender, System.EventArgs e)
		{
			m_canceled = true;
		}

		/// <summary>
		/// With SQL configured, a modeless SaveTo dialog picks the target in OnApplySaveTo;
		/// otherwise the run goes straight into the local database.
		/// </summary>
		private void btSave_Click(object sender, EventArgs e)
		{
            if(m_cylelorConfig)
            { /* if the SQL connection is configured show the save to dialog */
                SaveTo saveTo = new SaveTo();
                saveTo.OnApply += new SaveTo.ApplyEvent(OnApplySaveTo);
                saveTo.Show();
            }
            else
            { /* SQL connection is not configured, no dialog is shown */
                SaveRecentMeasurement();
            }
        }

        private void OnApplySaveTo(SaveTo saveTo)
		{
            if(saveTo.target)
            { /* yes, save to database */
                SaveRecentMeasurement();
			}
			else
			{ /* no, save to SQL database */
				saveToSQL();
			}
        }

        /// <summary>
        /// Next MessId is MAX(MessId) + 1 for this MEA, so no earlier rows gives NULL → 0 → 1. Then
        /// one row per SQL_Database pair is inserted with MeasureTime as a culture-formatted
        /// string.
        /// </summary>
        private void saveToSQL()
		{
			connectionString = "Data Source=" + m_sqlDataSource + ";Initial Catalog=" + m_sqlInitialCatalog + ";User ID=" + m_sqlUserId + ";Password=" + m_sqlPassword;

			int NewMessNr = 0, ValuesToWrite = 0;
			SqlDataReader reader2 = null;

			try
			{
				// The using block disposes the connection on every exit, including the early
				// returns.
				using (connection = new SqlConnection(connectionString))
				{
					connection.Open();

					string newquery = "";
					SqlDataAdapter adapter = new SqlDataAdapter("", connection);
					///////////////////
					// Query Next MeasurementID
					///////////////////
					newquery = "SELECT MAX(MessId) FROM tbImpedanz WHERE MeaNr=@MeaNr";
					SqlCommand cmd2 = new SqlCommand(newquery, connection);
					cmd2.Parameters.AddWithValue("@MeaNr", tbMea_ID.Text);
					try
					{
						reader2 = cmd2.ExecuteReader();
						if(reader2.HasRows)
						{
							while(reader2.Read())
							{
								if (reader2.IsDBNull(0))
									NewMessNr = 0;
								else
									NewMessNr = reader2.GetInt32(0);
								NewMessNr++;
							}
						}
						reader2.Close();
					}
					catch(SqlException e2)
					{ /* in case of an SQL error, show error message and break out */
						MessageBox.Show("Cannot read from SQL database!");
						connection.Close();
						return;
					}

					///////////////////
					// Write new Measurement to DB
					///////////////////
					ValuesToWrite = SQL_Database.Count;
					try
					{
						MessageBox.Show("Writing " + ValuesToWrite + " new entries into SQL database.\nPlease wait.");
						Cursor.Current = Cursors.WaitCursor;
						for (int insrt = 0; insrt < ValuesToWrite; insrt++)
						{
							newquery = "INSERT INTO tbImpedanz (MeaNr,Datum,Electrode,Impedanz,MessId) VALUES (@MeaNr,@Datum,@Electrode,@Impedanz,@MessId)";
							cmd2.Dispose();
							cmd2 = new SqlCommand(newquery, connection);
							adapter.InsertCommand = new SqlCommand(newquery, connection);
							adapter.InsertCommand.Parameters.AddWithValue("@MeaNr", tbMea_ID.Text);
							adapter.InsertCommand.Parameters.AddWithValue("@Datum", MeasureTime.ToString());
							adapter.InsertCommand.Parameters.AddWithValue("@Electrode", SQL_Database[insrt].Key);
							adapter.InsertCommand.Parameters.AddWithValue("@Impedanz", SQL_Database[insrt].Value);
							adapter.InsertCommand.Parameters.AddWithValue("@MessId", NewMessNr);
							adapter.InsertCommand.ExecuteNonQuery();
						}
						connection.Close();
						Cursor.Current = Cursors.Default;
						toolStripStatusLabel.Text = "Measurement saved to database. Start a new one with \"Measure\".";
						MessageBox.Show("New database entry created");
					}
					catch (SqlException e2)
					{ /* in case of an SQL error, show error message and break out */
						Cursor.Current = Cursors.Default;
						MessageBox.Show("Cannot write into SQL database!");
						connection.Close();
						return;
					}
				}
			}
			catch (SqlException e)
			{ /* in case of an SQL error, show error message and break out */
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Cannot connect to SQL database!\n\nPlease check 'SQL DB Connection' in Preferences.");
				connection.Close();
				return;
			}
		}

        /// <summary>
        /// Appends the run to the MEA's entry in MeaDb, deselected channels included as zero
        /// values. With SQL configured Save stays enabled, so the same run can also go to the other
        /// target.
        /// </summary>
        private void SaveRecentMeasurement()
		{
            MeaDb.GetEntry(tbMea_ID.Text).SaveNewMeasurement(MeasureTime, Impedances.ToArray(), tbComment.Text);
            m_state = eState.saved;
            toolStripStatusLabel.Text = "Measurement saved to database. Start a new one with \"Measure\".";
            if(!m_cylelorConfig)
            {
                btSave.Enabled = false;
            }
            tbComment.Text = "";
		}

		private void btExport_Click(object sender, System.EventArgs e)
		{
			// Saving first matters because the export reads stored measurements only, never the
			// unsaved run.
			if ((m_state == eState.measured) && (BranelorMessageBox.Show("There is a recent measurement that is not saved to the database.\nDo you first want to save the measurement?", "Recent Measurement", MessageBoxButtons.YesNo) == DialogResult.Yes))
			{
				SaveRecentMeasurement();
			}
			SaveFileDialog savefiledialog = new SaveFileDialog();
			savefiledialog.AddExtension = true;
			savefiledialog.DefaultExt = "txt";
			savefiledialog.Filter = "Text files (*.txt)|*.txt;*.TXT|Dat files (*.dat)|*.dat;*.DAT|All files (*.*)|*.*";
			savefiledialog.FilterIndex = 0;
			savefiledialog.InitialDirectory = m_exportpath;
			savefiledialog.FileName = tbMea_ID.Text;

			if (savefiledialog.ShowDialog() == DialogResult.OK)
			{
				// The chosen folder is remembered in the private ini and preselected next time.
				m_exportpath = Path.GetDirectoryName(savefiledialog.FileName);
				SaveToPrivateIniFile();

				bool namesfilled = true;
				MeaDbEntry entry = MeaDb.GetEntry(tbMea_ID.Text);
				List<string> names = new List<string>();
				List<DateTime> dts = new List<DateTime>();
				List<ImpedanceValue[]> impvals = new List<ImpedanceValue[]>();
				List<string> comments = new List<string>();

				for (int i=0; i<entry.NumberOfMeasurements; i++)
				{
					DateTime dt;
					ImpedanceValue[] meavalues;
					string comment;
					entry.ReadMeasurement(i, out dt, out meavalues, out comment);
					
					dts.Add(dt);
					impvals.Add(meavalues);
					comments.Add(comment);

					// Electrode names come from the first stored measurement's channel count, and
					// every later measurement is written under those names.
					if (namesfilled)
					{
						namesfilled = false;
						for (int c = 0; c < meavalues.Length; c++)
							names.Add(MeaLayout.GetElectrodeName((uint)c));
					}
				}

				ExportFile ef = new ExportFile(m_exportdirection, m_exportvalues, m_exportpattern);
				List<List<string>> export = ef.CreateExportList(names, dts, impvals, comments);
				
				StreamWriter exportstream = null;
				try
				{
					// Written as Windows code page 1252, with tabs between cells and one line per
					// export row.
					exportstream = new StreamWriter(savefiledialog.FileName, false, System.Text.Encoding.GetEncoding(1252));
					foreach(List<string> line in export)
					{
						for (int c = 0; c < line.Count; c++)
						{
							exportstream.Write(line[c]);
							if (c < line.Count - 1)
								exportstream.Write("\t");
						}
						exportstream.WriteLine("");
					}
					exportstream.Dispose();
				}
				catch (Exception ex)
				{
					// The file is released; disposing a writer that failed can raise the same error again.
					try
					{
						exportstream?.Dispose();
					}
					catch
					{ }
					MessageBox.Show(ex.Message);
				}
			}
			savefiledialog.Dispose();
		}

		private void btInfo_Click(object sender, System.EventArgs e)
		{
			About dlg = new About(impedancedevice); 
			dlg.ShowDialog();
		}

		/// <summary>
		/// Runs after MainForm_Load has read the path: a missing or vanished path triggers the
		/// folder dialog, a valid one is handed to MeaDb before the view is rebuilt.
		/// </summary>
		private void MainForm_Shown(object sender, System.EventArgs e)
		{
			if (m_databasepath == null || m_databasepath == "" || !Directory.Exists(m_databasepath))
			{
				if (m_databasepath == null || m_databasepath == "")
					SelectDatabasepath(enumSelectDatabasepath.first);
				else
					SelectDatabasepath(enumSelectDatabasepath.notfound);
			}
			else
			{	
				MeaDb.SetPath(m_databasepath);
				EmptyView();
			}
		}

		/// <summary>
		/// Closing is refused during a measurement, and an unsaved finished run must be discarded
		/// first.
		/// </summary>
		private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (m_state == eState.measureing)
			{
				BranelorMessageBox.Show("Please cancel the measurement first!", "Measurement underway");
				e.Cancel = true;
			}
			else if (m_state == eState.measured)
			{
				if (CheckDiscardMeasurement() != DialogResult.Yes)
					e.Cancel = true;
			}
		}

		/// <summary>
		/// Display text for a kOhm value: 0 → "&lt;1", 12000 → "&gt;10000", 250 → "250"; debug mode
		/// returns the raw number.
		/// </summary>
		private string GetStringBorder(int value)
		{
			if (debug)
				return value.ToString();
			else
			{
				if (value < 1)
					return "<1";
				else if (value > 10000)
					return ">10000";
				else
					return value.ToString();
			}
		}


		/// <summary>
		/// "first" selects combo index 0 and "last" the last index, and with no radio checked the
		/// combo's own choice is used. Then colours and list are rebuilt for the mode.
		/// </summary>
		private void HandleComparisonChecked()
		{
			if (rbNone.Checked)
			{
				MEAUnitsControl.SetSideLabel(0, "");
				SetLastValues(-1);
			}
			else if (rbAbsValues.Checked)
			{
				MEAUnitsControl.SetSideLabel(0, "");
				SetLastValues(-1);
			}
			else if (rbOutliers.Checked)
			{
				MEAUnitsControl.SetSideLabel(0, "");
				SetLastValues(-1);
			}
			else if (rbFirst.Checked)
			{
				cbCompare.SelectedIndex = 0;
				SetDateComparision();
			}
			else if (rbLast.Checked)
			{
				cbCompare.SelectedIndex = cbCompare.Items.Count-1;
				SetDateComparision();
			}
			else
				SetDateComparision();

			UpdateColors(mMultiplexPlateCount);
			UpdateListView();
		}

		/// <summary>
		/// Shows the chosen date on the legend and checks the matching radio when the index is the
		/// first or last; with a single item, index 0 checks "first". The calling handlers hold
		/// cbCompareFlag, so these radio changes do not fire a new round.
		/// </summary>
		private void SetDateComparision()
		{
			MEAUnitsControl.SetSideLabel(0, (string)cbCompare.SelectedItem + " [KOhm]");
			int index = cbCompare.SelectedIndex;
			if (index == 0)
				rbFirst.Checked = true;
			else if (index == cbCompare.Items.Count-1)
				rbLast.Checked = true;

			SetLastValues(index);
		}

		/// <summary>
		/// Reads the stored measurement at index into LastImpedances and puts its values in the
		/// grid's side labels, clearing the rest up to maxchannels; -1 only clears.
		/// </summary>
		private void SetLastValues(int index)
		{
			LastImpedances.Clear();
			if (index >= 0)
			{
				MeaDbEntry entry = MeaDb.GetEntry(tbMea_ID.Text);
				ImpedanceValue[] Imp;
	
				entry.ReadMeasurement(index, out LastImpedanceSampleTime, out Imp, out LastImpedanceSampleComment);
				for (int i = 0; i < Imp.Length; i++)
				{
					ImpedanceValue imp = Imp[i];
					LastImpedances.Add(imp);

					string impedanceString = GetStringBorder((int)Math.Round(imp.impedance / 1000.0));
					MEAControl.SetSideLabel(i, impedanceString);
				}
				for (int i = Imp.Length;i<maxchannels;i++)
					MEAControl.SetSideLabel(i, "");

			}
			else
			{
                for (int i = 0; i < maxchannels; i++)
                    MEAControl.SetSideLabel(i, "");
			}
		}
		
		/// <summary>
		/// Fires for both the unchecked and the checked button of a click. Clearing the combo first
		/// makes HandleComparisonChecked decide by the radios.
		/// </summary>
		private void rbComparison_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!cbCompareFlag)
			{
				cbCompareFlag = true;
				cbCompare.SelectedIndex = -1;
				HandleComparisonChecked();
				cbCompareFlag = false;
			}
		}

		/// <summary>
		/// A combo choice unchecks every radio, so HandleComparisonChecked falls through to its
		/// combo branch.
		/// </summary>
		private void cbCompare_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!cbCompareFlag)
			{
				cbCompareFlag = true;
				rbNone.Checked = false;
				rbAbsValues.Checked = false;
				rbOutliers.Checked = false;
				rbFirst.Checked = false;
				rbLast.Checked = false;
				HandleComparisonChecked();
				cbCompareFlag = false;
			}
		}

		/// <summary>
		/// Hands copies of the settings to the dialog; Ranges is cloned so edits reach the live
		/// ranges only through OnApplyPreferences. For multiwell devices the test frequency and
		/// amplitude page is filled from the device, and once the dialog closes, whatever it
		/// returns, the values it holds are sent back.
		/// </summary>
		private void btPreferences_Click(object sender, System.EventArgs e)
		{
			Preferences dlg = new Preferences(MeaLayout);
			dlg.OnApply += new Preferences.ApplyEvent(OnApplyPreferences);

			dlg.DatabasePath = m_databasepath;
			dlg.SQL_Config_Show = m_cylelorConfig;
			dlg.SQL_DataSource = m_sqlDataSource;
			dlg.SQL_InitialCatalog = m_sqlInitialCatalog;
			dlg.SQL_UserID = m_sqlUserId;
			dlg.SQL_Password = m_sqlPassword;
			dlg.ExportDirection = m_exportdirection;
			dlg.ExportValues = m_exportvalues;
			dlg.ExportPattern = m_exportpattern;
			dlg.LowBadColor		= colorFlow.LowBadColor;
			dlg.GoodColor		= colorFlow.GoodColor;
			dlg.HighBadColor	= colorFlow.HighBadColor;
			dlg.Ranges = Ranges.Clone();

			if ((Adaptercode & MEA_TYPE_MASK) != MEA_TYPE_MULTIWELL_ICC)
				dlg.RemoveImpedanceTestFreqPage();
			else
			{
				dlg.AddImpedanceTestFreqPage();
                dlg.ImpedanceTestFrequency_Hz = impedancedevice.GetImpedanceTestFrequency();
                CGenericDevelopDeviceNet MEAAdapter = new CGenericDevelopDeviceNet();
				if (MEAAdapter.Connect(usblist.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_HID_INTERFACE) == 0)
				{
					// The first two bytes of the four read are taken as a UInt16 amplitude in mV.
					UInt16 val = BitConverter.ToUInt16(MEAAdapter.GetBuffer<byte>(0, 14, 4), 0);
					dlg.ImpedanceTestAmplitude_mV = val;
					MEAAdapter.Disconnect();
				}
			}

			dlg.ShowDialog();

			if ((Adaptercode & MEA_TYPE_MASK) == MEA_TYPE_MULTIWELL_ICC)
			{
				impedancedevice.SetImpedanceTestFrequency(dlg.ImpedanceTestFrequency_Hz);
				mImpedanceTestFrequency_Hz = dlg.ImpedanceTestFrequency_Hz;

				CGenericDevelopDeviceNet devADC = new CGenericDevelopDeviceNet();
				int[] outbuffer = new int[2];
				if (devADC.Connect(usblist.GetUsbListEntry(0), DeviceInterfaceTypeNet.BRANELOR_USB_HID_INTERFACE) == 0)
				{
					// The amplitude is written back as an Int32 at the location it was read from.
					devADC.SetBuffer<Int32>((Int32)((UInt16)dlg.ImpedanceTestAmplitude_mV), 14, outbuffer);
					devADC.Disconnect();
				}
			}
		}

		/// <summary>
		/// A new database path needs CheckDiscardMeasurement; when refused, the dialog's path is
		/// set back. Export settings changed here reach the private ini only at the next export.
		/// </summary>
		private void OnApplyPreferences(Preferences dlg)
		{
			if (m_databasepath != dlg.DatabasePath)
			{
				if (CheckDiscardMeasurement() != DialogResult.Yes)
					dlg.DatabasePath = m_databasepath;
				else
				{
					m_databasepath = dlg.DatabasePath;
					MeaDb.SetPath(m_databasepath);
					EmptyView();
				}
			}

			m_sqlDataSource = dlg.SQL_DataSource;
			m_sqlInitialCatalog = dlg.SQL_InitialCatalog;
			m_sqlUserId = dlg.SQL_UserID;
			m_sqlPassword = dlg.SQL_Password;
			m_exportdirection = dlg.ExportDirection;
			m_exportvalues = dlg.ExportValues;
			m_exportpattern = dlg.ExportPattern;

			colorFlow.LowBadColor = dlg.LowBadColor;
			colorFlow.GoodColor = dlg.GoodColor;
			colorFlow.HighBadColor = dlg.HighBadColor;
			Ranges	= dlg.Ranges;

			SaveToIniFile();
			UpdateColors(mMultiplexPlateCount);
		}

		private void btHelp_Click(object sender, System.EventArgs e)
		{
			// The help file is the executable's path with a .chm extension.
			string fullpath = Path.ChangeExtension(Application.ExecutablePath, "chm");
			Help.ShowHelp(this, fullpath);
		}

		private void nudMux_ValueChanged(object sender, System.EventArgs e)
		{

		}

		private void toolStripMenuItem2_Click(object sender, System.EventArgs e)
		{
			MEAControl.SelectAll();
		}

		private void toolStripMenuItem3_Click(object sender, System.EventArgs e)
		{
			MEAControl.DeselectAll();
		}

		private void toolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			MEAControl.ToggleSelection();
		}

		/// <summary>
		/// A new SCU lists its headstages, then both indices go to the ME2100 device object; other
		/// device types only get the list refreshed.
		/// </summary>
		private void comboBox2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			QueryHeadstages();
			if (impedancedevice is CME2100ImpedanceDeviceNet)
			{
				(impedancedevice as CME2100ImpedanceDeviceNet).ScuIndexOnInterfaceBoard = (ushort) comboBox2.SelectedIndex;
				(impedancedevice as CME2100ImpedanceDeviceNet).HeadstageIndex = (ushort) comboBox1.SelectedIndex;
			}
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (impedancedevice is CME2100ImpedanceDeviceNet)
			{
				(impedancedevice as CME2100ImpedanceDeviceNet).HeadstageIndex = (ushort)comboBox1.SelectedIndex;
			}
		}
	}
}
