using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Branelor.ToolsSrc;

namespace MEA_IT.Tests
{
	/// <summary>
	/// Runs the program's forms in the test: settings, a simulated device, private members and the
	/// answers to modal dialogs.
	/// </summary>
	static class App
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static object Call(object o, string method, params object[] args)
		{
			return o.GetType().GetMethod(method, Any).Invoke(o, args);
		}

		public static T Get<T>(object o, string field)
		{
			return (T)o.GetType().GetField(field, Any).GetValue(o);
		}

		/// <summary>
		/// The test's build output, where the program's data files are copied too.
		/// </summary>
		public static readonly string OutputDir = Path.GetDirectoryName(new Uri(typeof(App).Assembly.CodeBase).LocalPath);

		public static void Set(object o, string field, object value)
		{
			o.GetType().GetField(field, Any).SetValue(o, value);
		}

		/// <summary>
		/// The program reads its data beside the running exe, here the test host; they are put
		/// there as the build puts them beside MEA_IT.exe. Then a new database folder is named in
		/// the shared ini file, with the further settings given.
		/// </summary>
		public static string NewDatabase(string settings = "")
		{
			string exeDir = Path.GetDirectoryName(Application.ExecutablePath);
			string dataDir = OutputDir;
			foreach (string file in Directory.GetFiles(dataDir, "*", SearchOption.AllDirectories))
			{
				string relative = file.Substring(dataDir.Length + 1);
				if (relative.StartsWith("MeaLayouts") || relative.StartsWith("Firmware") || relative == "ImpedanceRanges.txt")
				{
					Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(exeDir, relative)));
					File.Copy(file, Path.Combine(exeDir, relative), true);
				}
			}
			string db = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(db);
			string ini = Paths.GetCommonApplicationDataIniFileName();
			Directory.CreateDirectory(Path.GetDirectoryName(ini));
			File.WriteAllText(ini, "[Settings]\nDatabasePath=" + db + "\n" + settings);
			File.Delete(Paths.GetApplicationDataIniFileName());
			return db;
		}

		/// <summary>
		/// A simulated device from the given device file lines; none for null.
		/// </summary>
		public static string Device(params string[] lines)
		{
			string path = null;
			if (lines != null)
			{
				path = Path.GetTempFileName();
				File.WriteAllLines(path, lines);
			}
			Environment.SetEnvironmentVariable("MEA_IT_DEVICE_FILE", path);
			return path;
		}

		/// <summary>
		/// Moves the device file away after 150 ms, while a run goes on: the device is unplugged.
		/// </summary>
		public static void UnplugSoon(string device)
		{
			Timer remove = new Timer { Interval = 150 };
			remove.Tick += delegate { remove.Stop(); File.Move(device, device + ".away"); };
			remove.Start();
		}

		public static MainForm Start()
		{
			MainForm form = new MainForm();
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// Answers the next form that matches, once it is shown, from a timer of the UI thread.
		/// </summary>
		public static void Answer(Func<Form, bool> match, Action<Form> answer)
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form form in new ArrayList(Application.OpenForms))
					if (form.Visible && match(form))
					{
						timer.Stop();
						answer(form);
						return;
					}
			};
			timer.Start();
		}

		/// <summary>
		/// Answers every message box with OK while the window lives; the list collects their texts.
		/// </summary>
		public static List<string> AnswerMessages(Form window)
		{
			List<string> texts = new List<string>();
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				if (window.IsDisposed)
					timer.Dispose();
				foreach (Form form in new ArrayList(Application.OpenForms))
					if (form.Visible && form.GetType().Name == "MessageBoxForm" && form.DialogResult == DialogResult.None)
					{
						foreach (FieldInfo field in form.GetType().GetFields(Any))
							if (field.FieldType == typeof(string))
								texts.Add((string)field.GetValue(form));
						form.DialogResult = DialogResult.OK;
					}
			};
			timer.Start();
			return texts;
		}

		public static void AnswerMessage(string caption, DialogResult result)
		{
			Answer(f => f.Text == caption, f => f.DialogResult = result);
		}

		/// <summary>
		/// Answers the MEA dialog of Load... or Measure... with an MEA ID.
		/// </summary>
		public static void AnswerMea(string id)
		{
			Answer(f => f is StartMeasurementForm, f =>
			{
				Form form = (Form)f;
				ComboBox mea = Get<ComboBox>(form, "cbMea");
				if (mea.Items.Contains(id))
					mea.SelectedItem = id;
				else
					Get<TextBox>(form, "tbMeaId").Text = id;
				Call(form, "btOK_Click", null, EventArgs.Empty);
			});
		}
	}
}
