/*
 * Renders a DataTable as a plain-text grid. One pass over all cells and one over the column names
 * find each column's widest text. Then the header row, a line of '=' and each data row are
 * written, with every value centred by PadCenter in a cell two characters wider than that maximum.
 * Cells are separated and closed with '|', and each line ends with "\n".
 */
using System.Data;
using System.Text;

namespace Torvoza.Galtenix.Library
{
    public class DataTableHelper
    {
        public static string ConvertDataTableToString(DataTable dataTable)
        {
            var stringBuilder = new StringBuilder();

            // Calculate the max length of each column senario.
            var maxLengths = new int[dataTable.Columns.Count];
            foreach (DataRow row in dataTable.Rows)
            {
                for (var i = 0; i < dataTable.Columns.Count; i++)
                {
                    var length = row[i].ToString().Length;

                    if (maxLengths[i] < length)
                    {
                        maxLengths[i] = length;
                    }
                }
            }

            // Calculate the max length of each column caption.
            for (var i = 0; i < dataTable.Columns.Count; i++)
            {
                // Column names widen a column too, so a header longer than every value in its
                // column still fits.
                var length = dataTable.Columns[i].ColumnName.Length;
                if (maxLengths[i] < length)
                {
                    maxLengths[i] = length;
                }
            }

            // Create their string representation.
            for (var i = 0; i < dataTable.Columns.Count; i++)
            {
                var caption = dataTable.Columns[i].ColumnName;
                stringBuilder.Append("|" + PadCenter(caption, maxLengths[i] + 2));
            }

            // Concatenate the pivot.
            stringBuilder.Append("|\n" + new string('=', stringBuilder.Length) + "\n");

            // Create the string representation of each line
            foreach (DataRow row in dataTable.Rows)
            {
                for (var i = 0; i < dataTable.Columns.Count; i++)
                {
                    var cell = row[i].ToString();
                    stringBuilder.Append("|" + PadCenter(cell, maxLengths[i] + 2));
                }
                stringBuilder.Append("|\n");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Splits the padding between both sides: the left gets the floor of half and the right
        /// gets the rest. For example, width 7 and "ab" give a difference of 5, so 2 spaces go left
        /// and 3 go right. Callers pass the column maximum plus 2, so the difference is never below
        /// 2 and every value has at least one space on each side.
        /// </summary>
        private static string PadCenter(string text, int maxLength)
        {
            var difference = maxLength - text.Length;
            return new string(' ', difference/2) + text + new string(' ', (int) (difference/2.0 + 0.5));
        }
    }
}
