using System;
using System.Collections.Generic;


namespace MEA_IT
{
    class ExportFile
    {
        public enum eDirection { horizontal, vertical }
        /// <summary>
        /// These values are bit flags and may be combined. NValues counts how many of the four are
        /// set; impedance | phase gives 2.
        /// </summary>
        public enum eValue { impedance = 1, phase = 2, r = 4, c = 8 }
        public enum ePattern { one, separate }

        public eDirection ExportDirection;
        public eValue ExportValues;
        public ePattern ExportPattern;
        public ExportFile(eDirection direction, eValue value,ePattern pattern)
        {
            ExportDirection = direction;
            ExportValues = value;
            ExportPattern = pattern;
        }
        public static int NValues(eValue values)
        {
            int sum = 0;
                    if ((values & eValue.impedance) != 0)
                    {
                        sum++;
                    }
                    if ((values & eValue.phase) != 0)
                    {
                        sum++;
                    }
                    if ((values & eValue.r) != 0)
                    {
                        sum++;
                    }
                    if ((values & eValue.c) != 0)
                    {
                        sum++;
                    }
                    return sum;
        }
        /// <summary>
        /// creates the output table
        /// </summary>
        /// <returns>output table with a size of 
        /// horizontal: [dates + 3][N * NumberofElectrodes + 2]
        /// vertical: [N * NumberofElectrodes + 2][dates + 3]
        /// where N is the requested number of values</returns>
        public List<List<string>> CreateExportList(List<string> Electrodes, List<DateTime> when, 
            List<ImpedanceValue[]> values, List<string> comment)
        {
            // when, values and comment are parallel lists, with one entry per measurement time.
            if (when.Count != values.Count || when.Count != comment.Count)
            {
                throw new Exception( "Lists with different sizes");
            }
            // Every row has the same frame: a label cell, then N cells per electrode grouped by
            // electrode in the order impedance, phase, R, C, then one trailing cell. The trailing
            // cell is empty in the first two header rows, "Comment" in the third, and the comment
            // text in data rows.
            List<List<string>> dd = new List<List<string>>();
            List<string> l = new List<string>(); 
            dd.Add(l);
             l.Add("ID");
            for (int i = 0;i<Electrodes.Count;i++)
            {
                if ((ExportValues& eValue.impedance)!= 0)
                {
                    l.Add((i+1).ToString());
                }
                if ((ExportValues & eValue.phase) != 0)
                {
                    l.Add((i + 1).ToString());
                }
                if ((ExportValues & eValue.r) != 0)
                {
                    l.Add((i + 1).ToString());
                }
                if ((ExportValues & eValue.c) != 0)
                {
                    l.Add((i + 1).ToString());
                }
            }
            l.Add("");
            l = new List<string>();
            dd.Add(l);
            l.Add("Electrode");
            for (int i = 0; i < Electrodes.Count; i++)
            {

                if ((ExportValues & eValue.impedance) != 0)
                {
                    l.Add(Electrodes[i]);
                }
                if ((ExportValues & eValue.phase) != 0)
                {
                    l.Add(Electrodes[i]);
                }
                if ((ExportValues & eValue.r) != 0)
                {
                    l.Add(Electrodes[i]);
                }
                if ((ExportValues & eValue.c) != 0)
                {
                    l.Add(Electrodes[i]);
                }
     
            }
            l.Add("");
            l = new List<string>();
            dd.Add(l);
            l.Add("Date / Time");
            for (int i = 0; i < Electrodes.Count; i++)
            {

                if ((ExportValues & eValue.impedance) != 0)
                {
                    l.Add("Impedance [Ohm]");
                }
                if ((ExportValues & eValue.phase) != 0)
                {
                    l.Add("Phase [°]");
                }
                if ((ExportValues & eValue.r) != 0)
                {
                    l.Add("R [Ohm]");
                }
                if ((ExportValues & eValue.c) != 0)
                {
                    l.Add("C [pF]");
                }

            }
            l.Add("Comment");
            for (int i = 0; i < when.Count; i++)
            {
                l = new List<string>();
                dd.Add(l);
                l.Add(when[i].ToString());
                // The number of cells follows values[i].Length, not Electrodes.Count; a data row
                // lines up with the headers only when both are equal.
                for (int j = 0; j < values[i].Length; j++)
                {
                    if ((ExportValues & eValue.impedance) != 0)
                    {
                        l.Add(values[i][j].impedance.ToString("0"));
                    }
                    if ((ExportValues & eValue.phase) != 0)
                    {
                        // "#.0" drops a leading zero, so 0 prints as .0 and 0.5 as .5.
                        l.Add(values[i][j].phase.ToString("#.0"));
                    }
                    if ((ExportValues & eValue.r) != 0)
                    {
                        l.Add(values[i][j].r.ToString("0"));
                    }
                    if ((ExportValues & eValue.c) != 0)
                    {
                        l.Add(values[i][j].c.ToString("0"));
                    }
                }
                l.Add(comment[i]);
            }

            // Regroups each row by value kind instead of by electrode. With nv = 2 and three
            // electrodes, [label, Z1, P1, Z2, P2, Z3, P3, tail] becomes [label, Z1, Z2, Z3, P1,
            // P2, P3, tail]. Index 1 + i * nv + j picks kind j of electrode i.
            if (ExportPattern == ePattern.separate)
            {
                int nv = NValues(ExportValues);
                List<List<string>> ddd = new List<List<string>>();
                // With no flag set, nothing is regrouped and rows hold only the label and trailing
                // cells.
                if (nv > 0)
                {
                    foreach (List<string> lll in dd)
                    {
                        List<string> nnn = new List<string>();
                        nnn.Add(lll[0]);
                        int nel = (lll.Count - 2) / nv;
                        if (nel * nv !=(lll.Count - 2) )
                        {
                            throw new Exception("Internal error 4");
                        }
                        for (int j = 0; j < nv; j++)
                        {
                            for (int i = 0; i < nel; i++)
                            {
                                nnn.Add(lll[1 + i * nv + j]);
                            }
                        }
                        nnn.Add(lll[lll.Count - 1]);
                        ddd.Add(nnn);
                    }
                    dd = ddd;
                }
            }
            // Transposes the table after any regrouping. Output rows are created only while
            // reading the first input row, so no later row may be longer than the first.
            if (ExportDirection == eDirection.vertical)
            {
                List<List<string>> ddd = new List<List<string>>();
                bool first = true;
                foreach (List<string> lll in dd)
                {
                    for (int i = 0; i < lll.Count; i++)
                    {
                        if (first)
                        {
                            List<string> ll = new List<string>();
                            ddd.Add(ll);
                        }
                        ddd[i].Add(lll[i]);
                    }
                    first = false;
                }
                dd = ddd;
            }
            return dd;
        }
    }
}
