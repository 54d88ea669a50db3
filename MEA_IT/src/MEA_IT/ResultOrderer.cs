using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace MEA_IT
{
	/// <summary>
	/// Orders the rows of the result list by one column. The electrode name (column 1) compares
	/// as text; the other columns compare by their number ("123 KOhm", "12.3°", "&lt;1" below 1,
	/// "&gt;10000" above 10000, "N/A" below every number).
	/// </summary>
	public class ResultOrderer : IComparer
	{
		private readonly int column;
		private readonly SortOrder order;

		public ResultOrderer(int column, SortOrder order)
		{
			this.column = column;
			this.order = order;
		}

		public int Compare(object x, object y)
		{
			string a = ((ListViewItem)x).SubItems[column].Text;
			string b = ((ListViewItem)y).SubItems[column].Text;
			int result = column == 1 ? string.CompareOrdinal(a, b) : Value(a).CompareTo(Value(b));
			return order == SortOrder.Descending ? -result : result;
		}

		private static double Value(string text)
		{
			if (text.StartsWith("<"))
				return double.Parse(text.Substring(1).Split(' ')[0], CultureInfo.CurrentCulture) - 0.5;
			if (text.StartsWith(">"))
				return double.Parse(text.Substring(1).Split(' ')[0], CultureInfo.CurrentCulture) + 0.5;
			double value;
			if (double.TryParse(text.Split(' ')[0].TrimEnd('°'), NumberStyles.Float, CultureInfo.CurrentCulture, out value))
				return value;
			return double.NegativeInfinity;
		}
	}
}
