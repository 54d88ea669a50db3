using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.ComponentModel;

using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Branelor.ToolsSrc {
    #region IniFileHandler
    /// <summary>
    /// Ini file
    /// </summary>
    public class IniFileHandler {
        /// <summary>
        /// data holds sections that exist in the file or have been written to. tmp_data holds
        /// sections that were only looked up through the indexer, so reading a section never makes
        /// it appear in SectionNames or in the saved output.
        /// </summary>
        readonly Dictionary<string, IniFileSection> data;
        readonly Dictionary<string, IniFileSection> tmp_data;

        /// <summary>
        /// The current loaded file name
        /// </summary>
        public string CurrentFileName
        {
            get;
            private set;
        }

        /// <summary>
        /// On read and save operations the current encoding is used
        /// </summary>
        public Encoding CurrentEncoding
        {
            get;
            private set;
        }

        /// <summary>
        /// Whether the case-sensitivity option for the section names is set
        /// </summary>
        public bool IsSectionNameCaseSensitive
        {
            get;
            private set;
        }

        /// <summary>
        /// Whether to write sections with whitespaces after commas.
        /// </summary>
        public bool WriteWithBlanks
        {
            get;
            set;
        }

        /// <summary>
        /// When true, there will be an empty line written after every section
        /// </summary>
        public bool WriteWithEmptyLineAfterSection
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Constructor to create empty file
        /// </summary>
        public IniFileHandler(bool caseSensitive = false)
            : this(Encoding.UTF8, caseSensitive) {
        }

        /// <summary>
        /// Constructor to create empty file with specified encoding
        /// </summary>
        /// <param name="encoding">Encoding which is used for reading and writing ini stream</param>
        public IniFileHandler(Encoding encoding, bool caseSensitive = false)
            : this(string.Empty, encoding, caseSensitive) {
        }

        /// <summary>
        /// Constructs the ini file handler with the specified filename, and UTF8 encoding
        /// </summary>
        /// <param name="fileName">File from which to read the ini data</param>
        public IniFileHandler(string fileName, bool caseSensitive = false)
            : this(fileName, Encoding.UTF8, caseSensitive) {
        }

        /// <summary>
        /// Constructor which reads the file with this filename assigned the named encoding
        /// </summary>
        /// <param name="fileName">File from which to read the ini data</param>
        /// <param name="encoding">Encoding which is used for reading ini data</param>
        public IniFileHandler(string fileName, Encoding encoding, bool caseSensitive = false)
            : this(File.Exists(fileName) ? new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None) : null, encoding, caseSensitive) {
            // When the file does not exist, a null stream is passed on and the handler starts
            // empty, but this name is still kept so Save() can create the file later.
            CurrentFileName = fileName;
        }

        /// <summary>
        /// Constructs the ini file handler from the specified stream with UTF8 encoding
        /// </summary>
        /// <param name="stream">Stream from which to read</param>
        public IniFileHandler(Stream stream, bool caseSensitive = false)
            : this(stream, Encoding.UTF8, caseSensitive) {
        }

        /// <summary>
        /// Removes comment lines starting with ';' and collapses runs of blank lines into a single
        /// '\n', so the split that follows only gets content lines. A ';' inside a value stays.
        /// </summary>
        readonly Regex regRemoveEmptyAndCommentLines = new Regex(@"(^\s*;.*\r?\n)+|\r?\n(\s*\r?\n)*", RegexOptions.Multiline | RegexOptions.Compiled);
        /// <summary>
        /// Each line is a section "[name]", a "key=value" pair split at the first '=', or a "#name"
        /// hierarchy marker that tags the keys after it.
        /// </summary>
        readonly Regex regParseIniData = new Regex(@"
                (?<IsSection>
                    ^\s*\[(?<SectionName>[^\]]+)?\]\s*$
                )
                |
                (?<IsKeyValue>
                    ^\s*(?<Key>[^=]+)\s*=\s*(?<Value>.*)$
                )
                |
                (?<IsHierarchy>
                    ^\s*\#(?<HierarchyName>.*)$
                )",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);

        /// <summary>
        /// Constructor which reads the named stream with the specified encoding
        /// </summary>
        /// <param name="stream">Stream from which to read</param>
        /// <param name="encoding">Encoding which is used for reading</param>
        IniFileHandler(Stream stream, Encoding encoding, bool caseSensitive = false) {
            this.CurrentEncoding = encoding;
            this.IsSectionNameCaseSensitive = caseSensitive;
            // The case-sensitivity flag applies only to section names; keys inside a section are
            // always compared without regard to case.
            this.data = new Dictionary<string, IniFileSection>(caseSensitive ? StringComparer.InvariantCulture : StringComparer.InvariantCultureIgnoreCase);
            this.tmp_data = new Dictionary<string, IniFileSection>(caseSensitive ? StringComparer.InvariantCulture : StringComparer.InvariantCultureIgnoreCase);
            ReadIniData(stream, encoding);
        }

        /// <summary>
        /// Promotes a section to the saved list only if it is still in tmp_data. A section already
        /// in data is left as it is, so calling this twice does no harm.
        /// </summary>
        internal void MoveSectionFromTempToMainList(IniFileSection section) {
            if (tmp_data.ContainsKey(section.SectionName)) {
                data.Add(section.SectionName, section);
                tmp_data.Remove(section.SectionName);
            }
        }

        /// <summary>
        /// Indexer for this ini class which allows access to a specified section of this file (or creates one)
        /// </summary>
        /// <param name="sectionName">Name of the section</param>
        /// <returns>Ini class for this section</returns>
        public IniFileSection this[string sectionName] {
            // An unknown name gets a placeholder section from tmp_data, so this indexer never
            // returns null.
            get {
                if (!data.ContainsKey(sectionName)) {
                    if (!tmp_data.ContainsKey(sectionName))
                        tmp_data.Add(sectionName, new IniFileSection(sectionName, this));
                    return tmp_data[sectionName];
                } else
                    return data[sectionName];
            }
        }

        /// <summary>
        /// Creates a new section if it doesn't exist. Otherwise works the same as the indexer
        /// </summary>
        /// <param name="sectionName">Name of the section</param>
        /// <returns>Ini class for this section</returns>
        public IniFileSection AddSection(string sectionName) {
            // Goes through the indexer first so an existing section is returned unchanged, and a
            // new one is promoted so it is saved.
            var section = this[sectionName];
            MoveSectionFromTempToMainList(section);
            return section;
        }

        /// <summary>
        /// Gets all current section names
        /// </summary>
        public string[] SectionNames { get { return data.Keys.ToArray(); } }

        /// <summary>
        /// Checks whether the file has a specified section
        /// </summary>
        /// <param name="sectionName">Name of the section</param>
        /// <returns>True if present, false if it doesn't exist</returns>
        public bool HasSection(string sectionName) {
            return data.ContainsKey(sectionName);
        }

        /// <summary>
        /// Saves the current file back to the same file. Uses the CurrentFileName property.
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException"></exception>
        public void Save() {
            if (!string.IsNullOrEmpty(CurrentFileName))
                Save(CurrentFileName);
            else
                throw new FileNotFoundException("Filename is null or empty");
        }

        /// <summary>
        /// Saves the current data into a file with the current encoding
        /// </summary>
        public void Save(string fileName) {
            Save(fileName, CurrentEncoding);
        }

        public void Save(string fileName, Encoding encoding)
        {
            // creates all directories in path if they don't exist
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            // FileMode.Create truncates an existing file, so the whole file is rewritten from
            // data.
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                Save(fs, encoding);
        }

        /// <summary>
        /// Saves the file data into a writable stream
        /// </summary>
        /// <param name="stream"></param>
        public void Save(Stream stream) {
            Save(stream, Encoding.UTF8);
        }

        /// <summary>
        /// Saves the file data into a writable stream in the given encoding
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="encoding"></param>
        public void Save(Stream stream, Encoding encoding) {
            if (stream == null || stream == Stream.Null)
                throw new ArgumentNullException("stream");
            if (encoding == null)
                throw new ArgumentNullException("encoding");

            // The output is written in the encoding passed in, UTF-8 without a byte order mark.
            // Disposing the writer also closes the stream passed in.
            using (var sw = new StreamWriter(stream, encoding is UTF8Encoding ? new UTF8Encoding(false) : encoding)) {
                bool first_write = true;
                foreach (var section in data) {
                    // Keys that appear before any section header belong to the section with the
                    // empty name. That section is written without a header so the keys stay at the
                    // top of the file.
                    if (!string.IsNullOrEmpty(section.Key)) {
                        // The blank separator line goes before every header except the first, so
                        // the file never starts with an empty line.
                        if (!first_write && WriteWithEmptyLineAfterSection)
                            sw.WriteLine();
                        first_write = false;
                        sw.WriteLine("[{0}]", section.Key);
                    }
                    foreach (var keyvalue in section.Value) {
                        // Entries with an empty key or a null value are skipped on save.
                        if (!string.IsNullOrEmpty(keyvalue.Key) &&
                            keyvalue.Value != null) {
                            if (WriteWithBlanks)
                                sw.WriteLine("{0} = {1}", keyvalue.Key, keyvalue.Value.Value);
                            else
                                sw.WriteLine("{0}={1}", keyvalue.Key, keyvalue.Value.Value);
                        }
                    }
                }
                sw.Flush();
            }
        }

        #region read & write ini data
        void ReadIniData(Stream stream, Encoding encoding) {
            if (stream != null && stream != Stream.Null && encoding != null) {
                string currentSection = string.Empty;

                string content;

                // Disposing the reader also closes the stream, including the FileStream opened by
                // the file-name constructor.
                using (var sr = new StreamReader(stream, encoding))
                    content = sr.ReadToEnd();

                content = regRemoveEmptyAndCommentLines.Replace(content, "\n");
                var lines = content.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                string hierarchyName = string.Empty;

                foreach (var line in lines) {
                    var m = regParseIniData.Match(line);
                    if (m.Success) {
                        if (m.Groups["IsSection"].Length > 0) {
                            // reset hierarchy for each section
                            hierarchyName = string.Empty;

                            var newSectionStr = m.Groups["SectionName"].Value;
                            // When a section header repeats, the keys that follow are added to the
                            // existing section.
                            if (currentSection != newSectionStr) {
                                currentSection = newSectionStr;
                                if (!data.ContainsKey(newSectionStr))
                                    data.Add(newSectionStr, new IniFileSection(newSectionStr, this));
                            }
                        } else if (m.Groups["IsKeyValue"].Length > 0) {
                            if (!data.ContainsKey(currentSection))
                                data.Add(currentSection, new IniFileSection(currentSection, this));
                            // If a key is repeated within a section, Dictionary.Add throws and the
                            // load fails.
                            data[currentSection].Add(
                                m.Groups["Key"].Value.Trim(),
                                new IniFileKeyValue(m.Groups["Value"].Value, hierarchyName));
                        } else if (m.Groups["IsHierarchy"].Length > 0) {
                            hierarchyName = m.Groups["HierarchyName"].Value.Trim();
                            continue;
                        }
                    }
                }

                // now include things 
                foreach (var section in data) {
                    var keyvalues = section.Value;
                    if (keyvalues.AllKeys.Contains("*Include")) {
                        if (data.ContainsKey(keyvalues["*Include"])) {
                            var baseKeyvalues = data[keyvalues["*Include"]];
                            // iterate over base keys
                            foreach (var key in baseKeyvalues.AllKeys) {
                                if (!keyvalues.AllKeys.Contains(key))
                                    keyvalues.Add(key, baseKeyvalues.GetKeyValue(key));
                                else {
                                    var kv = keyvalues.GetKeyValue(key);
                                    // The local entry is removed and then added again if
                                    // non-empty, so an empty local value leaves the key absent
                                    // after the merge.
                                    keyvalues.Remove(key);
                                    if (!string.IsNullOrEmpty(kv.Value))
                                        keyvalues.Add(key, kv);
                                }
                            }
                        }
                        // The marker key is removed even when the named base section does not
                        // exist, so it is never written back.
                        keyvalues.Remove("*Include");
                    }
                }
            }
        }
        #endregion

    }
    #endregion

    #region IniFileKeyValue
    /// <summary>
    /// Represents a ini file key value
    /// </summary>
    public class IniFileKeyValue {

        /// <summary>
        /// Constructs a new ini file key value
        /// </summary>
        /// <param name="Value">The value</param>
        /// <param name="Hierarchy">The hierarchy of this key</param>
        public IniFileKeyValue(string Value, string Hierarchy)
        {
            this.Value = Value;
            this.Hierarchy = Hierarchy;
        }

        /// <summary>
        /// The string value of this file section entry 
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Specifies what hierarchy this ini entry has.
        /// Can be used e.g. for selecting the apropriate preset
        /// </summary>
        public string Hierarchy { get; }

        /// <summary>
        /// Returns the string representation of this ini file key value
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Value;
        }
    }
    #endregion

    #region IniFileSection
    /// <summary>
    /// Represents a section in a ini file
    /// </summary>
    public class IniFileSection : IEnumerable<KeyValuePair<string, IniFileKeyValue>> {

        /// <summary>
        /// The section name
        /// </summary>
        public string SectionName { get; private set; }

        readonly Dictionary<string, IniFileKeyValue> data = new Dictionary<string, IniFileKeyValue>(StringComparer.InvariantCultureIgnoreCase);

        readonly IniFileHandler IniFileHandler;

        /// <summary>
        /// creates a ini file section instance
        /// </summary>
        /// <param name="sectionName">section name</param>
        /// <param name="iniFileHandler">ini file which created her</param>
        public IniFileSection(string sectionName, IniFileHandler iniFileHandler) {
            this.SectionName = sectionName;
            this.IniFileHandler = iniFileHandler;
        }

        public IEnumerator<KeyValuePair<string, IniFileKeyValue>> GetEnumerator() {
            return data.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Removes all entries of this section
        /// </summary>
        public void Clear() {
            data.Clear();
        }

        public void Add(string key, IniFileKeyValue value) {
            data.Add(key, value);
        }

        public void Remove(string key)
        {
            data.Remove(key);
        }

        /// <summary>
        /// whether it has the specified key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool HasKey(string key) {
            return data.ContainsKey(key);
        }

        /// <summary>
        /// all section keys which are present
        /// </summary>
        public string[] AllKeys {
            get {
                return data.Keys.ToArray();
            }
        }

        /// <summary>
        /// gets the value string for this section key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string this[string key]
        {
            get
            {
                if (!data.TryGetValue(key, out IniFileKeyValue iniKeyValue))
                {
                    return null;
                }
                else
                    return iniKeyValue.Value;
            }
        }

        /// <summary>
        /// gets the ini key with value and hierarchy for this key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IniFileKeyValue GetKeyValue(string key) {
            if (data.ContainsKey(key))
                return data[key];
            else
                return null;
        }

        /// <summary>
        /// tries to correct a likely error case in which the value has the wrong separator
        /// This case can occur with different culture settings on the pc where the ini file is copies 
        /// to.
        /// </summary>
        /// <param name="defaultValue"></param>
        /// <param name="conv"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        static object GetDoubleValueFromStringInCaseOfError(object defaultValue, TypeConverter conv, string v)
        {
            string newValue;
            if (v.Contains("."))
                newValue = v.Replace(".", ",");
            else if (v.Contains(","))
                newValue = v.Replace(",", ".");
            else
                return defaultValue;

            try
            {
                return conv.ConvertFrom(newValue);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Backslashes are escaped first so the escapes added for newlines are not doubled again.
        /// Escaping keeps each value on a single line in the file.
        /// </summary>
        string EscapeString(string value) {
            value = value.Replace("\\", @"\\");
            value = value.Replace("\n", @"\n");
            value = value.Replace("\r", @"\r");

            return value;
        }

        string UnescapeString(string value) {
            // One pass from the left, so a stored "\\n" comes back as exactly the original text.
            if (value == null)
                return null;
            return Regex.Replace(value, @"\\[\\nr]", m => m.Value == @"\n" ? "\n" : m.Value == @"\r" ? "\r" : "\\");
        }

        /// <summary>
        /// tries to get the value of a given type for the given key
        /// </summary>
        /// <param name="key">the key to look for</param>
        /// <param name="defaultValue">the default value which is return if anything goes wrong</param>
        /// <param name="t">the type</param>
        /// <returns></returns>
        object GetValue(string key, object defaultValue, Type t) {

            if (!data.TryGetValue(key, out IniFileKeyValue iniKeyValue))
                return defaultValue;

            TypeConverter conv = TypeDescriptor.GetConverter(t);

            if (!conv.CanConvertFrom(typeof(string)))
                return defaultValue;

            try
            {
                return conv.ConvertFrom(iniKeyValue.Value);
            }
            catch (Exception)
            {
                // try to recover in special cases
                
                if (t == typeof(double))
                    return GetDoubleValueFromStringInCaseOfError(defaultValue, conv, iniKeyValue.Value);
                else if (t == typeof(bool) && iniKeyValue.Value == "1")
                    return true;
                else
                    return defaultValue;
            }
        }

        /// <summary>
        /// gets the value of specific type for this key in this section
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public T GetValue<T>(string key, T defaultValue) {
            return (T)GetValue(key, defaultValue, typeof(T));
        }

        /// <summary>
        /// Reads a string
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string GetString(string key, string defaultValue) {
            // The default value is also passed through UnescapeString, so backslash sequences in
            // it are converted too; a null default comes back as null.
            return UnescapeString(GetValue(key, defaultValue));
        }

        /// <summary>
        /// Reads a bool
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public bool GetBool(string key, bool defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a bool
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public bool GetBoolean(string key, bool defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a byte
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public byte GetByte(string key, byte defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a sbyte
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public sbyte GetSByte(string key, sbyte defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a short
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public short GetShort(string key, short defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a ushort
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public ushort GetUShort(string key, ushort defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a int
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public int GetInt(string key, int defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a uint
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public uint GetUInt(string key, uint defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a long
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public long GetLong(string key, long defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a ulong
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public ulong GetULong(string key, ulong defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a double
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public double GetDouble(string key, double defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a decimal
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public decimal GetDecimal(string key, decimal defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Reads a datetime (string format needs to be ISO 8601)
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public DateTime GetDateTime(string key, DateTime defaultValue) {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// Replaces any existing entry with the same key, and promotes the section so that a
        /// section first reached through the indexer is saved. The value is written with the
        /// current culture's ToString, and no hierarchy is set.
        /// </summary>
        void SetValueToString(string key, object value)
        {
            if (data.ContainsKey(key))
                data.Remove(key);
            IniFileHandler?.MoveSectionFromTempToMainList(this);

            data.Add(key, new IniFileKeyValue(value.ToString(), null));
        }

        /// <summary>
        /// Sets the value of a string
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetString(string key, string value) {
            value = EscapeString(value);
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a bool
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetBool(string key, bool value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a byte
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetByte(string key, byte value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a sbyte
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetsByte(string key, sbyte value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a short
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetShort(string key, short value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of an int
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetInt(string key, int value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a long
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetLong(string key, long value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a ushort
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetUShort(string key, ushort value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a uint
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetUInt(string key, uint value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a ulong
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetULong(string key, ulong value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a double
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetDouble(string key, double value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a decimal
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetDecimal(string key, decimal value) {
            SetValueToString(key, value);
        }

        /// <summary>
        /// Sets the value of a datetime (string format is ISO 8601)
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetDateTime(string key, DateTime value) {
            SetValueToString(key, value);
        }
    }
    #endregion

}
