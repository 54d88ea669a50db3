/*
 * Exercises the AldaTix wrapper types on data the test builds itself. A recording text file is
 * opened and its header and channel counts read back. A folder of two layout files is loaded as
 * the available MEA types, which are then placed, moved, changed and removed in a configuration.
 * Chunk, event, channel and stream structs built on the stack are read through their wrappers. The
 * Write helper makes every temp file, LayoutFolder makes the folder that both layout tests share,
 * and the assembly attribute runs the tests one at a time.
 */
using System;
using System.IO;
using AldaTix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MEA_IT.Tests
{
	/// <summary>
	/// Unsafe because the struct tests hand stackalloc buffers and the addresses of locals to the
	/// wrappers; those locals must outlive every wrapper call, which holds as long as each stays
	/// inside its test method.
	/// </summary>
	public unsafe class AldaTixTests
	{
		static string Write(params string[] lines)
		{
			// GetTempFileName already creates an empty file with a unique name, and WriteAllLines
			// then overwrites it with the given lines.
			string path = Path.GetTempFileName();
			File.WriteAllLines(path, lines);
			return path;
		}

		[Fact]
		public void OpenFileReadsHeaderAndLayout()
		{
			CValneToFileNet file = new CValneToFileNet();
			// The recording is a header line, then Key: value lines, then "Data:" followed by the
			// samples.
			string path = Write("AldaTix stand-in recording", "DataSourceName: Rig 2", "VoltageRange: 4096",
				"ElectrodeChannels: 60", "AnalogChannels: 4", "DigitalChannels: 1", "Data:", "1 2 3");
			Assert.Equal(FileOpenResultNet.OK, file.OpenFile(path));
			Assert.Equal("Rig 2", file.GetDataSourceName());
			Assert.Equal(4096, file.GetVoltageRange());
			Assert.Equal(60, file.GetElectrodeChannels());
			// 65 is 60 electrode channels plus 4 analog channels plus 1 digital channel; the
			// layout reports the same count as an unsigned value.
			Assert.Equal(65, file.GetTotalChannels());
			CMC_LayoutNet layout = file.GetLayout();
			Assert.Equal(65u, layout.GetCount());
			Assert.Equal(4, layout.GetAnalogChannelCount());
			Assert.Equal(1, layout.GetDigitalChannelCount());
			file.Dispose();
		}

		[Fact]
		public void OpenFileErrorResults()
		{
			CValneToFileNet file = new CValneToFileNet();
			// One instance is reused across four failed opens: a missing path, a first line that
			// is not the header, a VoltageRange that is not a number, and nothing after "Data:".
			Assert.Equal(FileOpenResultNet.FILE_OPEN_FAILED, file.OpenFile("/nonexistent/recording.txt"));
			Assert.Equal(FileOpenResultNet.WRONG_FILEFORMAT, file.OpenFile(Write("something else")));
			Assert.Equal(FileOpenResultNet.forWRONG_HEADER, file.OpenFile(Write("AldaTix stand-in recording", "DataSourceName: x", "VoltageRange: many", "Data:", "1")));
			Assert.Equal(FileOpenResultNet.forNO_DATA, file.OpenFile(Write("AldaTix stand-in recording", "DataSourceName: x", "VoltageRange: 1",
				"ElectrodeChannels: 1", "AnalogChannels: 0", "DigitalChannels: 0", "Data:")));
		}

		static string LayoutFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			// The first line of each file names the type and the second lists its offsets; each
			// row after that describes one channel. The third column is the name and the next two
			// are its relative X and Y. Then come the display point and the display extent, and
			// the second column marks a row as analog.
			File.WriteAllLines(Path.Combine(dir, "a.txt"), new[] { "Type: Two", "Offsets: 0 10", "0 0 A1 0 0 0 0 1 1", "1 0 A2 200 0 1 0 2 1", "2 1 An 0 0 0 0 1 1" });
			File.WriteAllLines(Path.Combine(dir, "b.txt"), new[] { "Type: One", "Offsets: 0 5", "0 0 B1 0 300 0 3 1 1" });
			return dir;
		}

		[Fact]
		public void LayoutLoadsTypesAndAnswersChannelQueries()
		{
			CMC_LayoutNet layout = new CMC_LayoutNet();
			CMC_LayoutNet.CConfigurationNet config = layout.GetMeaConfig();
			CMC_LayoutNet.CAvailTypesNet avail = config.GetAvail();
			avail.LoadAvail(LayoutFolder());
			// The names come from the Type: lines, not from the file names; a.txt's type is listed
			// first.
			Assert.Equal(new[] { "Two", "One" }, avail.GetAvailTypes());
			Assert.Equal(2, config.GetAvail().Length);
			Assert.Equal("A2", avail.m_types[0].m_channels[1].name);
			Assert.Equal(1, avail.GetAvailTypeIndex("One"));
			// The second offset of type 0 ("Offsets: 0 10") is 10; GetAvailOffsetIndex does the
			// reverse lookup, so offset 5 is index 1 of type One.
			Assert.Equal(10, avail.GetAvailOffsetAsInt(0, 1));
			Assert.Equal(1, avail.GetAvailOffsetIndex(1, 5));

			// AddNewType takes a type index and an offset index. Type Two at offset 0 covers
			// channels 0 to 2, and type One at offset index 1 (offset 5) puts B1 at channel 5.
			// Channel 7 is covered by neither, so its name is empty.
			config.AddNewType(0, 0);
			config.AddNewType(1, 1);
			Assert.Equal(2, layout.GetNumberOfConfigMEAs());
			Assert.Equal("A2", layout.GetElectrodeName(1));
			Assert.Equal("B1", layout.GetElectrodeName(5));
			Assert.Equal("", layout.GetElectrodeName(7));
			Assert.Equal(1, layout.GetMeaNumber(5));
			Assert.Equal(MeaSubTypeNet.AnalogChannels, layout.GetMeaSubType(2));
			Assert.Equal(200, layout.GetRelativeChannelPosX(0, 1));
			Assert.Equal(300, layout.GetRelativeChannelPosY(1, 5));
			int x = 0, y = 0;
			// Channel 5 is B1, whose display point columns are 0 and 3; A2's extent columns are 2
			// and 1.
			layout.GetElectrodeDisplayPoint(5, ref x, ref y);
			Assert.Equal(new[] { 0, 3 }, new[] { x, y });
			layout.GetElectrodeDisplayExtend(1, ref x, ref y);
			Assert.Equal(new[] { 2, 1 }, new[] { x, y });
			int dx, dy;
			// (3, 1) is the furthest edge of type Two's electrode rows: A2 starts at x 1 with
			// width 2, and every row starts at y 0 with height 1. The analog row An is left out by
			// the subtype argument.
			layout.GetMaxDisplayExtend(0, MeaSubTypeNet.ElectrodeChannels, out dx, out dy);
			Assert.Equal(new[] { 3, 1 }, new[] { dx, dy });
			// The count becomes 64, the total passed, which equals 60 electrodes plus 4 analog
			// plus 0 digital channels.
			layout.InitLayoutIfNeeded(MeaSourceTypeNet.MeaLayout, 64, 60, 4, 0);
			Assert.Equal(64u, layout.GetCount());
			layout.Dispose();
		}

		[Fact]
		public void ConfigurationChangesMovesAndRemovesTypes()
		{
			CMC_LayoutNet layout = new CMC_LayoutNet();
			CMC_LayoutNet.CConfigurationNet config = layout.GetMeaConfig();
			config.GetAvail().LoadAvail(LayoutFolder());
			config.AddNewType(0, 0);
			config.AddNewType(1, 0);
			// Offset index 1 of type One is 5, so B1 moves from channel 0 to channel 5.
			config.ChangeTypeOffset(1, 1);
			Assert.Equal(5, config.GetSelectedOffsetAsInt(1));
			Assert.Equal("B1", layout.GetElectrodeName(5));
			// Moving MEA 1 up by one makes it MEA 0, and it keeps its type and offset indices;
			// channel 5 now belongs to MEA 0.
			config.MoveType(1, -1);
			Assert.Equal(1, config.GetSelectedTypeIndex(0));
			Assert.Equal(1, config.GetSelectedOffsetIndex(0));
			Assert.Equal(0, layout.GetMeaNumber(5));
			config.ChangeType(1, 1);
			// Index 0 is now the B1 MEA at offset 5, so removing it leaves only the changed type;
			// nothing covers channel 5 after that.
			config.RemoveType(0);
			Assert.Equal(1, config.GetNumberOfLayouts());
			Assert.Equal(1, config.GetSelectedTypeIndex(0));
			Assert.Equal("", layout.GetElectrodeName(5));
			config.RemoveAll();
			Assert.Equal(0, config.GetNumberOfLayouts());
		}

		static CMCSATimeStamp Time(short second)
		{
			// Only the seconds vary; the sub-second parts (7 ms, 250 µs, 750 ns) are fixed so that
			// the tick arithmetic below can be checked.
			return new CMCSATimeStamp { year = 2024, month = 3, day = 5, hour = 10, minute = 20, second = second, millisecond = 7, microsecond = 250, nanosecond = 750 };
		}

		[Fact]
		public void ChunkReturnsSamplesAndTimeRange()
		{
			short* data = stackalloc short[] { 5, -3, 7 };
			CMCSATimeStamp from = Time(1), to = Time(2);
			CMCSAChunk chunk = new CMCSAChunk { size = 3, data = data, from = &from, to = &to };
			CMC_ChunkNet wrapper = new CMC_ChunkNet(&chunk);
			Assert.False(wrapper.IsNull());
			short[] samples = new short[wrapper.GetSize()];
			Assert.Equal(3, wrapper.ReadData(samples));
			Assert.Equal(new short[] { 5, -3, 7 }, samples);
			// The GMT value is built from the fields down to milliseconds, with the UTC kind.
			Assert.Equal(new DateTime(2024, 3, 5, 10, 20, 1, 7, DateTimeKind.Utc), wrapper.GetTimeStampFrom().GetGmtDateTime());
			// The local ticks add the part below a millisecond, at 100 ns a tick: 250 µs is 2500
			// ticks and 750 ns is 7.5 ticks, truncated to 7, giving 2507.
			Assert.Equal(new DateTime(2024, 3, 5, 10, 20, 2, 7).Ticks + 2507, wrapper.GetTimeStampTo().GetLocalDateTimeTicks());
			// A null chunk pointer gives a wrapper that reports IsNull.
			Assert.True(new CMC_ChunkNet(null).IsNull());
		}

		[Fact]
		public void EventsReturnSpikesTriggersAndTimes()
		{
			short* ad = stackalloc short[] { 1, 2, 3, 4 };
			CMCSAEventRecord* records = stackalloc CMCSAEventRecord[2];
			records[0] = new CMCSAEventRecord { time = Time(3), secondFromStart = 12, millisecondFromStart = 5, microsecondFromStart = 6, nanosecondFromStart = 7, channel = 4, unitID = 1, hwid = 9, preEvent = 1, count = 4, data = ad };
			// The second record points two samples further into the same buffer, so its first AD
			// value is 3.
			records[1] = new CMCSAEventRecord { time = Time(4), secondFromStart = 13, count = 2, data = ad + 2 };
			CMCSAEvtSpike spikes = new CMCSAEvtSpike { list = new CMCSAEvent { count = 2, records = records } };
			// The spike wrapper starts on the first record of the list; Next steps through the
			// records in order.
			CMC_EvtSpikeNet spike = new CMC_EvtSpikeNet(&spikes);
			Assert.False(spike.IsNull());
			Assert.Equal(new short[] { 3, 3, 12, 5, 6, 7 }, new short[] { spike.GetSecond(), spike.GetMonth(), (short)spike.GetSecondFromStart(), spike.GetMillisecondFromStart(), spike.GetMicrosecondFromStart(), spike.GetNanosecondFromStart() });
			Assert.Equal(new short[] { 4, 1, 9 }, new[] { spike.GetChannel(), spike.GetUnitID(), spike.GetHWID() });
			Assert.Equal(1, spike.GetPreEvent());
			short[] data = new short[spike.GetCount()];
			// GetADDataArray copies the current record's count samples into the array and returns
			// how many it copied.
			Assert.Equal(4, spike.GetADDataArray(data));
			Assert.Equal(new short[] { 1, 2, 3, 4 }, data);
			Assert.True(spike.Next());
			Assert.Equal(3, spike.GetADData(0));
			Assert.Equal(4, spike.GetTimeStamp().GetGmtDateTime().Second);
			// Next returns false once it is past the last of the two records.
			Assert.False(spike.Next());

			// The trigger list shares the same records and starts again at the first one, whose
			// time has second 3.
			CMCSAEvtTrigger triggers = new CMCSAEvtTrigger { list = new CMCSAEvent { count = 2, records = records } };
			CMC_EvtTriggerNet trigger = new CMC_EvtTriggerNet(&triggers);
			Assert.Equal(3, trigger.GetTimeStamp().GetGmtDateTime().Second);
			// The parameterless constructor wraps no struct.
			Assert.True(new CMC_EvtTriggerNet().IsNull());

			CMCSAInfoSpike info = new CMCSAInfoSpike { preTrigger_us = 1000, postTrigger_us = 2000 };
			CMC_InfoSpikeNet infoSpike = new CMC_InfoSpikeNet(&info);
			Assert.Equal(new[] { 1000, 2000 }, new[] { infoSpike.GetPreTrigger_us(), infoSpike.GetPostTrigger_us() });
		}

		[Fact]
		public void ChannelIdAndStreamBufferId()
		{
			CMCSAChannel channel = new CMCSAChannel();
			// SetChID writes through the pointer into the local struct, which is why the struct
			// itself shows 17.
			new CMC_ChannelNet(&channel).SetChID(17);
			Assert.Equal(17, channel.chID);
			// GetBufferID reads the bytes up to the zero terminator.
			sbyte* id = stackalloc sbyte[] { (sbyte)'E', (sbyte)'l', (sbyte)'1', 0 };
			CMCSAStream stream = new CMCSAStream { bufferID = id };
			Assert.Equal("El1", new CValneToNet(&stream).GetBufferID());
		}
	}
}
