/*
 * Prints the header and channel counts of the one recording file named as the argument, then the
 * layout's own counts. It exits with 2 for a wrong argument count, 1 when opening fails, printing
 * the open result, and 0 after closing and disposing the file.
 */
using System;
using AldaTix;

namespace AldaTixExample
{
	/// <summary>
	/// Opens the recording file named on the command line and prints its header and layout.
	/// </summary>
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.WriteLine("usage: AldaTixExample.exe RECORDINGFILE");
				return 2;
			}
			CValneToFileNet file = new CValneToFileNet();
			FileOpenResultNet result = file.OpenFile(args[0]);
			if (result != FileOpenResultNet.OK)
			{
				Console.WriteLine("Cannot open " + args[0] + ": " + result);
				return 1;
			}
			Console.WriteLine("Data source:        " + file.GetDataSourceName());
			Console.WriteLine("Voltage range:      " + file.GetVoltageRange());
			Console.WriteLine("Electrode channels: " + file.GetElectrodeChannels());
			Console.WriteLine("Analog channels:    " + file.GetAnalogChannels());
			Console.WriteLine("Digital channels:   " + file.GetDigitalChannels());
			Console.WriteLine("Total channels:     " + file.GetTotalChannels());
			CMC_LayoutNet layout = file.GetLayout();
			Console.WriteLine("Layout:             " + layout.GetCount() + " channels, " + layout.GetAnalogChannelCount()
				+ " analog, " + layout.GetDigitalChannelCount() + " digital");
			file.CloseFile();
			file.Dispose();
			return 0;
		}
	}
}
