/*
 * Flattens per-sheet dynamic and standard attribute values into a fixed nine-column object matrix
 * for a worksheet. For each entry of sheetReference, the dynamic columns found under its key
 * become rows first, then the standard columns. Each row gets the editor email and date from the
 * log entry with the same key, plus the sheet reference name and that sheet's reference value. The
 * rows are then copied into a rectangular array exposed as Result, with RowCount and one format
 * code per column alongside.
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.Office.ExcelExport.Attributes
{
    public class AttributeSheetWriter
    {

        private readonly object[,] resultMatrix;

        private readonly int rowCount;

        /// <summary>
        /// Width of every row, standard rows included; Result.GetLength(1) and the length of
        /// ColumnFormats both come from it.
        /// </summary>
        private const int DynamicColumnCount = 9;

        public AttributeSheetWriter( 
            IDictionary<string, string> sheetReference, 
            IDictionary<string, IList<DynamicDataColumn>> dynamicColumns, 
            IDictionary<string, IList<StandardDataColumn>> standard, 
            IDictionary<string, LogData> log,
            string sheetReferenceName)
        {

            var dataList = new List<object[]>();
            // Rows come out grouped by sheet in the dictionary's enumeration order, and a key
            // missing from both column dictionaries yields no rows. For example, two sheets with 3
            // dynamic and 2 standard columns each give 10 rows.
            foreach (var sheet in sheetReference)
            {
                IList<DynamicDataColumn> dynamicColumnList;
                IList<StandardDataColumn> standardDataColumns;

                if (dynamicColumns.TryGetValue(sheet.Key, out dynamicColumnList))
                {
                    foreach (var column in dynamicColumnList)
                    {
                        var data = new object[DynamicColumnCount];
                        data[0] = column.Label;

                        LogData logData;
                        LogDataPoint logDataPoint;
                        // Email and date are filled only when the log has an entry for the sheet
                        // and that entry has a point for this column's field; otherwise slots 1
                        // and 2 stay null.
                        if (log.TryGetValue(sheet.Key, out logData) && logData.Dynamic.TryGetValue(column.Field, out logDataPoint))
                        {
                            data[1] = logDataPoint.Email;
                            data[2] = logDataPoint.Date;
                        }

                        data[3] = "N/A";
                        data[4] = sheetReferenceName;
                        data[5] = sheetReference[sheet.Key];
                        data[6] = column.Value;
                        data[7] = "N/A";
                        data[8] = "galteNix";
                        dataList.Add(data);
                    }
                }

                if (standard.TryGetValue(sheet.Key, out standardDataColumns))
                {
                    foreach (var column in standardDataColumns)
                    {
                        var data = new object[DynamicColumnCount];
                        data[0] = column.Column.ToString();

                        LogData logData;
                        // Standard rows share the single per-sheet logData.Standard point instead
                        // of looking up one point per field.
                        if (log.TryGetValue(sheet.Key, out logData))
                        {
                            data[1] = logData.Standard.Email;
                            data[2] = logData.Standard.Date;
                        }

                        data[3] = "N/A";
                        data[4] = sheetReferenceName;
                        data[5] = sheetReference[sheet.Key];
                        data[6] = column.Value;
                        data[7] = "N/A";
                        data[8] = "galteNix";
                        dataList.Add(data);
                    }
                }
            }

            // Copies the jagged rows into a rectangular array; with no rows the array is 0 by 9
            // and RowCount is 0.
            resultMatrix = new object[dataList.Count, DynamicColumnCount];
            rowCount = dataList.Count;
            for (var i = 0; i < dataList.Count; i++)
            {
                for (var j = 0; j < DynamicColumnCount; j++)
                {
                    resultMatrix[i, j] = dataList[i][j];
                }
            }

            // Every column starts with format code "C", so there is exactly one code per matrix
            // column before the date slot is overridden.
            ColumnFormats = Enumerable.Repeat("C", Result.GetLength(1)).ToArray();

            // format index 2 dates
            ColumnFormats[2] = "D";
        }

        public object[,] Result
        {
            get
            {
                return resultMatrix;
            }
        }

        public int RowCount
        {
            get { return rowCount; }
        }

        public string[] ColumnFormats { get; private set; }
    }
}
