/*
 * Renders a DataTable as fixed-width text: a header row of column names, a line of '=' characters,
 * then one line per data row, with each cell centered between '|' separators. Each column's width
 * is the longest ToString value or column name in that column, plus two spaces.
 */
using System.Data;
using System.Text;
using Ifc.Base.IfcClasses;

namespace Ifc.Base
{
    public class DataTableHelper
    {
        public static string ConvertDataTableToString(DataTable dataTable)
        {
             var stringBuilder = new StringBuilder();
             // calc the col size by max character length in that column.  instead of having to pass in widths
             var widthArray = new int[dataTable.Columns.Count]; //string length.
             // Widths start at zero, so a column with no rows takes the width of its name alone.
             foreach(DataRow dr in dataTable.Rows)
             {
                 for(var colnum = 0; colnum < dataTable.Columns.Count; colnum ++)
                 {
                     var wid = dr[colnum].ToString().Length;
                     if(widthArray[colnum] < wid)
                     {
                         widthArray[colnum] = wid;
                     }
                 }
             }
             // if the col title is larger than the data in that column
             //make adjustment
             for(var colnum = 0; colnum < dataTable.Columns.Count; colnum ++)
             {
                 var wid = dataTable.Columns[colnum].ColumnName.Length;
                 if(widthArray[colnum] < wid)
                 {
                     widthArray[colnum] = wid;
                 }
             }

             for(var colnum = 0; colnum < dataTable.Columns.Count; colnum ++)
             {
                 var dataString = dataTable.Columns[colnum].ColumnName;
                 stringBuilder.Append("|" + PadCenter(dataString, widthArray[colnum] + 2));
             }
             // The '=' run is as long as the header text built so far, which does not include the
             // closing '|' appended in this same call.
             stringBuilder.Append("|\n" + new string('=', stringBuilder.Length) + "\n");
             foreach(DataRow dr in dataTable.Rows)
             {
                 for(var colnum = 0; colnum < dataTable.Columns.Count; colnum ++)
                 {
                     var dataString = dr[colnum].ToString();
                     stringBuilder.Append("|" + PadCenter(dataString, widthArray[colnum] + 2));
                 }
                 stringBuilder.Append("|\n");
             }

             return stringBuilder.ToString();
        }

        static string PadCenter(string text, int maxLength)
   {
        // Any odd space goes on the right. For maxLength 7 and a 4-character text, diff is 3,
        // which gives 1 space on the left and (int)(1.5 + 0.5) = 2 on the right. Callers always
        // pass at least the text length plus 2, so diff is never negative.
        var diff =  maxLength - text.Length;
        return new string(' ', diff/2) + text + new string(' ', (int) (diff/2.0 + .5));
    }
    }
}
