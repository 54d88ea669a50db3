// Stand-in for the native half of AldaTix (the recording-file and MEA-layout library that the
// wrapper in AldaTix was written over). It can't be had, so this small replacement keeps its
// objects in unmanaged memory with the sizes and byte offsets the wrapper reads, reads layout
// files and recording files in plain text formats of its own (see README.md), and answers the
// wrapper's calls from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace AldaTix
{
	public enum MeaSourceType { PlainLayout, MeaLayout, DoubleMeaLayout, DefinedLayout, unknownSourceType }

	/// <summary>Native layout object, 136 bytes: channel counts (analog at +16, digital at +20) and
	/// the three configurations.</summary>
	[StructLayout(LayoutKind.Explicit, Size = 136)]
	public unsafe struct CMCLayout
	{
		[FieldOffset(0)] public int total;
		[FieldOffset(4)] public int electrodes;
		[FieldOffset(8)] public MeaSourceType source;
		[FieldOffset(16)] public int analog;
		[FieldOffset(20)] public int digital;
		[FieldOffset(24)] public CConfiguration* mea;
		[FieldOffset(32)] public CConfiguration* ampl;
		[FieldOffset(40)] public CConfiguration* hw;

		/// <summary>One channel record at the offsets CChannelLayoutNet reads.</summary>
		[StructLayout(LayoutKind.Explicit, Size = 1368)]
		public unsafe struct CChannelLayout
		{
			[FieldOffset(0)] public int hwid;
			[FieldOffset(4)] public int subtype;
			[FieldOffset(20)] public fixed sbyte name[257];
			[FieldOffset(536)] public int meanumber;
			[FieldOffset(804)] public int x;
			[FieldOffset(808)] public int y;
			[FieldOffset(828)] public int dx;
			[FieldOffset(832)] public int dy;
			[FieldOffset(836)] public int dxextend;
			[FieldOffset(840)] public int dyextend;
		}

		/// <summary>A loaded MEA type: its name, offsets and channels.</summary>
		public unsafe struct CType
		{
			public fixed sbyte name[256];
			public int offsetCount;
			public int* offsets;
			public int channelCount;
			public CChannelLayout* channels;
		}

		/// <summary>The available types: a begin/end vector of CType pointers at byte offset 4,
		/// each pointer-sized.</summary>
		[StructLayout(LayoutKind.Sequential, Size = 24)]
		public struct CAvailTypes
		{
		}

		/// <summary>The selected types with their offset indices, at most 64.</summary>
		public unsafe struct CConfiguration
		{
			public CAvailTypes* avail;
			public int count;
			public fixed int selected[128];
		}
	}

	/// <summary>Native recording file object, 904 bytes, with its layout pointer at +896.</summary>
	[StructLayout(LayoutKind.Explicit, Size = 904)]
	public unsafe struct CMCSAStreamFile
	{
		[FieldOffset(0)] public fixed sbyte dataSourceName[256];
		[FieldOffset(256)] public int voltageRange;
		[FieldOffset(260)] public short electrodes;
		[FieldOffset(262)] public short analog;
		[FieldOffset(264)] public short digital;
		[FieldOffset(896)] public CMCLayout* layout;
	}

	public enum FileOpenResult { OK, FILE_OPEN_FAILED, WRONG_FILEFORMAT, forWRONG_HEADER, forNO_DATA }

	public unsafe struct CMCSAStream { public sbyte* bufferID; }

	public struct CMCSAChannel { public int chID; }

	public struct CMCSATimeStamp
	{
		public short year, month, day, hour, minute, second, millisecond, microsecond, nanosecond;
	}

	public unsafe struct CMCSAChunk
	{
		public int size;
		public short* data;
		public CMCSATimeStamp* from;
		public CMCSATimeStamp* to;
	}

	/// <summary>One event of an event list: its time, its offset from start and, for spikes, the
	/// AD data.</summary>
	public unsafe struct CMCSAEventRecord
	{
		public CMCSATimeStamp time;
		public int secondFromStart;
		public short millisecondFromStart, microsecondFromStart, nanosecondFromStart;
		public short channel, unitID, hwid;
		public int preEvent;
		public int count;
		public short* data;
	}

	/// <summary>An event list with a cursor that Next advances.</summary>
	public unsafe struct CMCSAEvent
	{
		public int count;
		public int cursor;
		public CMCSAEventRecord* records;
	}

	public struct CMCSAEvtSpike { public CMCSAEvent list; }

	public struct CMCSAEvtTrigger { public CMCSAEvent list; }

	public struct CMCSAInfoSpike { public int preTrigger_us; public int postTrigger_us; }

	public static unsafe class Native
	{
		public static void* @new(uint size) { return (void*)Marshal.AllocHGlobal((int)size); }

		public static void delete(void* p, uint size) { Marshal.FreeHGlobal((IntPtr)p); }

		public static void* NewArray(uint size) { return @new(size); }

		public static void DeleteArray(void* p) { Marshal.FreeHGlobal((IntPtr)p); }

		static T* Zeroed<T>() where T : unmanaged
		{
			T* p = (T*)@new((uint)sizeof(T));
			*p = default(T);
			return p;
		}

		static void CopyString(string s, sbyte* dest, int size)
		{
			int i = 0;
			for (; i < s.Length && i < size - 1; i++)
				dest[i] = (sbyte)s[i];
			dest[i] = 0;
		}

		// Channel, stream, chunk, time stamp

		public static void ChannelSetChID(CMCSAChannel* c, int id) { c->chID = id; }

		public static sbyte* StreamGetBufferID(CMCSAStream* s) { return s->bufferID; }

		public static int ChunkGetSize(CMCSAChunk* c) { return c->size; }

		public static CMCSATimeStamp* ChunkGetTimeStampFrom(CMCSAChunk* c) { return c->from; }

		public static CMCSATimeStamp* ChunkGetTimeStampTo(CMCSAChunk* c) { return c->to; }

		public static int ChunkReadData(CMCSAChunk* c, short* dest)
		{
			for (int i = 0; i < c->size; i++)
				dest[i] = c->data[i];
			return c->size;
		}

		public static CMCSATimeStamp* TimeStampCopy(CMCSATimeStamp* t)
		{
			CMCSATimeStamp* copy = Zeroed<CMCSATimeStamp>();
			*copy = *t;
			return copy;
		}

		public static short TimeStampGetYear(CMCSATimeStamp* t) { return t->year; }
		public static short TimeStampGetMonth(CMCSATimeStamp* t) { return t->month; }
		public static short TimeStampGetDay(CMCSATimeStamp* t) { return t->day; }
		public static short TimeStampGetHour(CMCSATimeStamp* t) { return t->hour; }
		public static short TimeStampGetMinute(CMCSATimeStamp* t) { return t->minute; }
		public static short TimeStampGetSecond(CMCSATimeStamp* t) { return t->second; }
		public static short TimeStampGetMillisecond(CMCSATimeStamp* t) { return t->millisecond; }
		public static short TimeStampGetMicrosecond(CMCSATimeStamp* t) { return t->microsecond; }
		public static short TimeStampGetNanosecond(CMCSATimeStamp* t) { return t->nanosecond; }

		// Events: the getters read the record under the cursor

		static CMCSAEventRecord* Current(CMCSAEvent* e) { return e->records + e->cursor; }

		public static short EventGetYear(CMCSAEvent* e) { return Current(e)->time.year; }
		public static short EventGetMonth(CMCSAEvent* e) { return Current(e)->time.month; }
		public static short EventGetDay(CMCSAEvent* e) { return Current(e)->time.day; }
		public static short EventGetHour(CMCSAEvent* e) { return Current(e)->time.hour; }
		public static short EventGetMinute(CMCSAEvent* e) { return Current(e)->time.minute; }
		public static short EventGetSecond(CMCSAEvent* e) { return Current(e)->time.second; }
		public static short EventGetMillisecond(CMCSAEvent* e) { return Current(e)->time.millisecond; }
		public static short EventGetMicrosecond(CMCSAEvent* e) { return Current(e)->time.microsecond; }
		public static short EventGetNanosecond(CMCSAEvent* e) { return Current(e)->time.nanosecond; }
		public static int EventGetSecondFromStart(CMCSAEvent* e) { return Current(e)->secondFromStart; }
		public static short EventGetMillisecondFromStart(CMCSAEvent* e) { return Current(e)->millisecondFromStart; }
		public static short EventGetMicrosecondFromStart(CMCSAEvent* e) { return Current(e)->microsecondFromStart; }
		public static short EventGetNanosecondFromStart(CMCSAEvent* e) { return Current(e)->nanosecondFromStart; }
		public static CMCSATimeStamp* EventGetTimeStamp(CMCSAEvent* e) { return &Current(e)->time; }

		public static bool EventNext(CMCSAEvent* e)
		{
			if (e->cursor + 1 >= e->count)
				return false;
			e->cursor++;
			return true;
		}

		public static int SpikeGetCount(CMCSAEvtSpike* s) { return Current(&s->list)->count; }
		public static int SpikeGetPreEvent(CMCSAEvtSpike* s) { return Current(&s->list)->preEvent; }
		public static short SpikeGetChannel(CMCSAEvtSpike* s) { return Current(&s->list)->channel; }
		public static short SpikeGetUnitID(CMCSAEvtSpike* s) { return Current(&s->list)->unitID; }
		public static short SpikeGetHWID(CMCSAEvtSpike* s) { return Current(&s->list)->hwid; }
		public static short SpikeGetADData(CMCSAEvtSpike* s, int index) { return Current(&s->list)->data[index]; }

		public static int SpikeGetADDataArray(CMCSAEvtSpike* s, short* dest)
		{
			CMCSAEventRecord* r = Current(&s->list);
			for (int i = 0; i < r->count; i++)
				dest[i] = r->data[i];
			return r->count;
		}

		public static int InfoSpikeGetPreTrigger_us(CMCSAInfoSpike* i) { return i->preTrigger_us; }
		public static int InfoSpikeGetPostTrigger_us(CMCSAInfoSpike* i) { return i->postTrigger_us; }

		// Layout

		static CMCLayout.CConfiguration* NewConfiguration()
		{
			CMCLayout.CConfiguration* c = Zeroed<CMCLayout.CConfiguration>();
			c->avail = (CMCLayout.CAvailTypes*)@new(24);
			for (int i = 0; i < 24; i++)
				((byte*)c->avail)[i] = 0;
			return c;
		}

		public static CMCLayout* LayoutConstruct(CMCLayout* l)
		{
			*l = default(CMCLayout);
			l->mea = NewConfiguration();
			l->ampl = NewConfiguration();
			l->hw = NewConfiguration();
			return l;
		}

		public static void LayoutDestruct(CMCLayout* l)
		{
			foreach (CMCLayout.CConfiguration* c in new[] { l->mea, l->ampl, l->hw })
			{
				DeleteArray(c->avail);
				DeleteArray(c);
			}
		}

		public static void LayoutInitLayoutIfNeeded(CMCLayout* l, MeaSourceType type, uint total, uint elec, uint analog, uint digital, bool force)
		{
			if (l->total != 0 && !force)
				return;
			l->source = type;
			l->total = (int)total;
			l->electrodes = (int)elec;
			l->analog = (int)analog;
			l->digital = (int)digital;
		}

		public static uint LayoutGetCount(CMCLayout* l) { return (uint)l->total; }
		public static int LayoutGetNumberOfConfigAmps(CMCLayout* l) { return l->ampl->count; }
		public static int LayoutGetNumberOfConfigMEAs(CMCLayout* l) { return l->mea->count; }
		public static CMCLayout.CConfiguration* LayoutGetMeaConfig(CMCLayout* l) { return l->mea; }
		public static CMCLayout.CConfiguration* LayoutGetAmplConfig(CMCLayout* l) { return l->ampl; }
		public static CMCLayout.CConfiguration* LayoutGetHwConfig(CMCLayout* l) { return l->hw; }

		/// <summary>The channel record of MEA meaIndex of the configuration for hwid, which is
		/// taken relative to that MEA's offset; null where it has none.</summary>
		static CMCLayout.CChannelLayout* FindChannel(CMCLayout* l, int meaIndex, int hwid)
		{
			CMCLayout.CConfiguration* c = l->mea;
			if (meaIndex < 0 || meaIndex >= c->count)
				return null;
			CMCLayout.CType* t = AvailTypes(c->avail)[c->selected[2 * meaIndex]];
			int relative = hwid - t->offsets[c->selected[2 * meaIndex + 1]];
			for (int i = 0; i < t->channelCount; i++)
				if (t->channels[i].hwid == relative)
					return t->channels + i;
			return null;
		}

		static CMCLayout.CChannelLayout* FindChannel(CMCLayout* l, int hwid, out int meaIndex)
		{
			for (meaIndex = 0; meaIndex < l->mea->count; meaIndex++)
			{
				CMCLayout.CChannelLayout* ch = FindChannel(l, meaIndex, hwid);
				if (ch != null)
					return ch;
			}
			meaIndex = -1;
			return null;
		}

		public static int LayoutGetMeaNumber(CMCLayout* l, ushort hwid)
		{
			int mea;
			FindChannel(l, hwid, out mea);
			return mea;
		}

		public static int LayoutGetMeaSubType(CMCLayout* l, ushort hwid)
		{
			int mea;
			CMCLayout.CChannelLayout* ch = FindChannel(l, hwid, out mea);
			return ch == null ? -1 : ch->subtype;
		}

		public static int LayoutGetRelativeChannelPosX(CMCLayout* l, int meaIndex, ushort hwid)
		{
			CMCLayout.CChannelLayout* ch = FindChannel(l, meaIndex, hwid);
			return ch == null ? -1 : ch->x;
		}

		public static int LayoutGetRelativeChannelPosY(CMCLayout* l, int meaIndex, ushort hwid)
		{
			CMCLayout.CChannelLayout* ch = FindChannel(l, meaIndex, hwid);
			return ch == null ? -1 : ch->y;
		}

		static readonly sbyte* EmptyName = (sbyte*)Zeroed<sbyte>();

		public static sbyte* LayoutGetElectrodeName(CMCLayout* l, uint hwid)
		{
			int mea;
			CMCLayout.CChannelLayout* ch = FindChannel(l, (int)hwid, out mea);
			if (ch != null)
				return ch->name;
			return EmptyName;
		}

		public static void LayoutGetElectrodeDisplayPoint(CMCLayout* l, uint hwid, int* x, int* y)
		{
			int mea;
			CMCLayout.CChannelLayout* ch = FindChannel(l, (int)hwid, out mea);
			if (ch != null)
			{
				*x = ch->dx;
				*y = ch->dy;
			}
		}

		public static void LayoutGetElectrodeDisplayExtend(CMCLayout* l, uint hwid, int* x, int* y)
		{
			int mea;
			CMCLayout.CChannelLayout* ch = FindChannel(l, (int)hwid, out mea);
			if (ch != null)
			{
				*x = ch->dxextend;
				*y = ch->dyextend;
			}
		}

		public static void LayoutGetMaxDisplayExtend(CMCLayout* l, int meaIndex, int subtype, int* dx, int* dy)
		{
			*dx = 0;
			*dy = 0;
			CMCLayout.CConfiguration* c = l->mea;
			if (meaIndex < 0 || meaIndex >= c->count)
				return;
			CMCLayout.CType* t = AvailTypes(c->avail)[c->selected[2 * meaIndex]];
			for (int i = 0; i < t->channelCount; i++)
			{
				CMCLayout.CChannelLayout* ch = t->channels + i;
				if (ch->subtype == subtype)
				{
					*dx = Math.Max(*dx, ch->dx + ch->dxextend);
					*dy = Math.Max(*dy, ch->dy + ch->dyextend);
				}
			}
		}

		// Available types and configurations

		static CMCLayout.CType** AvailTypes(CMCLayout.CAvailTypes* a) { return *(CMCLayout.CType***)((byte*)a + 4); }

		static int AvailCount(CMCLayout.CAvailTypes* a)
		{
			CMCLayout.CType*** vector = (CMCLayout.CType***)((byte*)a + 4);
			return (int)(vector[1] - vector[0]);
		}

		/// <summary>Reads every layout file (*.txt) of dir, in name order, as the available types.
		/// A file holds "Type: name", "Offsets: o1 o2 ..." and one line per channel: hwid, sub type,
		/// name, x, y, display x, display y, display x extent, display y extent.</summary>
		public static void AvailTypesLoadAvail(CMCLayout.CAvailTypes* a, sbyte* dir)
		{
			string[] files = Directory.GetFiles(new string(dir), "*.txt");
			Array.Sort(files, StringComparer.Ordinal);
			CMCLayout.CType** vector = (CMCLayout.CType**)@new((uint)(sizeof(void*) * Math.Max(1, files.Length)));
			for (int f = 0; f < files.Length; f++)
			{
				CMCLayout.CType* t = Zeroed<CMCLayout.CType>();
				List<string[]> channels = new List<string[]>();
				foreach (string line in File.ReadAllLines(files[f]))
				{
					if (line.StartsWith("Type: "))
						CopyString(line.Substring(6).Trim(), t->name, 256);
					else if (line.StartsWith("Offsets: "))
					{
						string[] offsets = line.Substring(9).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						t->offsetCount = offsets.Length;
						t->offsets = (int*)@new((uint)(4 * Math.Max(1, offsets.Length)));
						for (int i = 0; i < offsets.Length; i++)
							t->offsets[i] = int.Parse(offsets[i], CultureInfo.InvariantCulture);
					}
					else if (line.Trim().Length > 0 && !line.StartsWith("#"))
						channels.Add(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
				}
				t->channelCount = channels.Count;
				t->channels = (CMCLayout.CChannelLayout*)@new((uint)(sizeof(CMCLayout.CChannelLayout) * Math.Max(1, channels.Count)));
				for (int i = 0; i < channels.Count; i++)
				{
					string[] v = channels[i];
					CMCLayout.CChannelLayout* ch = t->channels + i;
					*ch = default(CMCLayout.CChannelLayout);
					ch->hwid = int.Parse(v[0]);
					ch->subtype = int.Parse(v[1]);
					CopyString(v[2], ch->name, 257);
					ch->x = int.Parse(v[3]);
					ch->y = int.Parse(v[4]);
					ch->dx = int.Parse(v[5]);
					ch->dy = int.Parse(v[6]);
					ch->dxextend = int.Parse(v[7]);
					ch->dyextend = int.Parse(v[8]);
				}
				vector[f] = t;
			}
			CMCLayout.CType*** begin = (CMCLayout.CType***)((byte*)a + 4);
			begin[0] = vector;
			begin[1] = vector + files.Length;
		}

		public static int AvailTypesGetAvailTypeIndex(CMCLayout.CAvailTypes* a, sbyte* type)
		{
			string name = new string(type);
			for (int i = 0; i < AvailCount(a); i++)
				if (new string(AvailTypes(a)[i]->name) == name)
					return i;
			return -1;
		}

		public static int AvailTypesGetAvailOffsetAsInt(CMCLayout.CAvailTypes* a, int typeindex, int offsetindex)
		{
			return AvailTypes(a)[typeindex]->offsets[offsetindex];
		}

		public static int AvailTypesGetAvailOffsetIndex(CMCLayout.CAvailTypes* a, int typeindex, int offset)
		{
			CMCLayout.CType* t = AvailTypes(a)[typeindex];
			for (int i = 0; i < t->offsetCount; i++)
				if (t->offsets[i] == offset)
					return i;
			return -1;
		}

		public static sbyte* TypeGetName(CMCLayout.CType* t) { return t->name; }
		public static int TypeGetOffsetCount(CMCLayout.CType* t) { return t->offsetCount; }
		public static int TypeGetOffset(CMCLayout.CType* t, int index) { return t->offsets[index]; }
		public static int TypeGetChannelCount(CMCLayout.CType* t) { return t->channelCount; }
		public static CMCLayout.CChannelLayout* TypeGetChannel(CMCLayout.CType* t, int index) { return t->channels + index; }

		public static CMCLayout.CAvailTypes* ConfigurationGetAvail(CMCLayout.CConfiguration* c) { return c->avail; }
		public static int ConfigurationGetNumberOfLayouts(CMCLayout.CConfiguration* c) { return c->count; }
		public static int ConfigurationGetSelectedTypeIndex(CMCLayout.CConfiguration* c, int index) { return c->selected[2 * index]; }
		public static int ConfigurationGetSelectedOffsetIndex(CMCLayout.CConfiguration* c, int index) { return c->selected[2 * index + 1]; }

		public static int ConfigurationGetSelectedOffsetAsInt(CMCLayout.CConfiguration* c, int index)
		{
			return AvailTypesGetAvailOffsetAsInt(c->avail, c->selected[2 * index], c->selected[2 * index + 1]);
		}

		public static void ConfigurationAddNewType(CMCLayout.CConfiguration* c, int typeindex, int offsetindex)
		{
			if (c->count == 64)
				return;
			c->selected[2 * c->count] = typeindex;
			c->selected[2 * c->count + 1] = offsetindex;
			c->count++;
		}

		public static void ConfigurationChangeType(CMCLayout.CConfiguration* c, int index, int typeindex) { c->selected[2 * index] = typeindex; }

		public static void ConfigurationChangeTypeOffset(CMCLayout.CConfiguration* c, int index, int offsetindex) { c->selected[2 * index + 1] = offsetindex; }

		public static void ConfigurationRemoveType(CMCLayout.CConfiguration* c, int index)
		{
			for (int i = 2 * index; i < 2 * c->count - 2; i++)
				c->selected[i] = c->selected[i + 2];
			c->count--;
		}

		public static void ConfigurationRemoveAll(CMCLayout.CConfiguration* c) { c->count = 0; }

		/// <summary>Swaps the selected type at index with its neighbour index + direction.</summary>
		public static void ConfigurationMoveType(CMCLayout.CConfiguration* c, int index, int direction)
		{
			int other = index + direction;
			if (other < 0 || other >= c->count)
				return;
			for (int k = 0; k < 2; k++)
			{
				int swap = c->selected[2 * index + k];
				c->selected[2 * index + k] = c->selected[2 * other + k];
				c->selected[2 * other + k] = swap;
			}
		}

		// Recording files

		public const string FileIdentification = "AldaTix stand-in recording";

		public static CMCSAStreamFile* StreamFileConstruct(CMCSAStreamFile* f)
		{
			*f = default(CMCSAStreamFile);
			f->layout = LayoutConstruct((CMCLayout*)@new(136));
			return f;
		}

		public static void StreamFileDestruct(CMCSAStreamFile* f)
		{
			LayoutDestruct(f->layout);
			delete(f->layout, 136);
		}

		/// <summary>Opens a recording file: the identification line, then the header lines
		/// "DataSourceName:", "VoltageRange:", "ElectrodeChannels:", "AnalogChannels:",
		/// "DigitalChannels:", then "Data:" and at least one line of samples.</summary>
		public static FileOpenResult StreamFileOpenFile(CMCSAStreamFile* f, sbyte* fileName)
		{
			string[] lines;
			try
			{
				lines = File.ReadAllLines(new string(fileName));
			}
			catch (Exception)
			{
				return FileOpenResult.FILE_OPEN_FAILED;
			}
			if (lines.Length == 0 || lines[0] != FileIdentification)
				return FileOpenResult.WRONG_FILEFORMAT;
			Dictionary<string, string> header = new Dictionary<string, string>();
			int data = 1;
			for (; data < lines.Length && lines[data] != "Data:"; data++)
			{
				int colon = lines[data].IndexOf(':');
				if (colon > 0)
					header[lines[data].Substring(0, colon)] = lines[data].Substring(colon + 1).Trim();
			}
			string name, range, elec, analog, digital;
			int voltage;
			short e, a, d;
			if (!header.TryGetValue("DataSourceName", out name) || !header.TryGetValue("VoltageRange", out range)
				|| !header.TryGetValue("ElectrodeChannels", out elec) || !header.TryGetValue("AnalogChannels", out analog)
				|| !header.TryGetValue("DigitalChannels", out digital) || !int.TryParse(range, out voltage)
				|| !short.TryParse(elec, out e) || !short.TryParse(analog, out a) || !short.TryParse(digital, out d))
				return FileOpenResult.forWRONG_HEADER;
			if (data + 1 >= lines.Length)
				return FileOpenResult.forNO_DATA;
			CopyString(name, f->dataSourceName, 256);
			f->voltageRange = voltage;
			f->electrodes = e;
			f->analog = a;
			f->digital = d;
			LayoutInitLayoutIfNeeded(f->layout, MeaSourceType.MeaLayout, (uint)(e + a + d), (uint)e, (uint)a, (uint)d, true);
			return FileOpenResult.OK;
		}

		public static short StreamFileCloseFile(CMCSAStreamFile* f) { return 0; }
		public static sbyte* StreamFileGetDataSourceName(CMCSAStreamFile* f) { return f->dataSourceName; }
		public static int StreamFileGetVoltageRange(CMCSAStreamFile* f) { return f->voltageRange; }
		public static short StreamFileGetElectrodeChannels(CMCSAStreamFile* f) { return f->electrodes; }
		public static short StreamFileGetAnalogChannels(CMCSAStreamFile* f) { return f->analog; }
		public static short StreamFileGetDigitalChannels(CMCSAStreamFile* f) { return f->digital; }
		public static short StreamFileGetTotalChannels(CMCSAStreamFile* f) { return (short)(f->electrodes + f->analog + f->digital); }
	}
}
