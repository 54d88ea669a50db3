// Stand-in for SQL Server: a SQL Server can't be had here. It listens on a loopback port and
// speaks enough of the TDS protocol (7.4) for System.Data.SqlClient: pre-login without encryption,
// login, SQL batches and parameterized RPC requests (sp_executesql), answered with result sets,
// row counts and errors. Every statement is run with its parameters by SQLite
// (Mono.Data.Sqlite) in one database file.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	public class TdsServer
	{
		private readonly TcpListener listener;
		private readonly string connectionString;
		private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		/// <summary>
		/// Serves the SQLite database file on the loopback port; port 0 takes a free one. A schema
		/// file, where given, is run when the database has no tables yet.
		/// </summary>
		public TdsServer(int port, string databaseFile, string schemaFile)
		{
			connectionString = "Data Source=" + databaseFile;
			using (SqliteConnection db = new SqliteConnection(connectionString))
			{
				db.Open();
				SqliteCommand count = new SqliteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'", db);
				if (schemaFile != null && Convert.ToInt64(count.ExecuteScalar()) == 0)
					new SqliteCommand(File.ReadAllText(schemaFile), db).ExecuteNonQuery();
			}
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			new Thread(delegate ()
			{
				try
				{
					while (true)
					{
						TcpClient client = listener.AcceptTcpClient();
						new Thread(() => Serve(client)) { IsBackground = true }.Start();
					}
				}
				catch (SocketException)
				{
					// stopped
				}
			}) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		public static void Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("usage: SqlServerStandIn.exe PORT DATABASEFILE [SCHEMA.sql]");
				return;
			}
			TdsServer server = new TdsServer(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null);
			server.Start();
			Console.WriteLine("Listening on 127.0.0.1," + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}

		private void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			using (SqliteConnection db = new SqliteConnection(connectionString))
			{
				db.Open();
				try
				{
					byte type;
					byte[] message;
					while (ReadMessage(stream, out type, out message))
					{
						// Message types other than these four get no answer, whereas SQL Server
						// answers an attention (0x06) and a transaction manager request (0x0E).
						if (type == 0x12)
							Send(stream, PreLogin());
						else if (type == 0x10)
							Send(stream, Login());
						else if (type == 0x01)
							Send(stream, Execute(db, Encoding.Unicode.GetString(message, AllHeaders(message), message.Length - AllHeaders(message)), new List<SqliteParameter>(), false));
						else if (type == 0x03)
							Send(stream, Rpc(db, message));
					}
				}
				catch (IOException)
				{
					// the client went away
				}
			}
		}

		// Packets: an 8-byte header (type, status with 0x01 ending a message, big-endian length).

		private static bool ReadMessage(Stream stream, out byte type, out byte[] message)
		{
			MemoryStream content = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			do
			{
				if (!ReadFully(stream, header, 8))
				{
					message = null;
					return false;
				}
				type = header[0];
				byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
				if (!ReadFully(stream, body, body.Length))
				{
					message = null;
					return false;
				}
				content.Write(body, 0, body.Length);
			} while ((header[1] & 0x01) == 0);
			message = content.ToArray();
			return true;
		}

		private static bool ReadFully(Stream stream, byte[] buffer, int count)
		{
			for (int read = 0, n; read < count; read += n)
				if ((n = stream.Read(buffer, read, count - read)) <= 0)
					return false;
			return true;
		}

		private static void Send(Stream stream, byte[] message)
		{
			const int size = 4096 - 8;
			byte packet = 1;
			for (int offset = 0; offset < message.Length || offset == 0; offset += size, packet++)
			{
				int length = Math.Min(size, message.Length - offset);
				bool last = offset + length >= message.Length;
				byte[] header = { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packet, 0 };
				stream.Write(header, 0, 8);
				stream.Write(message, offset, length);
				if (last)
					break;
			}
			stream.Flush();
		}

		// Pre-login and login

		private static byte[] PreLogin()
		{
			// VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, then the data.
			byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
			MemoryStream m = new MemoryStream();
			int offset = options.Length * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				m.Write(new[] { (byte)i, (byte)(offset >> 8), (byte)offset, (byte)(options[i].Length >> 8), (byte)options[i].Length }, 0, 5);
				offset += options[i].Length;
			}
			m.WriteByte(0xFF);
			foreach (byte[] option in options)
				m.Write(option, 0, option.Length);
			return m.ToArray();
		}

		private static byte[] Login()
		{
			BinaryWriter w = new BinaryWriter(new MemoryStream());
			// The login message is never read, so any user name and password connect and the
			// database is always reported as master; SQL Server checks the credentials and
			// switches to the requested database.
			Token(w, 0xE3, t => { t.Write((byte)1); BVarChar(t, "master"); BVarChar(t, ""); });
			Token(w, 0xE3, t => { t.Write((byte)7); t.Write((byte)5); t.Write(Collation); t.Write((byte)0); });
			Token(w, 0xE3, t => { t.Write((byte)4); BVarChar(t, "4096"); BVarChar(t, "4096"); });
			Token(w, 0xAD, t => { t.Write((byte)1); t.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(t, "SQL Server stand-in"); t.Write(new byte[] { 16, 0, 0, 0 }); });
			Done(w, 0xFD, 0, 0);
			return ((MemoryStream)w.BaseStream).ToArray();
		}

		// Requests

		private static int AllHeaders(byte[] message)
		{
			return BitConverter.ToInt32(message, 0);
		}

		/// <summary>
		/// An RPC request of sp_executesql: the statement, the parameter declarations, and the
		/// parameters with their values.
		/// </summary>
		private byte[] Rpc(SqliteConnection db, byte[] message)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(message));
			r.ReadBytes(AllHeaders(message));
			// The procedure name or id is skipped, so every RPC request runs as sp_executesql; SQL
			// Server runs the procedure the request names.
			ushort nameLength = r.ReadUInt16();
			if (nameLength == 0xFFFF)
				r.ReadUInt16();
			else
				r.ReadBytes(nameLength * 2);
			r.ReadUInt16();
			string statement = null;
			List<SqliteParameter> parameters = new List<SqliteParameter>();
			for (int index = 0; r.BaseStream.Position < r.BaseStream.Length; index++)
			{
				string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
				r.ReadByte();
				object value = ReadValue(r);
				if (index == 0)
					statement = (string)value;
				else if (index > 1)
					parameters.Add(new SqliteParameter(name, value));
			}
			return Execute(db, statement, parameters, true);
		}

		private static object ReadValue(BinaryReader r)
		{
			byte type = r.ReadByte();
			switch (type)
			{
				case 0xE7:
				case 0xA7:
				case 0xEF:
				case 0xAF:
					ushort max = r.ReadUInt16();
					r.ReadBytes(5);
					byte[] bytes;
					if (max == 0xFFFF)
					{
						if (r.ReadUInt64() == ulong.MaxValue)
							return DBNull.Value;
						MemoryStream plp = new MemoryStream();
						for (uint chunk; (chunk = r.ReadUInt32()) != 0;)
							plp.Write(r.ReadBytes((int)chunk), 0, (int)chunk);
						bytes = plp.ToArray();
					}
					else
					{
						ushort length = r.ReadUInt16();
						if (length == 0xFFFF)
							return DBNull.Value;
						bytes = r.ReadBytes(length);
					}
					return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Default.GetString(bytes);
				case 0x26:
				case 0x6D:
				case 0x68:
					r.ReadByte();
					byte size = r.ReadByte();
					byte[] data = r.ReadBytes(size);
					if (size == 0)
						return DBNull.Value;
					if (type == 0x6D)
						return size == 4 ? BitConverter.ToSingle(data, 0) : BitConverter.ToDouble(data, 0);
					if (type == 0x68)
						return data[0] != 0;
					return size == 1 ? data[0] : size == 2 ? BitConverter.ToInt16(data, 0) : size == 4 ? BitConverter.ToInt32(data, 0) : BitConverter.ToInt64(data, 0);
				// Only these character, integer, float and bit parameter types are read, and any
				// other throws. SQL Server also accepts datetime, decimal, binary,
				// uniqueidentifier and more.
				default:
					throw new NotSupportedException("TDS type 0x" + type.ToString("X2"));
			}
		}

		/// <summary>
		/// Runs the statement in SQLite and answers with its rows or its row count, or its error.
		/// </summary>
		private static byte[] Execute(SqliteConnection db, string statement, List<SqliteParameter> parameters, bool rpc)
		{
			BinaryWriter w = new BinaryWriter(new MemoryStream());
			byte done = rpc ? (byte)0xFF : (byte)0xFD;
			try
			{
				SqliteCommand command = new SqliteCommand(statement, db);
				command.Parameters.AddRange(parameters.ToArray());
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					// Only the reader's first result set is sent, and NextResult is never called,
					// while SQL Server returns one result set for each statement of a batch.
					if (reader.FieldCount > 0)
					{
						List<object[]> rows = new List<object[]>();
						while (reader.Read())
						{
							object[] row = new object[reader.FieldCount];
							reader.GetValues(row);
							rows.Add(row);
						}
						WriteResult(w, reader, rows);
						Done(w, done, 0x10, rows.Count, 0xC1);
					}
					else
						Done(w, done, 0x10, Math.Max(0, reader.RecordsAffected));
				}
			}
			catch (SqliteException e)
			{
				// Every SQLite error is reported as error number 50000 with state 1 and severity
				// 16, whereas SQL Server gives each kind of error its own number.
				Token(w, 0xAA, t =>
				{
					t.Write(50000);
					t.Write((byte)1);
					t.Write((byte)16);
					t.Write((ushort)e.Message.Length);
					t.Write(Encoding.Unicode.GetBytes(e.Message));
					BVarChar(t, "stand-in");
					BVarChar(t, "");
					t.Write(1);
				});
				Done(w, done, 0x02, 0);
			}
			if (rpc)
			{
				w.Write((byte)0x79);
				w.Write(0);
				Done(w, 0xFE, 0, 0);
			}
			return ((MemoryStream)w.BaseStream).ToArray();
		}

		/// <summary>
		/// Column types as the client reads them: integers that fit as 4-byte int, other integers
		/// as 8-byte, reals as float, the rest as nvarchar; taken from the first value that is not
		/// null.
		/// </summary>
		private static void WriteResult(BinaryWriter w, SqliteDataReader reader, List<object[]> rows)
		{
			char[] types = new char[reader.FieldCount];
			for (int c = 0; c < types.Length; c++)
			{
				// A column whose values are all null, or that has no rows, is described as a
				// 4-byte int; SQL Server reports the column's declared type.
				types[c] = 'i';
				foreach (object[] row in rows)
					if (row[c] != DBNull.Value)
					{
						object v = row[c];
						types[c] = v is double || v is float ? 'f' : v is long || v is int ? (Convert.ToInt64(v) == (int)Convert.ToInt64(v) ? 'i' : 'l') : 's';
						break;
					}
			}
			w.Write((byte)0x81);
			w.Write((ushort)types.Length);
			for (int c = 0; c < types.Length; c++)
			{
				w.Write(0);
				w.Write((ushort)1);
				if (types[c] == 's')
				{
					w.Write((byte)0xE7);
					w.Write((ushort)8000);
					w.Write(Collation);
				}
				else
				{
					w.Write(types[c] == 'f' ? (byte)0x6D : (byte)0x26);
					w.Write(types[c] == 'i' ? (byte)4 : (byte)8);
				}
				BVarChar(w, reader.GetName(c));
			}
			foreach (object[] row in rows)
			{
				w.Write((byte)0xD1);
				for (int c = 0; c < types.Length; c++)
				{
					object v = row[c];
					if (types[c] == 's')
					{
						byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(v));
						w.Write(v == DBNull.Value ? (ushort)0xFFFF : (ushort)text.Length);
						if (v != DBNull.Value)
							w.Write(text);
					}
					else if (v == DBNull.Value)
						w.Write((byte)0);
					else if (types[c] == 'f')
					{
						w.Write((byte)8);
						w.Write(Convert.ToDouble(v));
					}
					else if (types[c] == 'i')
					{
						w.Write((byte)4);
						w.Write(Convert.ToInt32(v));
					}
					else
					{
						w.Write((byte)8);
						w.Write(Convert.ToInt64(v));
					}
				}
			}
		}

		// Tokens

		private static void Token(BinaryWriter w, byte token, Action<BinaryWriter> content)
		{
			MemoryStream m = new MemoryStream();
			content(new BinaryWriter(m));
			w.Write(token);
			w.Write((ushort)m.Length);
			w.Write(m.ToArray());
		}

		/// <summary>
		/// A DONE token; the client counts the rows of one that stands after no result set.
		/// </summary>
		private static void Done(BinaryWriter w, byte token, ushort status, long count, ushort command = 0)
		{
			w.Write(token);
			w.Write(status);
			w.Write(command);
			w.Write(count);
		}

		private static void BVarChar(BinaryWriter w, string text)
		{
			w.Write((byte)text.Length);
			w.Write(Encoding.Unicode.GetBytes(text));
		}
	}
}
