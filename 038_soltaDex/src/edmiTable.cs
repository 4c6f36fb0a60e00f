using System;

namespace soltaDex
{
    /// <summary>
    /// Base class for tables returned by queries on sets and bags using SELECT expressions.
    /// The object also holds instance identifiers for the rows returned by the query. 
    /// </summary>
    public class edmiTable : edmiClass
        {
            // Query is a sub class of edmiTable and it is the main
            // edmiTable to manipulate data in the set.
            internal Query MQuery;

            /// <summary>
            /// Every cell accessor dereferences MRst.Handle directly, so only NumberOfRows,
            /// NumberOfColumns and ResultText tolerate a table without a result.
            /// </summary>
            internal ResultHandle MRst; // Null if not initialized

            internal int MErrno;
            private int MResultNumber; //Stored result number for this edmiTable

            private string _LastErrorText;
            //Id of instance returned by query.
            public string InstanceId;

            // Enable string formatting of dates and reals in result tables
            public ResultFormat ResultFormat;

            /// <summary>
            /// Most recent error description that belongs to the last edmiTable methods access.
            /// </summary>
            public string LastErrorText
            {
                get { return _LastErrorText; }
                set { _LastErrorText = value; }
            }

            /// <summary>
            /// Result created from bag or set 
            /// </summary>
            /// <param name="Rst">Result created on server</param>
            /// <remarks>The constructor also stores the result number by incrementing the static variable GResultNumber</remarks>

            internal edmiTable(ResultHandle Rst)
            {
                edmiContext.GResultNumber = edmiContext.GResultNumber + 1;
                MResultNumber = edmiContext.GResultNumber;

                MRst = Rst;
            }

            /// <summary>
            /// Index number of result table
            /// </summary>
            // Result table index, it is not the same number as the result table IDENTIFIER in schema
            //  or result table number returned in SdaiReflectionToolkit

            public int ResultNo
            {
                get
                {
                    return MResultNumber;
                }
            }

            /// <summary>
            /// Returns the <see cref="Query">Query</see> that created this object
            /// </summary>
            public Query Query
            {
                get
                {
                    return MQuery;
                }
            }

            /// <summary>
            /// Returns error code to the most recent call
            /// </summary>
            public int GetLastError
            {
                get
                {
                    return MErrno;
                }
            }

            /// <summary>
            /// Returns error description to the most recent call
            /// </summary>
            public string GetLastErrorText
            {
                get
                {
                    return Convert.ToString(GetErrorText(MErrno));
                }
            }


            /// <summary>
            /// Returns error text to error code number
            /// </summary>
            /// <param name="ErrorNumber">Value will be returned as description</param>
            public object GetErrorText(int ErrorNumber)
            {
                object functionReturnValue = default(object);
                if (ErrorNumber < 19000 | ErrorNumber > 100000000)
                {
                    functionReturnValue = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiErrorText(ErrorNumber));
                }
                else
                {
                    functionReturnValue = edmiContext.LastErrorText;
                }
                return functionReturnValue;
            }

            // -------------------------------Get cell value by index------- 

