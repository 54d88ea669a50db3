/*
 * A folder-based store of MEA records: each record has its own subfolder under a root, holding a
 * Mea.ini with its name, layout, first-usage date and reference flag, and a Data.txt of
 * tab-separated measurements after a version header line. MeaDb keeps a map from each record name
 * to its folder. SetPath must run first to scan the root and fill that map, and the other MeaDb
 * methods work from it. MeaDbEntry reads the ini when it is built, counts the data lines and
 * rewrites a version 1 file into the version 2 layout. Measurements are appended to Data.txt and
 * read back by position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Branelor.Usb;
using Branelor.ToolsSrc;

namespace MEA_IT {
   public class MeaDb {
      /// <summary>
      /// Root folder, set only by SetPath; AddNewMea creates new record folders under it.
      /// </summary>
      private string DbPath;

      /// <summary>
      /// Maps record name to full folder path; Dictionary keys keep names unique, and Add throws on
      /// a repeat.
      /// </summary>
      private Dictionary<string, string> PathFromMea = new Dictionary<string, string>();

      public MeaDb() {
      }

      /// <summary>
      /// Rebuilds the map from scratch by building a MeaDbEntry for every subfolder, so a scan can
      /// also create Data.txt files or convert version 1 files as a side effect.
      /// </summary>
      public void SetPath(string path) {
			DbPath = path;
			PathFromMea.Clear();
         DirectoryInfo directory = new DirectoryInfo(DbPath);
         DirectoryInfo[] sub_Directories = directory.GetDirectories();
         foreach (DirectoryInfo sub_directory in sub_Directories) {
            MeaDbEntry entry = GetEntryFromPath(sub_directory.FullName);
            // A folder whose entry has no Name, e.g. one without Mea.ini, is skipped; duplicate
            // Names across folders make Add throw.
            if (!string.IsNullOrEmpty(entry.Name)) {
               PathFromMea.Add(entry.Name, sub_directory.FullName);
            }
         }
      }

      public string[] GetMeas() {
         List<string> list = new List<string>();
         foreach (KeyValuePair<string, string> kvp in PathFromMea) {
            list.Add(kvp.Key);
         }
         return list.ToArray();
      }

		/// <summary>
		/// Returns false if newmea already belongs to another record, and throws if mea is unknown.
		/// Renaming to the same name is allowed and just rewrites the ini fields. Remove runs
		/// before Add, so that case does not hit a duplicate key.
		/// </summary>
		public bool ChangeMea(string mea, string newmea, string Layout, bool internalReference, DateTime firstUsage) {
			if (PathFromMea.ContainsKey(mea)) {
				if (newmea == mea || !PathFromMea.ContainsKey(newmea)) {
					string path = PathFromMea[mea];
					PathFromMea.Remove(mea);
					PathFromMea.Add(newmea, path);
					MeaDbEntry.SaveMeaDbEntry(path, newmea, Layout, internalReference, firstUsage);
					return true;
				} else {
					return false;
				}
			} else {
				throw new Exception("Original MEA ID does not exist!");
			}
		}

      /// <summary>
      /// Builds a folder name from the id plus a random suffix. For example, "A/B" becomes "A_B_"
      /// followed by the random part, since '/' is an invalid file name character.
      /// </summary>
      public string GetNewPathName(string meaid) {
         string guid = Path.GetRandomFileName().Replace(".", ""); // yes, this is not a guid any more but we still need a unique name. Note that there will be no extension
         foreach (char p in System.IO.Path.GetInvalidFileNameChars()) { 
            meaid = meaid.Replace(p, '_'); 
         } 
         return meaid + "_" + guid; 
      }

		/// <summary>
		/// A name already in the map returns false without touching the disk; otherwise the folder
		/// is created, mapped and given its Mea.ini.
		/// </summary>
		public bool AddNewMea(string mea, string Layout, bool internalReference, DateTime firstUsage) {
			if (!PathFromMea.ContainsKey(mea)) {
				string path = Path.Combine(DbPath, GetNewPathName(mea));
				Directory.CreateDirectory(path);
				PathFromMea.Add(mea, path);
				MeaDbEntry.SaveMeaDbEntry(path, mea, Layout, internalReference, firstUsage);
				return true;
			} else {
				return false;
			}
		}

      private MeaDbEntry GetEntryFromPath(string path) {
         return new MeaDbEntry(path);
      }

      /// <summary>
      /// An empty name returns null. An unknown name leaves path null, so Path.Combine throws
      /// inside the constructor's try, and the entry keeps its defaults, including the Name
      /// "Error".
      /// </summary>
      public MeaDbEntry GetEntry(string mea) {
         if (mea.Length > 0) {
            string path;
            PathFromMea.TryGetValue(mea, out path);
            return GetEntryFromPath(path);
         }
         return null;
      }

      /// <summary>
      /// Reads Mea.ini directly instead of building a full entry. An unknown name leaves path null,
      /// and Path.Combine then throws out of this method.
      /// </summary>
      public string GetLayout(string mea) {
         if (mea.Length > 0) {
            string path;
            PathFromMea.TryGetValue(mea, out path);
			   IniFileHandler meaFile = new IniFileHandler(Path.Combine(path, "Mea.ini"), false);
			   IniFileSection meaSection = meaFile["MEA"];
			   return meaSection.GetString("Layout", "");
         }
         return null;
      }
   }

   public class MeaDbEntry {
      #region private stuff
      private string EntryPath;

      // dbentry file data
      private string _Name;
		private string _MeaLayout;
		private bool _InternalReference;
		private DateTime _FirstUsage;

		 // dbentry db data
      private int _NumberOfMeasurements;

		/// <summary>
		/// Written into new headers and also used as the suffix of the temporary file during
		/// conversion, which gives "Data.tmp2".
		/// </summary>
		private const int CurrentDBVersion = 2;
		/// <summary>
		/// Moves Data.txt aside, writes a fresh header, then reads each old record from the moved
		/// file, where it is parsed as version 1, and appends it in version 2 form. increment is
		/// false because _NumberOfMeasurements already holds the count.
		/// </summary>
		private void ConvertDataBaseFile() {
			string path1 = Path.Combine(EntryPath, "Data.txt");
			string path2 = Path.Combine(EntryPath, "Data.tmp" + CurrentDBVersion);
			File.Move(path1, path2);
			CreateDatabaseHeaderEntry(path1);
			for (int i = 0; i < _NumberOfMeasurements; i++) {
				DateTime time;
				ImpedanceValue[] impedances;
				string comment;
				ReadMeasurement(i, out time, out impedances, out comment, true);
				SaveNewMeasurement(time, impedances, comment, false);
			}
		}
		/// <summary>
		/// Writes the header only when the file is missing, so existing data is never overwritten.
		/// </summary>
		private void CreateDatabaseHeaderEntry(string path) {
			if (!File.Exists(path)) {
				StreamWriter outputFile = File.CreateText(path);
				outputFile.Write("MEA-IT DB File / Version: " + CurrentDBVersion + "\n");
				outputFile.Dispose();
			}
		}
      /// <summary>
      /// The count is the number of lines after the header. Conversion runs only after the reader
      /// is disposed, because it moves this same file.
      /// </summary>
      private void CountMeasurements() {
         _NumberOfMeasurements = 0;
			// Determine number of recorded measurements
			string path = Path.Combine(EntryPath, "Data.txt");
			CreateDatabaseHeaderEntry(path);
			StreamReader inputFile = File.OpenText(path);
			string line = inputFile.ReadLine();
			int startIndex = line.IndexOf("Version:");
			// Skips "Version:" and the following space. For example, "MEA-IT DB File / Version: 2"
			// yields "2".
			int version = int.Parse(line.Substring(startIndex + 9));
			while (inputFile.ReadLine() != null) {
            _NumberOfMeasurements++;
			}
			inputFile.Dispose();
			if (version == 1) {
				ConvertDataBaseFile();
			}
      }
      #endregion

      #region public functions
      /// <summary>
      /// Only the date part of firstUsage is stored as ticks, so the time of day is lost.
      /// </summary>
      public static void SaveMeaDbEntry(string path, string name, string meaLayout, bool internalReference, DateTime firstUsage) {
         IniFileHandler meaFile = new IniFileHandler(Path.Combine(path, "Mea.ini"), false);
         IniFileSection meaSection = meaFile["MEA"];
         meaSection.SetString("Name", name);
         meaSection.SetString("Layout", meaLayout);
			meaSection.SetLong("FirstUsage", firstUsage.Date.Ticks);
			meaSection.SetBool("InternalReference", internalReference);
			meaFile.Save();
		}

      /// <summary>
      /// Defaults are set before the try. Fields are read in order, so an exception partway keeps
      /// the values already read and the defaults for the rest, and it also skips
      /// CountMeasurements.
      /// </summary>
      public MeaDbEntry(string path) {
         EntryPath = path;
			_Name = "Error";
			_MeaLayout = "MEA60.txt";
			_FirstUsage = new DateTime(1972, 2, 4, 19, 0, 0, DateTimeKind.Local);
			_InternalReference = false;
         try {
            IniFileHandler meaFile = new IniFileHandler(Path.Combine(EntryPath, "Mea.ini"), false);
            IniFileSection meaSection = meaFile["MEA"];
            _Name = meaSection.GetString("Name", "");
				_MeaLayout = meaSection.GetString("Layout", "");
				_FirstUsage = new DateTime(meaSection.GetLong("FirstUsage", _FirstUsage.Date.Ticks), DateTimeKind.Local);
				_InternalReference = meaSection.GetBoolean("InternalReference", false);
				CountMeasurements();
         } catch {}
      }

      public void SaveNewMeasurement(DateTime when, ImpedanceValue[] values, string comment) {
         SaveNewMeasurement(when, values, comment, true);
      }

      /// <summary>
      /// One line per measurement: ticks, value count, then an impedance and phase pair per value,
      /// then the comment, all tab-separated. With two values that is ticks, 2, z1, p1, z2, p2,
      /// comment.
      /// </summary>
      public void SaveNewMeasurement(DateTime when, ImpedanceValue[] values, string comment, bool increment) {
			StreamWriter outputFile = File.AppendText(Path.Combine(EntryPath, "Data.txt"));
         outputFile.Write(when.Ticks);
         outputFile.Write("\t");
         outputFile.Write(values.Length.ToString());
         outputFile.Write("\t");
         for (int i = 0; i < values.Length; i++) {
				outputFile.Write(values[i].impedance);
            outputFile.Write("\t");
				outputFile.Write(values[i].phase);
            outputFile.Write("\t");
         }
         outputFile.Write(comment);
         outputFile.Write("\n");
         outputFile.Dispose();
         if (increment) {
            _NumberOfMeasurements++;
         }
      }

      public void ReadMeasurement(int index, out DateTime when, out ImpedanceValue[] values, out string comment) {
         ReadMeasurement(index, out when, out values, out comment, false);
      }
      /// <summary>
      /// index is zero-based over the data lines after the header. An index past the end leaves
      /// tick 0, null values and a null comment. tmp selects the moved file during conversion.
      /// </summary>
      public void ReadMeasurement(int index, out DateTime when, out ImpedanceValue[] values, out string comment, bool tmp) {
         when = new DateTime(0, DateTimeKind.Unspecified);
         values = null;
			comment = null;

			string filename;
			if (tmp) {
				filename = Path.Combine(EntryPath, "Data.tmp" + CurrentDBVersion);
			} else {
				filename = Path.Combine(EntryPath, "Data.txt");
			}
			StreamReader inputFile = File.OpenText(filename);
			string line = inputFile.ReadLine();
			int startIndex = line.IndexOf("Version:");
			int version = int.Parse(line.Substring(startIndex + 9));
			while ((line = inputFile.ReadLine()) != null) {
            if (index == 0) {
               string[] arr = line.Split('\t');
               when = new DateTime(long.Parse(arr[0]), DateTimeKind.Local);
               List<ImpedanceValue> list = new List<ImpedanceValue>();
               int numberOfValues = int.Parse(arr[1]);
					// Version 1 lines hold one kOhm figure per value. It is scaled to Ohm, the
					// phase is set to -1, and the comment follows at position 2+n.
					if (version == 1) {
						for (int i = 0; i < numberOfValues; i++) {
							// in kOhm -> return Ohm
							list.Add(new ImpedanceValue(1000.0 * double.Parse(arr[2 + i]), -1, 1000));
						}
						comment = arr[2 + numberOfValues];
					} else {
						// Version 2 pairs start at position 2; with n=2 they are fields 2–5 and
						// the comment is field 6.
						for (int i = 0; i < numberOfValues; i++) {
							list.Add(new ImpedanceValue(double.Parse(arr[2 + 2 * i]), double.Parse(arr[3 + 2 * i]), 1000));
						}
						comment = arr[2 + 2 * numberOfValues];
					}
               values = list.ToArray();
               break;
            }
            index--;
			}
			inputFile.Dispose();
		}

      /// <summary>
      /// Skips the header and parses only the first field of each line as local ticks.
      /// </summary>
      public DateTime[] GetMeasurementDates() {
			StreamReader inputFile = File.OpenText(Path.Combine(EntryPath, "Data.txt"));
			string line = inputFile.ReadLine();
			List<DateTime> list = new List<DateTime>();
			while ((line = inputFile.ReadLine()) != null) {
            string[] arr = line.Split('\t');
            list.Add(new DateTime(long.Parse(arr[0]), DateTimeKind.Local));
			}
			inputFile.Dispose();
			return list.ToArray();
      }
      #endregion

      #region public properties
      public string Name {
         get { return _Name; }
      }

      public string MeaLayout {
         get { return _MeaLayout; }
      }

      public DateTime FirstUsage {
         get { return _FirstUsage; }
      }

      /// <summary>
      /// Kept in step with the file by SaveNewMeasurement's increment flag.
      /// </summary>
      public int NumberOfMeasurements {
         get { return _NumberOfMeasurements; }
      }

      public bool InternalReference {
         get { return _InternalReference; }
      }
      #endregion
   }
}
