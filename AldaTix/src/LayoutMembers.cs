using System;
using System.Runtime.InteropServices;

namespace AldaTix
{
	public partial class CMC_LayoutNet
	{
		private unsafe void Destroy()
		{
			Native.LayoutDestruct(m_layout);
			Native.delete(m_layout, 136u);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The name of the electrode on this hardware channel, or "" where the configured MEAs have
		/// none.
		/// </summary>
		public unsafe string GetElectrodeName(uint hwid)
		{
			string result = new string(Native.LayoutGetElectrodeName(m_layout, hwid));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe void GetElectrodeDisplayPoint(uint hwid, ref int x, ref int y)
		{
			int dx = x, dy = y;
			Native.LayoutGetElectrodeDisplayPoint(m_layout, hwid, &dx, &dy);
			x = dx;
			y = dy;
			GC.KeepAlive(this);
		}

		public unsafe void GetElectrodeDisplayExtend(uint hwid, ref int x, ref int y)
		{
			int dx = x, dy = y;
			Native.LayoutGetElectrodeDisplayExtend(m_layout, hwid, &dx, &dy);
			x = dx;
			y = dy;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The display grid that the channels of one sub type of MEA mea cover: the largest
		/// display position plus extent in each direction.
		/// </summary>
		public unsafe void GetMaxDisplayExtend(int mea, MeaSubTypeNet subtype, out int dx, out int dy)
		{
			int x, y;
			Native.LayoutGetMaxDisplayExtend(m_layout, mea, (int)subtype, &x, &y);
			dx = x;
			dy = y;
			GC.KeepAlive(this);
		}

		public partial class CAvailTypesNet
		{
			/// <summary>
			/// Loads every layout file of dir as the available types and wraps them anew in
			/// m_types.
			/// </summary>
			public unsafe void LoadAvail(string dir)
			{
				IntPtr intPtr = Marshal.StringToHGlobalAnsi(dir);
				Native.AvailTypesLoadAvail(m_avail, (sbyte*)(void*)intPtr);
				Marshal.FreeHGlobal(intPtr);
				m_types = new CAvailTypesNet(m_avail).m_types;
				GC.KeepAlive(this);
			}

			public string GetAvailType(int index)
			{
				return m_types[index].m_name;
			}

			public string[] GetAvailTypes()
			{
				string[] names = new string[m_types.Length];
				for (int i = 0; i < names.Length; i++)
					names[i] = m_types[i].m_name;
				return names;
			}
		}

		public partial class CTypeNet
		{
			public unsafe CTypeNet(CMCLayout.CType* type)
			{
				m_name = new string(Native.TypeGetName(type));
				m_offsets = new int[Native.TypeGetOffsetCount(type)];
				for (int i = 0; i < m_offsets.Length; i++)
					m_offsets[i] = Native.TypeGetOffset(type, i);
				m_channels = new CChannelLayoutNet[Native.TypeGetChannelCount(type)];
				for (int i = 0; i < m_channels.Length; i++)
					m_channels[i] = new CChannelLayoutNet(Native.TypeGetChannel(type, i));
				GC.KeepAlive(this);
			}
		}
	}

	public partial class CValneToFileNet
	{
		private unsafe void Destroy()
		{
			Native.StreamFileDestruct(m_streamfile);
			Native.delete(m_streamfile, 904u);
			GC.KeepAlive(this);
		}
	}
}
