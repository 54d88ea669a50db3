/*
 * Builds a table of strings for export from measurements taken at several times on several
 * electrodes. The bitmask ExportValues selects which of impedance, phase, R and C are written.
 * CreateExportList first builds three header rows and one row per time, with each electrode's
 * value group placed side by side. It then optionally regroups the columns by value type, and
 * finally transposes the table when the direction is vertical. NValues supplies the group size
 * that the regrouping uses.
 */
using System;
using System.Collections.Generic;


namespace MEA_IT
{
    class ExportFile
    {
        public enum eDirection { horizontal, vertical }
        /// <summary>
        /// Each value is a separate bit so they can be combined; for example, impedance | phase =
        /// 3.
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
        /// <summary>
        /// Counts how many of the four flags are set: impedance | r gives 2, and 0 gives 0.
        /// </summary>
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
            // The three per-time lists must have equal lengths; Electrodes and each values array
            // are not checked against each other here.
            if (when.Count != values.Count || when.Count != comment.Count)
            {
                throw new Exception( "Lists with different sizes");
            }
            List<List<string>> table = new List<List<string>>();
            // Every row has the same shape: a label cell, N cells per electrode in the order
            // impedance, phase, R, C, and one closing cell. The closing cell is empty in the first
            // two rows, holds "Comment" in the third and holds the comment in data rows.
            List<string> row = new List<string>(); 
            table.Add(row);
             row.Add("ID");
            for (int i = 0;i<Electrodes.Count;i++)
            {
                if ((ExportValues& eValue.impedance)!= 0)
                {
                    // The ID row numbers electrodes from 1, repeating the number once for each
                    // selected value.
                    row.Add((i+1).ToString());
                }
                if ((ExportValues & eValue.phase) != 0)
                {
                    row.Add((i + 1).ToString());
                }
                if ((ExportValues & eValue.r) != 0)
                {
                    row.Add((i + 1).ToString());
                }
                if ((ExportValues & eValue.c) != 0)
                {
                    row.Add((i + 1).ToString());
                }
            }
            row.Add("");
            row = new List<string>();
            table.Add(row);
            row.Add("Electrode");
            for (int i = 0; i < Electrodes.Count; i++)
            {

                if ((ExportValues & eValue.impedance) != 0)
                {
                    row.Add(Electrodes[i]);
                }
                if ((ExportValues & eValue.phase) != 0)
                {
                    row.Add(Electrodes[i]);
                }
                if ((ExportValues & eValue.r) != 0)
                {
                    row.Add(Electrodes[i]);
                }
                if ((ExportValues & eValue.c) != 0)
                {
                    row.Add(Electrodes[i]);
                }
     
            }
            row.Add("");
            row = new List<string>();
            table.Add(row);
            row.Add("Date / Time");
            for (int i = 0; i < Electrodes.Count; i++)
            {

                if ((ExportValues & eValue.impedance) != 0)
                {
                    row.Add("Impedance [Ohm]");
                }
                if ((ExportValues & eValue.phase) != 0)
                {
                    row.Add("Phase [°]");
                }
                if ((ExportValues & eValue.r) != 0)
                {
                    row.Add("R [Ohm]");
                }
                if ((ExportValues & eValue.c) != 0)
                {
                    row.Add("C [pF]");
                }

            }
            row.Add("Comment");
            for (int i = 0; i < when.Count; i++)
            {
                row = new List<string>();
                table.Add(row);
                // The time is written in the current culture's default DateTime format.
                row.Add(when[i].ToString());
                // Data rows take their electrode count from values[i].Length, which must equal
                // Electrodes.Count for the cells to line up with the header rows.
                for (int j = 0; j < values[i].Length; j++)
                {
                    if ((ExportValues & eValue.impedance) != 0)
                    {
                        row.Add(values[i][j].impedance.ToString("0"));
                    }
                    if ((ExportValues & eValue.phase) != 0)
                    {
                        // Phase keeps one decimal place; the other values are rounded to whole
                        // numbers.
                        row.Add(values[i][j].phase.ToString("#.0"));
                    }
                    if ((ExportValues & eValue.r) != 0)
                    {
                        row.Add(values[i][j].r.ToString("0"));
                    }
                    if ((ExportValues & eValue.c) != 0)
                    {
                        row.Add(values[i][j].c.ToString("0"));
                    }
                }
                row.Add(comment[i]);
            }

            if (ExportPattern == ePattern.separate)
            {
                // Regrouping turns per-electrode groups into per-value blocks. With two electrodes
                // and impedance | phase, [label, Z1, P1, Z2, P2, last] becomes [label, Z1, Z2, P1,
                // P2, last] through the index 1 + i*nv + j.
                int nv = NValues(ExportValues);
                List<List<string>> regrouped = new List<List<string>>();
                // With no value selected, the table is left as it was built.
                if (nv > 0)
                {
                    foreach (List<string> line in table)
                    {
                        List<string> regroupedRow = new List<string>();
                        regroupedRow.Add(line[0]);
                        int electrodes = (line.Count - 2) / nv;
                        // The middle cells of every row must divide evenly by nv; a row that does
                        // not raises an exception.
                        if (electrodes * nv !=(line.Count - 2) )
                        {
                            throw new Exception("Internal error 4");
                        }
                        for (int j = 0; j < nv; j++)
                        {
                            for (int i = 0; i < electrodes; i++)
                            {
                                regroupedRow.Add(line[1 + i * nv + j]);
                            }
                        }
                        regroupedRow.Add(line[line.Count - 1]);
                        regrouped.Add(regroupedRow);
                    }
                    table = regrouped;
                }
            }
            if (ExportDirection == eDirection.vertical)
            {
                // Turns rows into columns. The first row's length fixes the number of columns, and
                // every later row is expected to have that same length.
                List<List<string>> transposed = new List<List<string>>();
                bool first = true;
                foreach (List<string> line in table)
                {
                    for (int i = 0; i < line.Count; i++)
                    {
                        if (first)
                        {
                            List<string> column = new List<string>();
                            transposed.Add(column);
                        }
                        transposed[i].Add(line[i]);
                    }
                    first = false;
                }
                table = transposed;
            }
            return table;
        }
    }
}