            /// <summary>
            /// Returns the value in a cell by specifying <paramref name="RowIndex"/> and <paramref name="ColumnIndex"/>.
            /// </summary>
            /// <param name="RowIndex">Zero-based index of the row</param>
            /// <param name="ColumnIndex">Zero-based index of the column</param>
            /// <returns>String formatted value in a cell</returns>
            /// <remarks></remarks>
            public string CellString(int RowIndex, int ColumnIndex)
            {
                // MErrno is read right after every native call so that it reflects this call only,
                // and callers check it before trusting the return value.
                string functionReturnValue = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiCellString(MRst.Handle, RowIndex + 1, ColumnIndex + 1));
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Return the value in a cell by specifying <paramref name="RowIndex "/>and <paramref name="ColumnName"/> without making 
            /// consideration of the attribute semantic.
            /// </summary>
            /// <param name="RowIndex">Zero based index of the row</param>
            /// <param name="ColumnName">Re-name of the query defined attribute</param>
            /// <returns>Returns the the value as string</returns>
            /// <remarks></remarks>
            public string CellStringBN(int RowIndex, string ColumnName)
            {
                string functionReturnValue = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiCellStringBN(MRst.Handle, RowIndex + 1, ColumnName));
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Returns the integer value in a cell
            /// </summary>
            /// <param name="RowIndex">Zero-based index of the row</param>
            /// <param name="ColumnIndex">Zero-based index of the column</param>
            /// <returns>Integer value in the cell</returns>
            /// <remarks></remarks>
            public Int64 CellInteger(int RowIndex, int ColumnIndex)
            {
                Int64 functionReturnValue = edmiCellInt(MRst.Handle, RowIndex + 1, ColumnIndex + 1);
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Return the value in a cell by specifying <paramref name="RowIndex "/>and <paramref name="ColumnName"/> without making 
            /// consideration of the attribute semantic.
            /// </summary>
            /// <param name="RowIndex">Zero-based index of the row</param>
            /// <param name="ColumnName">Re-name of the query defined attribute</param>
            /// <returns>Returns the the value as string</returns>
            /// <remarks></remarks>
            public string CellIntegerBN(int RowIndex, string ColumnName)
            {
                string functionReturnValue = Convert.ToString(edmiCellIntBN(MRst.Handle, RowIndex + 1, ColumnName));
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Return the <see cref="Double"/> value in a cell
            /// </summary>
            /// <param name="RowIndex">Zero-based index of the row</param>
            /// <param name="ColumnIndex">Zero-based index of the column</param>
            /// <returns>Real value in the cell</returns>
            /// <remarks></remarks>
            public double CellReal(int RowIndex, int ColumnIndex)
            {
                double functionReturnValue = edmiCellReal(MRst.Handle, RowIndex + 1, ColumnIndex + 1);
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Return the value in a cell by specifying <paramref name="RowIndex "/>and <paramref name="ColumnName"/> without making 
            /// consideration of the attribute semantic.
            /// </summary>
            /// <param name="RowIndex">Zero-based index of the row</param>
            /// <param name="ColumnName">Re-name of the query defined attribute</param>
            /// <returns>Returns the the value as string</returns>
            /// <remarks></remarks>
            public string CellRealBN(int RowIndex, string ColumnName)
            {
                string functionReturnValue = System.Convert.ToString(edmiCellRealBN(MRst.Handle, RowIndex + 1, ColumnName));
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Return the <see cref="ValueType.SdaiSelect">SdaiSelect</see> structure of a cell
            /// </summary>
            /// <param name="RowIndex">Zero-based index</param>
            /// <param name="ColumnIndex">Zero-based index</param>
            /// <return> <see cref="ValueType.SdaiSelect">SdaiSelect</see> structure of value in a cell</return>
            /// <remarks></remarks>
            public EDMIVBLib.tagSdaiSelect Cell(int RowIndex, int ColumnIndex)
            {
                EDMIVBLib.tagSdaiSelect functionReturnValue = default(EDMIVBLib.tagSdaiSelect);
                bool stop = false;
                bool again;

                // Random cell call, always make it the next after previous
                functionReturnValue.Type = edmiColType(MRst.Handle, ColumnIndex + 1);
                do
                {
                    again = false;
                    switch (functionReturnValue.Type)
                    {
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_STRING_TYPE:
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_NUMBER_TYPE:
                            functionReturnValue.Value.stringVal = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiCellString(MRst.Handle, RowIndex + 1, ColumnIndex + 1));
                            break;
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_INTEGER_TYPE:
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_INTEGER:
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_BOOLEAN:
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_LOGICAL:
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_DATE:
                            functionReturnValue.Value.intVal = edmiCellInt(MRst.Handle, RowIndex + 1, ColumnIndex + 1);
                            break;
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_INSTANCE_TYPE:
                            functionReturnValue.Value.instVal = edmiCellInt(MRst.Handle, RowIndex + 1, ColumnIndex + 1);
                            break;
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_LOGICAL_TYPE:
                            functionReturnValue.Value.logicalVal = edmiCellInt(MRst.Handle, RowIndex + 1, ColumnIndex + 1);
                            break;
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_BOOLEAN_TYPE:
                            functionReturnValue.Value.boolVal = edmiCellInt(MRst.Handle, RowIndex + 1, ColumnIndex + 1);
                            break;
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_AGGREGATE_TYPE_LIST:
                            functionReturnValue.Value.aggrVal = edmiCellInt(MRst.Handle, RowIndex + 1, ColumnIndex + 1);
                            break;
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_REAL_TYPE:
                            functionReturnValue.Value.realVal = edmiCellReal(MRst.Handle, RowIndex + 1, ColumnIndex + 1);
                            break;
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_STRING:
                            functionReturnValue.Value.enumVal = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiCellString(MRst.Handle, RowIndex + 1, ColumnIndex + 1));
                            break;
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_BINARY_TYPE:
                            functionReturnValue.Value.binVal = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiCellString(MRst.Handle, RowIndex + 1, ColumnIndex + 1));
                            break;
                        // Only the Type field is replaced here; the value field for the new type
                        // is filled on the second pass of the loop.
                        case (int)EDMIVBLib.tagEdmiValueType.SDAI_UNSET_TYPE:
                            {
                                functionReturnValue.Type = edmiCellType(MRst.Handle, RowIndex + 1, ColumnIndex + 1);
                                if (stop)
                                {
                                    break;
                                }
                                stop = true;
                                again = true;
                                break;
                            }
                    }
                } while (again);
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            //-------------------------------Get cell value by index------- 
            /// <summary>
            /// Returns the value in a cell by specifying <paramref name="RowNumber"/> and <paramref name="lColumnNumber"/>.
            /// </summary>
            /// <param name="RowNumber">Zero-based index of the row</param>
            /// <param name="lColumnNumber">Zero-based index of the column</param>
            /// <returns>String formatted value in a cell</returns>
            /// <remarks></remarks>
            public string CellText(long RowNumber = 1, long lColumnNumber = 1)
            {
                string functionReturnValue = null;

                // The cell is read once to set MErrno; on success it is read a second time for the
                // text, so every successful call costs two native reads.
                EDMIVBLib.tagSdaiSelect lCell = Cell((int)RowNumber, (int)lColumnNumber);

                if (MErrno == 0)
                {
                    functionReturnValue = SelectToText(Cell((int)RowNumber, (int)lColumnNumber));
                }
                else
                {
                    functionReturnValue = "";
                }
                return functionReturnValue;
            }

            /// <summary>
            /// Return the <see cref="ValueType.SdaiSelect">SdaiSelect</see> structure in a cell by 
            /// specifying <paramref name="RowIndex "/>and <paramref name="ColumnName"/>
            /// </summary>
            /// <param name="RowIndex">Zero-based index of the row</param>
            /// <param name="ColumnName">Re-name of the query defined attribute</param>
            /// <returns><see cref="ValueType.SdaiSelect">SdaiSelect</see> structure of value in a cell</returns>
            /// <remarks></remarks>
            public EDMIVBLib.tagSdaiSelect CellByName(int RowIndex, string ColumnName)
            {
                EDMIVBLib.tagSdaiSelect functionReturnValue = default(EDMIVBLib.tagSdaiSelect);
                bool stop = false;
                bool again;

                int columnIndex = edmiColumnIndex(MRst.Handle, ColumnName);
                if (columnIndex > 0)
                {
                    functionReturnValue.Type = edmiColType(MRst.Handle, columnIndex);
                    do
                    {
                        again = false;
                        switch (functionReturnValue.Type)
                        {
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_STRING_TYPE:
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_NUMBER_TYPE:
                                functionReturnValue.Value.stringVal = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiCellString(MRst.Handle, RowIndex + 1, columnIndex));
                                break;
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_INTEGER_TYPE:
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_INTEGER:
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_BOOLEAN:
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_LOGICAL:
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_DATE:
                                // Convert.ToInt32 throws OverflowException when the native integer
                                // does not fit in 32 bits, while Cell assigns the value without
                                // this check.
                                functionReturnValue.Value.intVal = Convert.ToInt32(edmiCellInt(MRst.Handle, RowIndex + 1, columnIndex));
                                break;
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_INSTANCE_TYPE:
                                functionReturnValue.Value.instVal = edmiCellInt(MRst.Handle, RowIndex + 1, columnIndex);
                                break;
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_LOGICAL_TYPE:
                                functionReturnValue.Value.logicalVal = edmiCellInt(MRst.Handle, RowIndex + 1, columnIndex);
                                break;
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_BOOLEAN_TYPE:
                                functionReturnValue.Value.boolVal = edmiCellInt(MRst.Handle, RowIndex + 1, columnIndex);
                                break;
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_AGGREGATE_TYPE_LIST:
                                functionReturnValue.Value.aggrVal = edmiCellInt(MRst.Handle, RowIndex + 1, columnIndex);
                                break;
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_REAL_TYPE:
                                functionReturnValue.Value.realVal = edmiCellReal(MRst.Handle, RowIndex + 1, columnIndex);
                                break;
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_STRING:
                                functionReturnValue.Value.enumVal = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiCellString(MRst.Handle, RowIndex + 1, columnIndex));
                                break;
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_BINARY_TYPE:
                                functionReturnValue.Value.binVal = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiCellString(MRst.Handle, RowIndex + 1, columnIndex));
                                break;
                            case (int)EDMIVBLib.tagEdmiValueType.SDAI_UNSET_TYPE:
                                {
                                    functionReturnValue.Type = edmiCellType(MRst.Handle, RowIndex + 1, columnIndex);
                                    if (stop)
                                    {
                                        break;
                                    }
                                    stop = true;
                                    again = true;
                                    break;
                                }
                        }
                    } while (again);
                }
                else
                {
                    functionReturnValue.Type = 21;
                }
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Return the value in a cell by specifying <paramref name="RowNumber "/>and <paramref name="ColumnName"/> without making 
            /// consideration of the attribute semantic.
            /// </summary>
            /// <param name="RowNumber">Zero-based index of the row</param>
            /// <param name="ColumnName">Re-name of the query defined attribute</param>
            /// <returns>Returns the the value as string</returns>
            /// <remarks></remarks>
            public string CellTextByName(long RowNumber, string ColumnName)
            {
                string functionReturnValue = null;
                EDMIVBLib.tagSdaiSelect lCell = CellByName((int)RowNumber, ColumnName);
                // The MErrno checked here was set when the cell was read, so an unreadable cell
                // gives an empty string instead of stale field values.
                if (MErrno == 0)
                {
                    functionReturnValue = SelectToText(lCell);
                }
                else
                {
                    functionReturnValue = "";
                }
                return functionReturnValue;
            }

