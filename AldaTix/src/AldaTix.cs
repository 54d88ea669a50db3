/*
 * Wraps native recording-file, layout, channel, event and time-stamp structures in managed classes
 * that hold raw pointers, and each call forwards to a Native entry point. After each native call
 * the method calls GC.KeepAlive(this), so the wrapper stays reachable until the call returns.
 * CValneToFileNet and CMC_LayoutNet's parameterless constructor allocate and construct their
 * native objects themselves. The other wrappers only store pointers they are handed; time stamps
 * are copied and the copy is freed by Dispose. Sample arrays pass through a temporary native
 * buffer, and strings pass through CStringTransition or an HGlobal ANSI copy.
 */
#define DEBUG
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace AldaTix
{
	public class CMC_ChannelNet
	{
		/// <summary>
		/// Stored as given and never freed by this class; the native channel must outlive the
		/// wrapper.
		/// </summary>
		private unsafe CMCSAChannel* m_channel;

		public unsafe CMC_ChannelNet(CMCSAChannel* channel)
		{
			m_channel = channel;
		}

		public unsafe void SetChID(int lChID)
		{
			Native.ChannelSetChID(m_channel, lChID);
			// Keeps the wrapper reachable until the native call has returned; the same pattern
			// follows every native call in this document.
			GC.KeepAlive(this);
		}
	}

	public class CMC_ChunkNet
	{
		/// <summary>
		/// Public, so callers can hand the raw chunk to other native calls; null marks an empty
		/// chunk, which IsNull reports.
		/// </summary>
		public unsafe CMCSAChunk* m_chunk;

		public unsafe CMC_ChunkNet(CMCSAChunk* chunk)
		{
			m_chunk = chunk;
		}

		public unsafe bool IsNull()
		{
			return m_chunk == null;
		}

		public unsafe CMC_TimeStampNet GetTimeStampFrom()
		{
			// The native time stamp is copied into a new CMC_TimeStampNet, which the caller must
			// Dispose to free that copy.
			CMC_TimeStampNet result = new CMC_TimeStampNet(Native.ChunkGetTimeStampFrom(m_chunk));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe CMC_TimeStampNet GetTimeStampTo()
		{
			CMC_TimeStampNet result = new CMC_TimeStampNet(Native.ChunkGetTimeStampTo(m_chunk));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetSize()
		{
			int result = Native.ChunkGetSize(m_chunk);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int ReadData(short[] data)
		{
			// The caller sizes the array before the call: its length must equal the chunk's sample
			// count from GetSize, which the assert checks.
			var length = data.GetLength(0);
			var size = Native.ChunkGetSize(m_chunk);
			GC.KeepAlive(this);
			Debug.Assert(length == size);
			// Shorts are two bytes, so the shift doubles the count into a byte size; for 1000
			// samples it requests 2000 bytes.
			var pointer = (short*)Native.NewArray((uint)(length << 1));
			var result = Native.ChunkReadData(m_chunk, pointer);
			// Copies element by element from the native buffer into the managed array before the
			// buffer is released.
			for (int i = 0; i < length; i++)
				data[i] = pointer[i];
			// The temporary buffer is deleted on the normal path; the integer the native read
			// returned is passed back unchanged.
			Native.DeleteArray(pointer);
			GC.KeepAlive(this);
			return result;
		}
	}

	/// <summary>
	/// Wraps the pointer returned by TimeStampCopy for the given native time stamp; Dispose frees
	/// that copy.
	/// </summary>
	public unsafe class CMC_TimeStampNet : IDisposable
	{
		private CMCSATimeStamp* m_timestamp;

		public CMC_TimeStampNet(CMCSATimeStamp* timestamp)
		{
			// The copy is made at construction, so the wrapper does not depend on the event or
			// chunk it came from staying alive.
			m_timestamp = Native.TimeStampCopy(timestamp);
			GC.KeepAlive(this);
		}

		private void Destroy()
		{
			// Frees the copy with the native struct size, matching the TimeStampCopy allocation
			// this instance owns.
			Native.delete(m_timestamp, (uint)sizeof(CMCSATimeStamp));
			GC.KeepAlive(this);
		}

		public DateTime GetGmtDateTime()
		{
			// Builds a UTC DateTime to millisecond precision, so microseconds and nanoseconds are
			// dropped; a component out of DateTime's range (month 0, for instance) makes the
			// constructor throw ArgumentOutOfRangeException.
			var result =
				new DateTime(Native.TimeStampGetYear(m_timestamp), Native.TimeStampGetMonth(m_timestamp), Native.TimeStampGetDay(m_timestamp), Native.TimeStampGetHour(m_timestamp), Native.TimeStampGetMinute(m_timestamp),
					Native.TimeStampGetSecond(m_timestamp), Native.TimeStampGetMillisecond(m_timestamp), DateTimeKind.Utc);
			GC.KeepAlive(this);
			return result;
		}

		public long GetLocalDateTimeTicks()
		{
			// Starts from a Local-kind DateTime's ticks and then adds the sub-millisecond parts
			// that DateTime cannot take directly.
			var result = new DateTime(Native.TimeStampGetYear(m_timestamp), Native.TimeStampGetMonth(m_timestamp), Native.TimeStampGetDay(m_timestamp), Native.TimeStampGetHour(m_timestamp), Native.TimeStampGetMinute(m_timestamp),
				Native.TimeStampGetSecond(m_timestamp), Native.TimeStampGetMillisecond(m_timestamp), DateTimeKind.Local).Ticks;
			// One tick is 100 ns, so each microsecond adds 10 ticks; 7 µs gives 70.
			result += Native.TimeStampGetMicrosecond(m_timestamp) * 10;
			// Nanoseconds are truncated to whole ticks; 250 ns adds 2 and 99 ns adds nothing, so 7
			// µs 250 ns gives 72 ticks.
			result += Native.TimeStampGetNanosecond(m_timestamp) / 100;
			GC.KeepAlive(this);
			return result;
		}

		protected void Finalize()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only an explicit Dispose reaches Destroy; the finalizer path calls the empty
			// Finalize and frees nothing.
			if (disposing)
			{
				Destroy();
			}
			else
			{
				Finalize();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Runs after Destroy so the finalizer is not queued for an already released copy.
			GC.SuppressFinalize(this);
		}
	}

	public class CMC_EventNet
	{
		/// <summary>
		/// Protected so the spike and trigger subclasses can cast it to their own native types; may
		/// be null when built with their parameterless constructors.
		/// </summary>
		protected unsafe CMCSAEvent* m_event;

		public unsafe CMC_EventNet(CMCSAEvent* evt)
		{
			m_event = evt;
		}

		public unsafe short GetYear()
		{
			var result = Native.EventGetYear(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetMonth()
		{
			var result = Native.EventGetMonth(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetDay()
		{
			var result = Native.EventGetDay(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetHour()
		{
			var result = Native.EventGetHour(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetMinute()
		{
			var result = Native.EventGetMinute(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetSecond()
		{
			var result = Native.EventGetSecond(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetMillisecond()
		{
			var result = Native.EventGetMillisecond(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetMicrosecond()
		{
			var result = Native.EventGetMicrosecond(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetNanosecond()
		{
			var result = Native.EventGetNanosecond(m_event);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// The FromStart getters split an offset into whole seconds plus millisecond, microsecond
		/// and nanosecond parts, each read separately from the native event.
		/// </summary>
		public unsafe int GetSecondFromStart()
		{
			var result = Native.EventGetSecondFromStart(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetMillisecondFromStart()
		{
			var result = Native.EventGetMillisecondFromStart(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetMicrosecondFromStart()
		{
			var result = Native.EventGetMicrosecondFromStart(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetNanosecondFromStart()
		{
			var result = Native.EventGetNanosecondFromStart(m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe bool Next()
		{
			// Advances the native event in place, so all getters on this wrapper then report the
			// next event; the bool comes straight from the native call.
			var result = Native.EventNext(m_event);
			GC.KeepAlive(this);
			return result;
		}
	}

	public class CMC_EvtSpikeNet : CMC_EventNet
	{
		public unsafe CMC_EvtSpikeNet(CMCSAEvtSpike* evt)
			: base((CMCSAEvent*)evt)
		{
		}

		/// <summary>
		/// Creates an empty spike wrapper with a null event pointer, which IsNull reports; other
		/// getters pass that null on to native code.
		/// </summary>
		public unsafe CMC_EvtSpikeNet()
			: base(null)
		{
		}

		public unsafe bool IsNull()
		{
			return m_event == null;
		}

		public unsafe int GetCount()
		{
			var result = Native.SpikeGetCount((CMCSAEvtSpike*)m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetPreEvent()
		{
			var result = Native.SpikeGetPreEvent((CMCSAEvtSpike*)m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetChannel()
		{
			var result = Native.SpikeGetChannel((CMCSAEvtSpike*)m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetUnitID()
		{
			var result = Native.SpikeGetUnitID((CMCSAEvtSpike*)m_event);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetHWID()
		{
			var result = Native.SpikeGetHWID((CMCSAEvtSpike*)m_event);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Same buffer round trip as ReadData: the array length must equal GetCount, and the native
		/// call fills a 2-byte-per-sample buffer that is then copied out and deleted.
		/// </summary>
		public unsafe int GetADDataArray(short[] data)
		{
			var length = data.GetLength(0);
			var count = Native.SpikeGetCount((CMCSAEvtSpike*)m_event);
			GC.KeepAlive(this);
			Debug.Assert(length == count);
			var pointer = (short*)Native.NewArray((uint)(length << 1));
			var result = Native.SpikeGetADDataArray((CMCSAEvtSpike*)m_event, pointer);
			for (int i = 0; i < length; i++)
				data[i] = pointer[i];
			Native.DeleteArray(pointer);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Reads one sample by index through native code; iIndex is not range-checked here.
		/// </summary>
		public unsafe short GetADData(int iIndex)
		{
			var result = Native.SpikeGetADData((CMCSAEvtSpike*)m_event, iIndex);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe CMC_TimeStampNet GetTimeStamp()
		{
			CMC_TimeStampNet result = new CMC_TimeStampNet(Native.EventGetTimeStamp(m_event));
			GC.KeepAlive(this);
			return result;
		}
	}

	public class CMC_EvtTriggerNet : CMC_EventNet
	{
		public unsafe CMC_EvtTriggerNet(CMCSAEvtTrigger* evt)
			: base((CMCSAEvent*)evt)
		{
		}

		/// <summary>
		/// Parameterless form yields a null trigger that IsNull reports, as with the spike wrapper.
		/// </summary>
		public unsafe CMC_EvtTriggerNet()
			: base(null)
		{
		}

		public unsafe bool IsNull()
		{
			return m_event == null;
		}

		public unsafe CMC_TimeStampNet GetTimeStamp()
		{
			CMC_TimeStampNet result = new CMC_TimeStampNet(Native.EventGetTimeStamp(m_event));
			GC.KeepAlive(this);
			return result;
		}
	}

	public class CMC_InfoSpikeNet
	{
		/// <summary>
		/// Borrowed pointer; the pre- and post-trigger getters only forward to native code and free
		/// nothing.
		/// </summary>
		private unsafe CMCSAInfoSpike* m_InfoSpike;

		public unsafe CMC_InfoSpikeNet(CMCSAInfoSpike* infoSpike)
		{
			m_InfoSpike = infoSpike;
		}

		public unsafe int GetPreTrigger_us()
		{
			var result = Native.InfoSpikeGetPreTrigger_us(m_InfoSpike);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetPostTrigger_us()
		{
			var result = Native.InfoSpikeGetPostTrigger_us(m_InfoSpike);
			GC.KeepAlive(this);
			return result;
		}
	}
}
namespace AldaTix
{
	public partial class CMC_LayoutNet : IDisposable
	{
		/// <summary>
		/// Either borrowed from a CMCLayout* handed to the pointer constructor or allocated and
		/// constructed by the parameterless constructor.
		/// </summary>
		private unsafe CMCLayout* m_layout;

		public unsafe uint GetCount()
		{
			var result = Native.LayoutGetCount(m_layout);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe void InitLayoutIfNeeded(MeaSourceTypeNet iLayoutType, uint iTotal, uint iElec, uint iAnlg,
			uint iDigi)
		{
			// The final false argument is fixed here and is not exposed to callers.
			Native.LayoutInitLayoutIfNeeded(m_layout, (MeaSourceType)iLayoutType, iTotal, iElec, iAnlg, iDigi, false);
			GC.KeepAlive(this);
		}

		public unsafe int GetNumberOfConfigAmps()
		{
			var result = Native.LayoutGetNumberOfConfigAmps(m_layout);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetNumberOfConfigMEAs()
		{
			var result = Native.LayoutGetNumberOfConfigMEAs(m_layout);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetRelativeChannelPosX(int MeaIndex, uint HWID)
		{
			// HWID is narrowed to ushort, so values above 65535 wrap; 65536 becomes 0.
			var result = Native.LayoutGetRelativeChannelPosX(m_layout, MeaIndex, (ushort)HWID);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetRelativeChannelPosY(int MeaIndex, uint HWID)
		{
			var result = Native.LayoutGetRelativeChannelPosY(m_layout, MeaIndex, (ushort)HWID);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetAnalogChannelCount()
		{
			// Read directly as an int at byte offset 16 of the native layout, with no Native call
			// in between.
			var result = *(int*)((byte*)m_layout + 16);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetDigitalChannelCount()
		{
			// Same direct read as the analog count, at byte offset 20.
			var result = *(int*)((byte*)m_layout + 20);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe CConfigurationNet GetMeaConfig()
		{
			// The returned CConfigurationNet only stores the pointer; it has no Dispose and frees
			// nothing.
			CConfigurationNet result = new CConfigurationNet(Native.LayoutGetMeaConfig(m_layout));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe CConfigurationNet GetAmplConfig()
		{
			CConfigurationNet result = new CConfigurationNet(Native.LayoutGetAmplConfig(m_layout));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe CConfigurationNet GetHwConfig()
		{
			CConfigurationNet result = new CConfigurationNet(Native.LayoutGetHwConfig(m_layout));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetMeaNumber(ushort HWID)
		{
			var result = Native.LayoutGetMeaNumber(m_layout, HWID);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe MeaSubTypeNet GetMeaSubType(ushort HWID)
		{
			var result = Native.LayoutGetMeaSubType(m_layout, HWID);
			GC.KeepAlive(this);
			return (MeaSubTypeNet)result;
		}

		public unsafe CMC_LayoutNet(CMCLayout* layout)
		{
			m_layout = layout;
		}

		public unsafe CMC_LayoutNet()
		{
			// Allocates raw memory of the layout's byte size and then constructs the layout in
			// place.
			var ptr = (CMCLayout*)Native.@new(136u);
			bool constructed = false;
			CMCLayout* result;
			try
			{
				if (ptr != null)
				{
					result = Native.LayoutConstruct(ptr);
					// Set right after construction returns; if LayoutConstruct throws, the flag
					// stays false and the finally block deletes the raw allocation so it does not
					// leak.
					constructed = true;
				}
				else
				{
					// A failed allocation leaves the wrapper holding null instead of throwing.
					result = null;
					constructed = true;
				}
			}
			finally
			{
				if (!constructed)
				{
					Native.delete(ptr, 136u);
				}
			}
			m_layout = result;
			GC.KeepAlive(this);
		}

		protected void Finalize()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Dispose(true) runs Destroy, which releases the native layout.
				Destroy();
			}
			else
			{
				Finalize();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		public class CChannelLayoutNet
		{
			public int hwid;

			public MeaSubTypeNet subtype;

			public int gain;

			public int lowF;

			public int highF;

			public string name;

			public string decoratedname;

			public int meanumber;

			public string meaname;

			public int electype;

			public int x;

			public int y;

			public int z;

			public int xextend;

			public int yextend;

			public int diameter;

			public int dx;

			public int dy;

			public int dxextend;

			public int dyextend;

			public string pinname;

			public string amplifiername;

			public int map_hwid;

			public int max_channels;

			/// <summary>
			/// Copies every field out of the native channel record at fixed byte offsets, so the
			/// managed object stays valid after the native record goes away.
			/// </summary>
			public unsafe CChannelLayoutNet(CMCLayout.CChannelLayout* cl)
			{
				hwid = *(int*)cl;
				subtype = (MeaSubTypeNet)(*(int*)((byte*)cl + 4));
				gain = *(int*)((byte*)cl + 8);
				lowF = *(int*)((byte*)cl + 12);
				highF = *(int*)((byte*)cl + 16);
				// Each string field is read as zero-terminated ANSI text starting at its offset,
				// and the copy ends at the first zero byte.
				name = new string((sbyte*)((byte*)cl + 20));
				decoratedname = new string((sbyte*)((byte*)cl + 277));
				meanumber = *(int*)((byte*)cl + 536);
				meaname = new string((sbyte*)((byte*)cl + 540));
				electype = *(int*)((byte*)cl + 800);
				x = *(int*)((byte*)cl + 804);
				y = *(int*)((byte*)cl + 808);
				z = *(int*)((byte*)cl + 812);
				xextend = *(int*)((byte*)cl + 816);
				yextend = *(int*)((byte*)cl + 820);
				diameter = *(int*)((byte*)cl + 824);
				dx = *(int*)((byte*)cl + 828);
				dy = *(int*)((byte*)cl + 832);
				dxextend = *(int*)((byte*)cl + 836);
				dyextend = *(int*)((byte*)cl + 840);
				pinname = new string((sbyte*)((byte*)cl + 844));
				amplifiername = new string((sbyte*)((byte*)cl + 1101));
				map_hwid = *(int*)((byte*)cl + 1360);
				max_channels = *(int*)((byte*)cl + 1364);
			}
		}

		public partial class CAvailTypesNet
		{
			public unsafe CMCLayout.CAvailTypes* m_avail;

			public CTypeNet[] m_types;

			public unsafe CAvailTypesNet(CMCLayout.CAvailTypes* avail)
			{
				m_avail = avail;
				// Byte offset 4 in the native available-types object is where the begin/end
				// pointer pair of the type list starts.
				byte* types = (byte*)avail + 4;
				// The native type list sits at byte offset 4 as a begin/end pair of pointer-sized
				// values. The element count is their distance in pointers, in a 32-bit as in a 64-bit
				// process.
				m_types = new CTypeNet[*(CMCLayout.CType***)(types + sizeof(void*)) - *(CMCLayout.CType***)types];
				for (int i = 0; i < m_types.Length; i++)
				{
					// Each native CType pointer in the list is wrapped in order, so m_types[i]
					// matches native index i.
					m_types[i] = new CTypeNet((*(CMCLayout.CType***)types)[i]);
				}
				GC.KeepAlive(this);
			}

			public unsafe int GetAvailTypeIndex(string type)
			{
				// The type name is copied to unmanaged ANSI memory only for the length of the call
				// and freed straight after, so native code must not keep the pointer.
				IntPtr intPtr = Marshal.StringToHGlobalAnsi(type);
				var result = Native.AvailTypesGetAvailTypeIndex(m_avail, (sbyte*)(void*)intPtr);
				Marshal.FreeHGlobal(intPtr);
				GC.KeepAlive(this);
				return result;
			}

			public unsafe int GetAvailOffsetAsInt(int typeindex, int offsetindex)
			{
				var result = Native.AvailTypesGetAvailOffsetAsInt(m_avail, typeindex, offsetindex);
				GC.KeepAlive(this);
				return result;
			}

			public unsafe int GetAvailOffsetIndex(int typeindex, int offset)
			{
				var result = Native.AvailTypesGetAvailOffsetIndex(m_avail, typeindex, offset);
				GC.KeepAlive(this);
				return result;
			}

			public unsafe int Length
			{
				get
				{
					byte* types = (byte*)m_avail + 4;
					// Recomputed from the native begin/end pair on each read, so it can differ
					// from m_types.Length if the native list changed after construction.
					var result = (int)(*(CMCLayout.CType***)(types + sizeof(void*)) - *(CMCLayout.CType***)types);
					GC.KeepAlive(this);
					return result;
				}
			}
		}

		public class CConfigurationNet
		{
			/// <summary>
			/// Borrowed from the layout that produced it; the mutating methods below change that
			/// native configuration in place.
			/// </summary>
			public unsafe CMCLayout.CConfiguration* m_conf;

			public unsafe CConfigurationNet(CMCLayout.CConfiguration* conf)
			{
				m_conf = conf;
			}

			public unsafe CAvailTypesNet GetAvail()
			{
				// Builds a fresh CAvailTypesNet, and with it a new CTypeNet array, on each call.
				CAvailTypesNet result = new CAvailTypesNet(Native.ConfigurationGetAvail(m_conf));
				GC.KeepAlive(this);
				return result;
			}

			public unsafe int GetNumberOfLayouts()
			{
				var result = Native.ConfigurationGetNumberOfLayouts(m_conf);
				GC.KeepAlive(this);
				return result;
			}

			public unsafe void AddNewType(int meaindex, int offsetindex)
			{
				Native.ConfigurationAddNewType(m_conf, meaindex, offsetindex);
				GC.KeepAlive(this);
			}

			public unsafe void ChangeType(int index, int meaindex)
			{
				Native.ConfigurationChangeType(m_conf, index, meaindex);
				GC.KeepAlive(this);
			}

			public unsafe void ChangeTypeOffset(int index, int offsetindex)
			{
				Native.ConfigurationChangeTypeOffset(m_conf, index, offsetindex);
				GC.KeepAlive(this);
			}

			public unsafe void RemoveType(int index)
			{
				Native.ConfigurationRemoveType(m_conf, index);
				GC.KeepAlive(this);
			}

			public unsafe void RemoveAll()
			{
				Native.ConfigurationRemoveAll(m_conf);
				GC.KeepAlive(this);
			}

			public unsafe void MoveType(int index, int direction)
			{
				Native.ConfigurationMoveType(m_conf, index, direction);
				GC.KeepAlive(this);
			}

			public unsafe int GetSelectedTypeIndex(int index)
			{
				var result = Native.ConfigurationGetSelectedTypeIndex(m_conf, index);
				GC.KeepAlive(this);
				return result;
			}

			public unsafe int GetSelectedOffsetIndex(int index)
			{
				var result = Native.ConfigurationGetSelectedOffsetIndex(m_conf, index);
				GC.KeepAlive(this);
				return result;
			}

			public unsafe int GetSelectedOffsetAsInt(int index)
			{
				var result = Native.ConfigurationGetSelectedOffsetAsInt(m_conf, index);
				GC.KeepAlive(this);
				return result;
			}
		}

		public partial class CTypeNet
		{
			public string m_name;

			public int[] m_offsets;

			public CChannelLayoutNet[] m_channels;
		}
	}
}
namespace AldaTix
{
	public partial class CValneToFileNet : IDisposable
	{
		private unsafe CMCSAStreamFile* m_streamfile;

		public unsafe CValneToFileNet()
		{
			// Same allocate-then-construct pattern as the layout constructor, using the stream
			// file's byte size.
			var ptr = (CMCSAStreamFile*)Native.@new(904u);
			bool constructed = false;
			CMCSAStreamFile* result;
			try
			{
				if (ptr != null)
				{
					result = Native.StreamFileConstruct(ptr);
					constructed = true;
				}
				else
				{
					result = null;
					constructed = true;
				}
			}
			finally
			{
				// Deletes the raw block only when StreamFileConstruct threw before constructed was
				// set.
				if (!constructed)
				{
					Native.delete(ptr, 904u);
				}
			}
			m_streamfile = result;
			GC.KeepAlive(this);
		}

		public unsafe FileOpenResultNet OpenFile(string szFileName)
		{
			int result;
			// The using block frees the ANSI copy of the file name once the native open has
			// returned.
			using (CStringTransition fileName = new CStringTransition(szFileName))
			{
				result = (int)Native.StreamFileOpenFile(m_streamfile, fileName.GetLPCTSTR());
				GC.KeepAlive(this);
			}
			// The native return code is cast to FileOpenResultNet without checking it against
			// defined members.
			return (FileOpenResultNet)result;
		}

		public unsafe short CloseFile()
		{
			var result = Native.StreamFileCloseFile(m_streamfile);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe string GetDataSourceName()
		{
			string result = new string(Native.StreamFileGetDataSourceName(m_streamfile));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe CMC_LayoutNet GetLayout()
		{
			// The layout pointer is read directly from byte offset 896 of the native stream file
			// and wrapped with the pointer constructor.
			CMC_LayoutNet result = new CMC_LayoutNet(*(CMCLayout**)((byte*)m_streamfile + 896));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetVoltageRange()
		{
			var result = Native.StreamFileGetVoltageRange(m_streamfile);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetElectrodeChannels()
		{
			var result = Native.StreamFileGetElectrodeChannels(m_streamfile);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetAnalogChannels()
		{
			var result = Native.StreamFileGetAnalogChannels(m_streamfile);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetDigitalChannels()
		{
			var result = Native.StreamFileGetDigitalChannels(m_streamfile);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe short GetTotalChannels()
		{
			var result = Native.StreamFileGetTotalChannels(m_streamfile);
			GC.KeepAlive(this);
			return result;
		}

		protected void Finalize()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Explicit disposal calls Destroy, which releases the native stream file.
				Destroy();
			}
			else
			{
				Finalize();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

internal class CStringTransition : IDisposable
{
	private string m_str;
	/// <summary>
	/// Null until the first GetLPCTSTR call; after that it holds HGlobal memory owned by this
	/// object.
	/// </summary>
	private unsafe sbyte* m_ptr;

	public unsafe CStringTransition(string str)
	{
		m_str = str;
		m_ptr = null;
	}

	private unsafe void Destroy()
	{
		// Memory is freed only if GetLPCTSTR was called, so an instance that never converted has
		// nothing to release.
		if (m_ptr != null)
		{
			Marshal.FreeHGlobal(new IntPtr(m_ptr));
		}
	}

	public unsafe sbyte* GetLPCTSTR()
	{
		// The conversion happens once and later calls return the same pointer; a null string gives
		// IntPtr.Zero, so m_ptr stays null and the conversion runs again on the next call.
		if (m_ptr == null)
		{
			m_ptr = (sbyte*)(void*)Marshal.StringToHGlobalAnsi(m_str);
		}
		// The pointer remains valid only until Dispose, so callers must finish the native call
		// inside the using scope.
		return m_ptr;
	}

	protected void Finalize()
	{
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			Destroy();
		}
		else
		{
			Finalize();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

namespace AldaTix
{
	public class CValneToNet
	{
		/// <summary>
		/// Borrowed stream pointer; the wrapper does not own or free it.
		/// </summary>
		private unsafe CMCSAStream* m_stream;

		public unsafe CValneToNet(CMCSAStream* stream)
		{
			m_stream = stream;
		}

		public unsafe string GetBufferID()
		{
			// Copies the native buffer ID into a managed string, so the result does not depend on
			// native memory afterwards.
			string result = new string(Native.StreamGetBufferID(m_stream));
			GC.KeepAlive(this);
			return result;
		}
	}
}
