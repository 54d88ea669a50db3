// Stand-in for the USB device driver library (namespaces Branelor.Usb and
// Branelor.UsbUpdateNetDll) that the program talks to its measuring hardware through. A device is
// not rebuilt: it is simulated from one plain text file named by the environment variable
// MEA_IT_DEVICE_FILE (see README.md and the example device files beside this file). No variable
// or no file: no device. The file is the device's memory: what the program sets on the device is
// written back to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Branelor.Usb
{
	public enum DeviceEnumNet { BRANELOR_MEA_DEVICE }

	public enum DeviceInterfaceTypeNet { BRANELOR_USB_BULK_INTERFACE, BRANELOR_USB_HID_INTERFACE }

	public enum BranelorBusTypeEnumNet { BRANELOR_BUS_USB }

	public enum MultiwellPlateTypeEnumNet { PLATE_TYPE_NONE, PLATE_TYPE_24W700_4X288_FMA, PLATE_TYPE_24W700_4X288_FMB, PLATE_TYPE_96W700 }

	public enum PlateClampEnumNet { PLATE_CLAMP_OPEN, PLATE_CLAMP_CLOSED }

	public enum ElectrodeModeEnumNet { Floating, OutputDac }

	public enum DataModeEnumNet { Signed_32bit }

	public enum SampleSizeNet { SampleSize32Signed }

	public enum CFirmwareDestinationNet { DEST_SCU, DEST_SCU2, DEST_HS11, DEST_HS12, DEST_HS13, DEST_HS14, DEST_HS21, DEST_HS22, DEST_HS23, DEST_HS24 }

	public delegate void OnDeviceArrivalRemoval(CBranelorUsbListEntryNet entry);

	public delegate void OnChannelData(CBranelorUsbDacqNet dacq, int CbHandle, int numFrames);

	public delegate void OnError(string msg, int action);

	public class CUsbExceptionNet : Exception
	{
		public CUsbExceptionNet(string message) : base(message)
		{
		}
	}

	/// <summary>Reads and writes the "Key: value" lines of a device file.</summary>
	internal static class DeviceFile
	{
		public static string[] Lines(string path)
		{
			try
			{
				return File.ReadAllLines(path);
			}
			catch (IOException)
			{
				throw new CUsbExceptionNet("Device removed");
			}
		}

		public static IEnumerable<string> All(string path, string key)
		{
			return Lines(path).Where(l => l.StartsWith(key + ":")).Select(l => l.Substring(key.Length + 1).Trim());
		}

		public static string Get(string path, string key, string defaultValue)
		{
			return All(path, key).DefaultIfEmpty(defaultValue).First();
		}

		public static void Set(string path, string key, string value)
		{
			List<string> lines = Lines(path).Where(l => !l.StartsWith(key + ":")).ToList();
			lines.Add(key + ": " + value);
			File.WriteAllLines(path, lines);
		}

		public static uint Number(string text)
		{
			return text.StartsWith("0x") ? uint.Parse(text.Substring(2), NumberStyles.HexNumber) : uint.Parse(text);
		}
	}

	public class CBranelorUsbListEntryNet
	{
		internal readonly string Path;

		internal CBranelorUsbListEntryNet(string path)
		{
			Path = path;
		}

		public override bool Equals(object obj)
		{
			return obj is CBranelorUsbListEntryNet && ((CBranelorUsbListEntryNet)obj).Path == Path;
		}

		public override int GetHashCode()
		{
			return Path.GetHashCode();
		}
	}

	/// <summary>The devices present: the one device file, while it exists. DeviceArrival and
	/// DeviceRemoval are raised from a timer thread when the file appears or disappears.</summary>
	public class CBranelorUsbListNet
	{
		private Timer timer;
		private bool present;
		private OnDeviceArrivalRemoval arrival, removal;

		public CBranelorUsbListNet(DeviceEnumNet type)
		{
		}

		private static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("MEA_IT_DEVICE_FILE"); }
		}

		public int Count
		{
			get { return FilePath != null && File.Exists(FilePath) ? 1 : 0; }
		}

		public CBranelorUsbListEntryNet GetUsbListEntry(int index)
		{
			return index < Count ? new CBranelorUsbListEntryNet(FilePath) : null;
		}

		public event OnDeviceArrivalRemoval DeviceArrival
		{
			add { arrival += value; Watch(); }
			remove { arrival -= value; }
		}

		public event OnDeviceArrivalRemoval DeviceRemoval
		{
			add { removal += value; Watch(); }
			remove { removal -= value; }
		}

		private void Watch()
		{
			if (timer != null)
				return;
			present = Count > 0;
			timer = new Timer(delegate
			{
				bool now = Count > 0;
				if (now == present)
					return;
				present = now;
				OnDeviceArrivalRemoval handler = now ? arrival : removal;
				try
				{
					if (handler != null && FilePath != null)
						handler(new CBranelorUsbListEntryNet(FilePath));
				}
				catch (InvalidOperationException)
				{
					// The window that listened is gone.
				}
			}, null, 300, 300);
		}
	}

	public class DriverVersionNet
	{
		private readonly string version;

		internal DriverVersionNet(string version)
		{
			this.version = version;
		}

		public string GetVersionString(uint index)
		{
			return version;
		}
	}

	public class CBranelorUsbNet
	{
		private CBranelorUsbListEntryNet entry;

		public int Connect(CBranelorUsbListEntryNet entry)
		{
			return Connect(entry, DeviceInterfaceTypeNet.BRANELOR_USB_BULK_INTERFACE);
		}

		public int Connect(CBranelorUsbListEntryNet entry, DeviceInterfaceTypeNet type)
		{
			if (entry == null || !File.Exists(entry.Path))
				return 1;
			this.entry = entry;
			return 0;
		}

		public void Disconnect()
		{
			entry = null;
		}

		public bool IsConnected()
		{
			return entry != null;
		}

		public CBranelorUsbListEntryNet GetUsbListEntry()
		{
			return entry;
		}

		internal string DevicePath
		{
			get
			{
				if (entry == null)
					throw new CUsbExceptionNet("Device not connected");
				return entry.Path;
			}
		}

		internal string Get(string key, string defaultValue)
		{
			return DeviceFile.Get(DevicePath, key, defaultValue);
		}

		internal void Set(string key, string value)
		{
			DeviceFile.Set(DevicePath, key, value);
		}

		/// <summary>Field 1 (serial number) or 2 (firmware version) of a part's line
		/// "Destination: DEST SERIAL VERSION"; null where the device has no such part.</summary>
		internal string Destination(CFirmwareDestinationNet destination, int field)
		{
			return DeviceFile.All(DevicePath, "Destination").Select(l => l.Split(' ')).Where(v => v[0] == destination.ToString()).Select(v => v[field]).FirstOrDefault();
		}

		public string GetSerialNumber()
		{
			return Get("SerialNumber", "");
		}

		public DriverVersionNet GetVersion()
		{
			return new DriverVersionNet(Get("Firmware", "0.0.0"));
		}

		/// <summary>The impedance in Ohm and phase in degrees of the electrode on a device channel,
		/// from the lines "Channel: FIRST[-LAST] OHM DEGREES [PLATE]" of the plate switched in;
		/// false where no electrode is.</summary>
		internal bool GetElectrode(int channel, out double ohm, out double degrees)
		{
			string mux = Get("Mux", "0");
			foreach (string line in DeviceFile.All(DevicePath, "Channel"))
			{
				string[] v = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				string[] range = v[0].Split('-');
				if (channel >= int.Parse(range[0]) && channel <= int.Parse(range[range.Length - 1]) && (v.Length > 3 ? v[3] : "0") == mux)
				{
					ohm = double.Parse(v[1], CultureInfo.InvariantCulture);
					degrees = double.Parse(v[2], CultureInfo.InvariantCulture);
					return true;
				}
			}
			ohm = degrees = 0;
			return false;
		}

		/// <summary>One period of N samples of the measured sine, A sin(2 pi (i - shift) / N) with
		/// A = 0.106 / (gain / shunt) / Z and shift = -(phase - 7) N / 360: the inverse of the
		/// program's impedance computation.</summary>
		internal double[] Signal(int channel, int n, double gain, double shunt)
		{
			double[] signal = new double[n];
			double ohm, degrees;
			if (GetElectrode(channel, out ohm, out degrees))
			{
				double amplitude = 0.106 / (gain / shunt) / ohm;
				double shift = -(degrees - 7) * n / 360.0;
				for (int i = 0; i < n; i++)
					signal[i] = amplitude * Math.Sin(2 * Math.PI * (i - shift) / n);
			}
			return signal;
		}
	}

	/// <summary>The impedance measuring device: a measurement of one channel gives one period of
	/// GetArraySize() unsigned samples centred at 32768.</summary>
	public class CMeaImpedanceDeviceNet : CBranelorUsbNet
	{
		private const int Samples = 50;
		private ushort[] result;
		private DateTime ready;

		public virtual void StartMeasurement(ushort channel)
		{
			// Multiwell adapters scale the signal by 1.2135922330097086 in the program.
			double gain = (GetAdapterCode() & 0xFF00) == 0x0300 ? 5.035477225909819E-05 * 1.2135922330097086 : 5.035477225909819E-05;
			double[] signal = Signal(channel, Samples, gain, 100000);
			result = new ushort[Samples];
			for (int i = 0; i < Samples; i++)
				result[i] = (ushort)Math.Round(32768 - signal[i]);
			ready = DateTime.Now.AddMilliseconds(5);
		}

		public virtual ushort GetReady()
		{
			GetSerialNumber();
			return (ushort)(DateTime.Now >= ready ? 1 : 0);
		}

		public virtual ushort[] GetResult()
		{
			return result;
		}

		public virtual ushort GetArraySize()
		{
			return Samples;
		}

		public ushort GetAdapterCode()
		{
			return (ushort)DeviceFile.Number(Get("AdapterCode", "0"));
		}

		public uint GetImpedanceTestFrequency()
		{
			return DeviceFile.Number(Get("TestFrequency", "1000"));
		}

		public void SetImpedanceTestFrequency(uint frequency)
		{
			Set("TestFrequency", frequency.ToString());
		}
	}

	public class CMultiwellDeviceNet : CBranelorUsbNet
	{
		public MultiwellPlateTypeEnumNet GetPlateType()
		{
			return (MultiwellPlateTypeEnumNet)Enum.Parse(typeof(MultiwellPlateTypeEnumNet), Get("PlateType", "PLATE_TYPE_NONE"));
		}

		public bool IsPlateTypeValid()
		{
			return bool.Parse(Get("PlateTypeValid", "true"));
		}

		public PlateClampEnumNet GetPlateClampState()
		{
			return (PlateClampEnumNet)Enum.Parse(typeof(PlateClampEnumNet), Get("PlateClamp", "PLATE_CLAMP_CLOSED"));
		}

		/// <summary>Switches plate number plate of a multiplexed plate in.</summary>
		public void SetPlateMux(uint plate)
		{
			Set("Mux", plate.ToString());
		}
	}

	/// <summary>A device's buffer of bytes, kept in the device file as "Buffer: b0 b1 ...".</summary>
	public class CGenericDevelopDeviceNet : CBranelorUsbNet
	{
		private List<byte> Buffer()
		{
			return Get("Buffer", "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(byte.Parse).ToList();
		}

		public T[] GetBuffer<T>(int bank, int offset, int count)
		{
			List<byte> buffer = Buffer();
			while (buffer.Count < offset + count)
				buffer.Add(0);
			return buffer.GetRange(offset, count).Cast<T>().ToArray();
		}

		public void SetBuffer<T>(T value, int offset, int[] outbuffer)
		{
			List<byte> buffer = Buffer();
			byte[] bytes = BitConverter.GetBytes(Convert.ToInt32(value));
			while (buffer.Count < offset + bytes.Length)
				buffer.Add(0);
			for (int i = 0; i < bytes.Length; i++)
				buffer[offset + i] = bytes[i];
			Set("Buffer", string.Join(" ", buffer));
		}
	}

	/// <summary>Serial numbers of the parts of a device, from "Destination: DEST SERIAL VERSION".</summary>
	public class CBranelorUsbFactoryNet : CBranelorUsbNet
	{
		public string GetDestinationSerialNumber(CFirmwareDestinationNet destination)
		{
			return Destination(destination, 1) ?? "";
		}
	}

	/// <summary>Data acquisition: after StartDacq the frames of one block arrive through
	/// ChannelDataEvent from another thread, channel 0 carrying the reference sine and channel 1
	/// the signal of the electrode switched to OutputDac.</summary>
	public class CBranelorUsbDacqNet : CBranelorUsbNet
	{
		public event OnChannelData ChannelDataEvent;
		public event OnError ErrorEvent;

		private const int Period = 50;
		private uint channels;
		private int queueSize;
		private Dictionary<int, int[]> frames = new Dictionary<int, int[]>();

		public void SetSamplerate(int rate, int oversample, int index)
		{
		}

		public void SetNumberOfAnalogChannels(uint first, uint second, uint third, uint fourth, uint fifth)
		{
			channels = first + second + third + fourth + fifth;
		}

		public void EnableChecksum(bool enable, int index)
		{
		}

		public void EnableDigitalIn(bool enable, int index)
		{
		}

		public void EnableTimestamp(bool enable, int index)
		{
		}

		public void SetDataMode(DataModeEnumNet mode, int index)
		{
		}

		public int GetChannelsInBlock(int index)
		{
			return (int)channels + 2;
		}

		public void SetSelectedChannelsQueue(int channelsInBlock, int queueSize, int threshold, SampleSizeNet size, int inBlock)
		{
			this.queueSize = threshold / 2;
		}

		public void GetChannelLayout(ref int analog, ref int digital, ref int checksum, ref int timestamp, ref int inBlock, int index)
		{
			analog = (int)channels;
			digital = 0;
			checksum = 2;
			timestamp = 0;
			inBlock = (int)channels + 2;
		}

		public void ChannelBlock_SetCheckChecksum(uint checksum, uint timestamp)
		{
		}

		public void WriteRegister(uint address, uint value)
		{
			Set("Register 0x" + address.ToString("X4"), "0x" + value.ToString("X8"));
		}

		public void StartDacq()
		{
			int electrode = int.Parse(Get("OutputDac", "-1"));
			double[] signal = Signal(electrode, Period, 3.8147554741741054E-05, 220000);
			int count = queueSize;
			Dictionary<int, int[]> block = new Dictionary<int, int[]>();
			for (int channel = 0; channel < channels; channel++)
				block[channel] = new int[count];
			for (int i = 0; i < count; i++)
			{
				block[0][i] = (int)Math.Round(1000 * Math.Sin(2 * Math.PI * i / Period));
				block[1][i] = -(int)Math.Round(signal[i % Period]);
			}
			lock (frames)
				frames = block;
			new Thread(delegate ()
			{
				Thread.Sleep(count / Period);
				OnChannelData handler = ChannelDataEvent;
				if (handler != null)
					handler(this, 0, count);
			}) { IsBackground = true }.Start();
		}

		public void StopDacq()
		{
		}

		public Dictionary<int, int[]> ChannelBlock_ReadFramesDictI32(int handle, int numFrames, out int numRead)
		{
			lock (frames)
			{
				Dictionary<int, int[]> block = frames;
				frames = new Dictionary<int, int[]>();
				numRead = block.Count > 0 ? block[0].Length : 0;
				return block;
			}
		}
	}

	public class CMeaDeviceNet : CBranelorUsbDacqNet
	{
		public CMeaDeviceNet(BranelorBusTypeEnumNet bus)
		{
		}

		public string SerialNumber
		{
			get { return GetSerialNumber(); }
		}

		public uint GetFirmwareVersion(CFirmwareDestinationNet destination)
		{
			string version = Destination(destination, 2);
			if (version == null)
				throw new CUsbExceptionNet("No such destination");
			return DeviceFile.Number(version);
		}
	}

	/// <summary>The stimulus generator that switches electrodes; the one set to OutputDac is
	/// remembered in the device file.</summary>
	public class CStg200xDownloadNet : CBranelorUsbNet
	{
		public void SetEnableAmplifierProtectionSwitch(uint electrode, bool enable)
		{
		}

		public void SetElectrodeMode(uint electrode, ElectrodeModeEnumNet mode)
		{
			if (mode == ElectrodeModeEnumNet.OutputDac)
				Set("OutputDac", electrode.ToString());
			else if (Get("OutputDac", "-1") == electrode.ToString())
				Set("OutputDac", "-1");
		}

		public void SetElectrodeEnable(uint electrode, int index, bool enable)
		{
		}
	}
}

namespace Branelor.UsbUpdateNetDll
{
	using Branelor.Usb;

	/// <summary>Compares the device's firmware version with the one the firmware folder's
	/// Firmware.ini names ("Version=1.2.0") and updates the device to it.</summary>
	public class CheckForFirmwareUpdate
	{
		private readonly CBranelorUsbNet device;
		private string path;
		private Version newFirmware;

		public CheckForFirmwareUpdate(CBranelorUsbNet device)
		{
			this.device = device;
		}

		public void SetFirmwarePath(string path)
		{
			this.path = path;
		}

		public void GetNewFirmwareFromIniFile()
		{
			string line = File.ReadAllLines(System.IO.Path.Combine(path, "Firmware.ini")).First(l => l.StartsWith("Version="));
			newFirmware = new Version(line.Substring("Version=".Length).Trim());
		}

		public bool CheckFirmwareUpdateNeeded()
		{
			return new Version(device.GetVersion().GetVersionString(0)) < newFirmware;
		}

		public void DoFirmwareUpdate(bool force)
		{
			device.Set("Firmware", newFirmware.ToString());
		}
	}
}
