/*
 * Drives the main form against a local TDS server that stores rows in a SQLite file. The test
 * measures a chip and saves to SQL twice, then checks the stored rows. It then points the form at
 * a closed port and checks the error message. Last, it checks that a settings save keeps the
 * password only in encrypted form and that a new start restores it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using SqlServerStandIn;
using Xunit;

namespace MEA_IT.Tests
{
	public class SqlSaveTests
	{
		/// <summary>
		/// Opens the save dialog through the private click handler and lets it appear with
		/// DoEvents. It then picks the SQL option and presses OK, and expects exactly one SaveTo
		/// form to be open.
		/// </summary>
		static void SaveToSql(MainForm form)
		{
			App.Call(form, "btSave_Click", null, EventArgs.Empty);
			Application.DoEvents();
			SaveTo saveTo = Application.OpenForms.OfType<SaveTo>().Single();
			App.Get<RadioButton>(saveTo, "rbSql").Checked = true;
			saveTo.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
		}

		[Fact]
		public void SaveToSqlWritesRowsWithTheNextMessIdOrSaysItCannotConnect()
		{
			string database = Path.GetTempFileName();
			// Port 0 lets the server take a free port, which is read back through server.Port.
			TdsServer server = new TdsServer(0, database, Path.Combine(App.OutputDir, "tbImpedanz.sql"));
			server.Start();
			App.NewDatabase("SqlDataSource=127.0.0.1," + server.Port + "\nSqlInitialCatalog=MeaIt\nSqlUserId=mea\nSqlPassword=secret\n");
			App.Device("SerialNumber: 1234", "AdapterCode: 0x0001", "Channel: 60-119 150000 40");
			MainForm form = App.Start();
			App.AnswerMea("Chip-S");
			App.Call(form, "btMeasure_Click", null, EventArgs.Empty);
			// Messages the form shows are gathered in this list, and later saves still add to it.
			List<string> messages = App.AnswerMessages(form);
			SaveToSql(form);
			SaveToSql(form);
			server.Stop();
			using (SqliteConnection db = new SqliteConnection("Data Source=" + database))
			{
				db.Open();
				// Grouping by MessId shows that each save got the next id, 1 then 2, with 60 rows
				// each. The minimum impedance, divided by 10 and rounded, must be 15.
				SqliteDataReader reader = new SqliteCommand("SELECT MessId, COUNT(*), MIN(Impedanz), MAX(MeaNr) FROM tbImpedanz GROUP BY MessId", db).ExecuteReader();
				List<string> rows = new List<string>();
				while (reader.Read())
					rows.Add(reader.GetInt64(0) + " " + reader.GetInt64(1) + " " + Math.Round(reader.GetDouble(2) / 10) + " " + reader.GetString(3));
				Assert.Equal(new[] { "1 60 15 Chip-S", "2 60 15 Chip-S" }, rows);
			}
			Assert.Contains(messages, m => m != null && m.Contains("New database entry created"));

			// Binds a listener to a free loopback port and stops it at once, which leaves a port
			// where nothing listens.
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			int port = ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			App.Set(form, "m_sqlDataSource", "127.0.0.1," + port);
			SaveToSql(form);
			Assert.Contains(messages, m => m != null && m.StartsWith("Cannot connect to SQL database!"));

			// Saved settings hold the password encrypted, and the next start reads it back.
			App.Call(form, "SaveToIniFile");
			// The written INI must not contain the plain password, only the protected key.
			string ini = File.ReadAllText(Branelor.ToolsSrc.Paths.GetCommonApplicationDataIniFileName());
			Assert.DoesNotContain("secret", ini);
			Assert.Contains("SqlPasswordProtected=", ini);
			form.Dispose();
			// A fresh start reads the protected value and restores the plain password.
			form = App.Start();
			Assert.Equal("secret", App.Get<string>(form, "m_sqlPassword"));
			form.Dispose();
		}
	}
}
