/*
 * Flattens per-item attribute values into a rectangular object grid for a spreadsheet, one row per
 * value. The constructor does all the work: for each entry of sheetReference it adds the
 * dynamic-column rows and then the standard-column rows stored under the same key. Where the log
 * has a match, it attaches the latest editor email and edit time. Result, RowCount and
 * ColumnFormats do not change once construction ends.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace SYVARO.ExcelExport.Attributes
{
    public class AttributeSheetWriter
    {
        /// <summary>
        /// Width of every row, dynamic or standard; the result grid and ColumnFormats both take
        /// their width from it.
        /// </summary>
        private const int DynamicColumnCount = 9;

        private readonly object[,] resultMatrix;
        private readonly int rowCount;

        public AttributeSheetWriter(IDictionary<string, string> sheetReference,
                                    IDictionary<string, IList<DynamicDataColumn>> dynamicColumns,
                                    IDictionary<string, IList<StandardDataColumn>> standard,
                                    IDictionary<string, LogData> log,
                                    string sheetReferenceName)
        {
            List<object[]> list = new List<object[]>();

            // Row order follows the enumeration order of sheetReference; an item with no entry in
            // either column dictionary adds no rows.
            foreach (var item in sheetReference)
            {
                IList<DynamicDataColumn> dyncols;
                if (dynamicColumns.TryGetValue(item.Key, out dyncols))
                {
                    foreach (DynamicDataColumn dynamicColumn in dyncols)
                    {
                        // Cells are: 0 label, 1 editor email, 2 edit time, 3 and 7 the placeholder
                        // "N/A", 4 sheetReferenceName, 5 the item's value in sheetReference, 6 the
                        // attribute value, 8 a fixed text.
                        var row = new object[DynamicColumnCount];

                        row[0] = dynamicColumn.Label;
                        LogData logdata;
                        LogDataPoint logInstance;
                        // A dynamic row gets log data only when the item has a log entry and that
                        // entry holds a point for this exact field. The lookup hashes
                        // DynFieldIdentifier, so it relies on its Equals and GetHashCode; without
                        // a match, cells 1 and 2 stay null.
                        if (log.TryGetValue(item.Key, out logdata) && logdata.Dynamic.TryGetValue(dynamicColumn.Field, out logInstance))
                        {
                            row[1] = logInstance.Email;
                            row[2] = logInstance.Date;
                        }
                        row[3] = "N/A";
                        row[4] = sheetReferenceName;
                        row[5] = sheetReference[item.Key];
                        row[6] = dynamicColumn.Value;
                        row[7] = "N/A";
                        row[8] = "galteNix";

                        list.Add(row);
                    }
                }

                IList<StandardDataColumn> standardDataColumns;
                if (standard.TryGetValue(item.Key, out standardDataColumns))
                {
                    foreach (StandardDataColumn standardColumn in standardDataColumns)
                    {
                        var row = new object[DynamicColumnCount];

                        row[0] = standardColumn.Column.ToString();
                        LogData logdata;
                        // Standard rows share the item-level log point, so every standard row of
                        // one item shows the same email and time.
                        if (log.TryGetValue(item.Key, out logdata))
                        {
                            row[1] = logdata.Standard.Email;
                            row[2] = logdata.Standard.Date;
                        }
                        row[3] = "N/A";
                        row[4] = sheetReferenceName;
                        row[5] = sheetReference[item.Key];
                        row[6] = standardColumn.Value;
                        row[7] = "N/A";
                        row[8] = "galteNix";

                        list.Add(row);
                    }
                }
            }

            // The row count is known only after the loops, so rows are gathered in a list first
            // and then copied. Example: item A with two dynamic values and one standard value, and
            // item B with none, give three rows and a 3 by 9 grid.
            resultMatrix = new object[list.Count, DynamicColumnCount];
            rowCount = list.Count;

            for (int rowIndex = 0; rowIndex < list.Count; rowIndex++)
            {
                for (int colIndex = 0; colIndex < DynamicColumnCount; colIndex++)
                {
                    resultMatrix[rowIndex, colIndex] = list[rowIndex][colIndex];
                }
            }
            // Every column gets format "C" except column 2, the edit-time column, which gets "D".
            ColumnFormats = Enumerable.Repeat("C", Result.GetLength(1)).ToArray();
            ColumnFormats[2] = "D";
        }

        public object[,] Result { get { return resultMatrix; } }
        public int RowCount { get { return rowCount; } }
        public string[] ColumnFormats { get; private set; }
    }
}
