/*
 * Holds named impedance threshold sets, one Ranges per MEA type. They are loaded from
 * ImpedanceRanges.txt and then completed with default sets for every type the layout reports. A
 * list keeps load order for access by index, while a dictionary serves lookups by name, and both
 * hold the same Ranges objects. ImpedanceValue derives R and C from a measured magnitude, phase
 * and frequency.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MEA_IT.Properties;
using AldaTix;

namespace MEA_IT
{
    public class ImpedanceRanges
    {
        /// <summary>
        /// One threshold set; the four limits default to 10, 20, 100 and 200. Clone copies every
        /// field into a new object, so edits to a clone leave the original unchanged.
        /// </summary>
        public class Ranges
        {
            public Ranges Clone()
            {
                return new Ranges()
                {
                    Name = Name,
                    InternalReference = InternalReference,
                    LowBad = LowBad,
                    LowGood = LowGood,
                    HighGood = HighGood,
                    HighBad = HighBad
                };
            }
            public string Name = "";
            public int InternalReference = 1;
            public double LowBad = 10;
            public double LowGood = 20;
            public double HighGood = 100;
            public double HighBad = 200;
        }
        /// <summary>
        /// Both collections share the same Ranges instances and must be added to together, so that
        /// Count, the index and the name lookup stay consistent.
        /// </summary>
        Dictionary<string, Ranges> dict = new Dictionary<string, Ranges>();
        List<Ranges> list = new List<Ranges>(); // keep order of items
        internal ImpedanceRanges()
        {
        }
        public ImpedanceRanges(string pathname, CMC_LayoutNet MeaLayout)
        {
            // The file must exist under pathname; StreamReader throws when it does not.
            StreamReader sr = new StreamReader(Path.Combine(pathname, "ImpedanceRanges.txt"));
            string line = sr.ReadLine();
            line = line?.Trim();
            // The first line, trimmed, must equal this header; otherwise, or in an empty file,
            // nothing from the file is used and only defaults are added.
            if (line == "Mea-IT Impedance Ranges")
            {

                int version = 0;
                while (true)
                {
                    // Reads key lines until "Table:". A Version line is parsed, and lines matching
                    // no key are ignored.
                    line = sr.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    line = line.Trim();
                    if (line.Length > "Version: ".Length && line.Substring(0, "Version: ".Length) == "Version: ")
                    {
                        version = int.Parse(line.Substring("Version: ".Length));
                    }
                    else if (line.Length > "Numbers: ".Length && line.Substring(0, "Numbers: ".Length) == "Numbers: ")
                    {
                        int numbers = int.Parse(line.Substring("Numbers: ".Length));
                    }
                    else if (line == "Table:")
                    {
                        break;
                    }
                }
                // Without a Version value above 0, the table that follows is not read.
                if (version > 0)
                {
                    // skip the line with the table header
                    line = sr.ReadLine();
                    if (line != null)
                    {
                        while (true)
                        {
                            line = sr.ReadLine();
                            if (line == null)
                            {
                                break;
                            }
                            line = line.Trim();
                            string[] field = line.Split('\t');
                            // Only trimmed lines with exactly seven tab-separated fields are used:
                            // field 0 is ignored, followed by the name, internal reference and
                            // four limits. Other lines, including blank ones, are skipped.
                            if (field.Length == 7)
                            {
                                Ranges r = new Ranges();
                                string key = field[1];
                                r.Name = key;
                                r.InternalReference = int.Parse(field[2]);
                                // A freshly constructed NumberFormatInfo has culture-independent
                                // settings, so limits are read with "." as the decimal separator
                                // whatever the system locale.
                                System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
                                r.LowBad = double.Parse(field[3], provider);
                                r.LowGood = double.Parse(field[4], provider);
                                r.HighGood = double.Parse(field[5], provider);
                                r.HighBad = double.Parse(field[6], provider);
                                // A name that appears twice in the file makes Dictionary.Add
                                // throw.
                                dict.Add(key, r);
                                list.Add(r);
                            }
                        }
                    }
                }
            }
            sr.Dispose();

            CMC_LayoutNet.CAvailTypesNet availtypes = MeaLayout.GetMeaConfig().GetAvail();
            // Types the file does not list receive default limits and are appended after the
            // file's entries.
            for (int i = 0; i < availtypes.Length; i++)
            {
                string key = availtypes.GetAvailType(i);
                if (!dict.ContainsKey(key))
                {
                    Ranges r = new Ranges();
                    r.Name = key;
                    dict.Add(key, r);
                    list.Add(r);
                }
            }
        }
        public Ranges this[string name]
        {
            get
            {
                // An unknown or null name yields a new default set that is not stored, so any
                // changes to it are lost.
                if (name == null || !dict.ContainsKey(name))
                {
                    return new Ranges();
                }
                return dict[name];
            }
        }
        public Ranges this[int i]
        {
            get
            {
                return list[i];
            }
        }
        public int Count
        {
            get
            {
                return list.Count;
            }
        }
        /// <summary>
        /// Makes a deep copy through the internal constructor, relying on names being unique, as
        /// loading ensures.
        /// </summary>
        public ImpedanceRanges Clone()
        {
            ImpedanceRanges i = new ImpedanceRanges();
            for (int ii = 0; ii < list.Count; ii++)
            {
                Ranges r = list[ii].Clone();
                i.list.Add(r);
                i.dict.Add(r.Name, r);
            }
            return i;
        }
    }
    public class ImpedanceValue
    {
        public double impedance;
        public double phase;
        public double frequency;
        public ImpedanceValue(double imp, double ph, double freq)
        {
            impedance = imp;
            phase = ph;
            frequency = freq;
        }
        public double r
        {
            get
            {
                // R = |Z|^2 / (|Z| cos phase) = |Z| / cos phase, with phase in degrees: 1000 Ohm
                // at 60° gives 2000 Ohm.
                double d = impedance * Math.Cos(Math.PI * phase / 180.0);
                double b = impedance * impedance;
                return b / d;
            }
        }
        public double c
        {
            get
            {
                // C = sin(phase) / (|Z| * 2π f) in farad, returned in pF: 1000 Ohm at 30° and 1000
                // Hz gives about 79577 pF, and a negative phase gives a negative C.
                double a = impedance * Math.Sin(Math.PI * phase / 180.0);
                double b = impedance * impedance;
                double x = a / b / 2.0 / Math.PI / frequency;
                return x * 1e+12; // Farad to pF
            }
        }
    }
}