            /// <summary>
            /// Returns the label of <paramref name="ColumnNumber"/>.
            /// </summary>
            /// <param name="ColumnNumber">Column index number</param>
            /// <returns>Label text for column index</returns>
            /// <remarks></remarks>
            public string ColumnLabel(int ColumnNumber)
            {
                string functionReturnValue = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiColumnName(MRst.Handle, ColumnNumber + 1));
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Returns the instance identifier of the instance that occurred in <paramref name="RowNumber"/>.
            /// </summary>
            /// <param name="RowNumber">Zero-based index number of the row</param>
            /// <returns>Instance number</returns>
            /// <remarks></remarks>
            public int RowInstanceId(int RowNumber)
            {
                // The native instance id is cast to int, so larger ids are truncated without
                // warning.
                int functionReturnValue = (int)edmiRowInstanceId(MRst.Handle, RowNumber + 1);
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Returns the number of the rows in the returned SdaiBag, SdaiSet or other SdaiAggregate
            /// </summary>
            /// <remarks></remarks>
            public int NumberOfRows
            {
                get
                {
                    int functionReturnValue = default(int);
                    if (!(MRst == null))
                    {
                        functionReturnValue = edmiRowCount(MRst.Handle);
                        MErrno = edmiRstAPIErrorCode(MRst.Handle);
                    }
                    else
                    {
                        functionReturnValue = 0;
                        MErrno = 19014;
                    }
                    return functionReturnValue;
                }
            }

            /// <summary>
            /// Returns the number of the columns of the returned SdaiBag, SdaiSet or other SdaiAggregate 
            /// by reading the SchemaResultSet
            /// </summary>
            /// <remarks></remarks>
            public int NumberOfColumns
            {
                get
                {
                    int functionReturnValue = default(int);
                    if (!(MRst == null))
                    {
                        functionReturnValue = edmiColumnCount(MRst.Handle);
                        MErrno = edmiRstAPIErrorCode(MRst.Handle);
                    }
                    else
                    {
                        functionReturnValue = 0;
                        MErrno = 19014;
                    }
                    return functionReturnValue;
                }
            }

            // ------------------------------- Misc utilities ----------------------
            /// <summary>
            /// Formatts standard packed date integer value into a string.
            /// </summary>
            /// <param name="PackedDate"></param>
            /// <param name="StringFormat">The approach STdtype - EPM / EPD  is enabled 
            ///     0.0.0.0: Format as string. "06/20/2005"
            ///     1.0.0.0: Format as integer. 20050601  
            ///     2.0.0.0: Format as string. "20050601"
            ///     3.0.0.0: Format as long int.　　Time of day, with or without date</param>
            /// <returns>"" if packed date integer can not be parsed</returns>
            /// <remarks></remarks>
            public string UnpackDateToString(int PackedDate, int StringFormat = 0)
            {
                string functionReturnValue = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiUnpackDateToString(PackedDate, StringFormat));
                // MErrno is taken from the result handle even though the unpack call does not use
                // it, so this method needs an initialized result.
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            public string[] ColumnText(object ColumnNumber)
            {
                string[] functionReturnValue = default(string[]);

                try
                {
                    long lRows = (long)NumberOfRows;
                    EDMIVBLib.tagSdaiSelect value;
                    if (lRows > 0)
                    {
                        // The array has exactly lRows slots; for example 3 rows give indexes 0 to
                        // 2.
                        functionReturnValue = new string[(int)(lRows - 1) + 1];
                        long i;
                        for (i = 0; i <= lRows - 1; i++)
                        {
                            value = Cell((int)i, Convert.ToInt32(ColumnNumber) - 1);
                            MErrno = edmiRstAPIErrorCode(MRst.Handle);
                            if (MErrno != 0)
                            {
                                functionReturnValue = new string[0];
                                return functionReturnValue;
                            }
                            functionReturnValue[(int)i] = SelectToText(value);
                        }
                    }
                    else
                    {
                        functionReturnValue = new string[0];
                    }
                }
                catch
                {
                    functionReturnValue = new string[0];
                }
                return functionReturnValue;
            }

            // ------------------------------------------ Utility functions
            //Returns a tagSdaiSelect structure as a string

            /// <summary>
            /// Return the <see cref="tagSdaiSelect">SdaiSelect</see> structure as printable string
            /// </summary>
            /// <param name="lCell"><see cref="tagSdaiSelect">SdaiSelect</see> structure to be priñted</param>
            /// <returns><see cref="tagSdaiSelect">SdaiSelect</see> structure in a printable formatt</returns>
            private string SelectToText(EDMIVBLib.tagSdaiSelect lCell)
            {

                string functionReturnValue = null;

                switch (lCell.Type)
                {
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_STRING_TYPE:
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_NUMBER_TYPE:
                        functionReturnValue = lCell.Value.stringVal;
                        break;
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_INTEGER_TYPE:
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_INTEGER:
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_BOOLEAN:
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_LOGICAL:
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_DATE:
                        functionReturnValue = Convert.ToString(lCell.Value.intVal);
                        break;
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_INSTANCE_TYPE:
                        functionReturnValue = Convert.ToString(lCell.Value.instVal);
                        break;
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_LOGICAL_TYPE:
                        // Unknown, true, false
                        if (lCell.Value.logicalVal == 0)
                            functionReturnValue = "False";
                        else if (lCell.Value.logicalVal == 2)
                            functionReturnValue = "True";
                        else
                            functionReturnValue = "Unknown";
                        break;
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_BOOLEAN_TYPE:
                        // A boolean is True only when the value is 2; every other value prints as
                        // False.
                        if (lCell.Value.boolVal == 2)
                            functionReturnValue = "True";
                        else
                            functionReturnValue = "False";
                        break;
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_AGGREGATE_TYPE_LIST:
                        functionReturnValue = Convert.ToString(lCell.Value.aggrVal);
                        break;
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_REAL_TYPE:
                        functionReturnValue = Convert.ToString(lCell.Value.realVal);
                        break;
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_ENUMERATION_TYPE_STRING:
                        functionReturnValue = Convert.ToString(lCell.Value.enumVal);
                        break;
                    case (int)EDMIVBLib.tagEdmiValueType.SDAI_BINARY_TYPE:
                        functionReturnValue = Convert.ToString(lCell.Value.binVal);
                        break;
                    // Unknown types, including the type 21 that CellByName sets for a missing
                    // column, print as an empty string.
                    default:
                        functionReturnValue = "";
                        break;
                }
                // This overwrites the MErrno that the caller may have set just before, with the
                // handle's current code.
                MErrno = edmiRstAPIErrorCode(MRst.Handle);
                return functionReturnValue;
            }

            /// <summary>
            /// Returns the whole result set as formatted text.
            /// </summary>
            public string ResultText
            {
                get
                {
                    string functionReturnValue = default(string);
                    if (!(MRst == null))
                    {
                        functionReturnValue = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiGetResultText(MRst.Handle));
                        MErrno = edmiRstAPIErrorCode(MRst.Handle);
                    }
                    else
                    {
                        functionReturnValue = "";
                        MErrno = 19014;
                    }
                    return functionReturnValue;
                }
            }

            public struct ValueType
            {
                public int intVal;

                public double realVal;

                public int boolVal;

                public int logicalVal;

                public string stringVal;

                public string enumVal;

                public int instVal;

                public int aggrVal;

                public string binVal;
            }

            /// <summary>
            /// Sequential layout keeps the Type field before Value in memory.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
            public struct tagSdaiSelect
            {
                public int Type;

                public ValueType Value;
            }
        }
}
