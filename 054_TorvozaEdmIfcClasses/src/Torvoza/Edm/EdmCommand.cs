/*
 * Runs selections, single-instance and aggregate lookups, and named server queries through one
 * RemoteQuery, and turns each QueryResult into a DataTable. Every call checks GetLastError first
 * and throws EdmCommandException with the server's text and code, then writes a trace line under
 * this class's full name. GetDataTableFromResultSet is the shared converter: it builds columns
 * from the first row's cell types and labels, then fills one DataRow per result row. CreateCommand
 * binds the query and rejects null.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using soltaDex.edmiCOM;

namespace Torvoza.Edm
{
    public class EdmCommand
    {
        /// <summary>
        /// The query that every call runs through; CreateCommand sets it once.
        /// </summary>
        RemoteQuery query;

        /// <summary>
        /// A null query throws ArgumentNullException here, so the failure shows at creation instead
        /// of at the first query.
        /// </summary>
        public static EdmCommand CreateCommand(RemoteQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            var command = new EdmCommand()
            {
                query = query
            };

            return command;
        }

        /// <summary>
        /// Passes the class, attribute list and condition to the server unchanged. The result is
        /// converted with type info, so rows that carry instance ids get Type and InstanceId
        /// columns.
        /// </summary>
        public DataTable SelectInstances(string instanceClass, string attributes, string condition, bool includeSubTypes)
        {
            // This is the base query mode. With subtypes, the flag 32768 is ORed in, giving
            // 163840, and the mode goes to the server as is.
            long QueryMode = 131072;

            if (includeSubTypes)
                QueryMode |= 32768;

            // The zero and empty arguments are fixed; only class, attributes, condition and mode
            // vary per call.
            QueryResult result = query.SelectInstances(instanceClass, attributes, condition, 0, 0, "", "", "", QueryMode);

            if (result.GetLastError != 0)
                throw new EdmCommandException(result.GetLastErrorText, result.GetLastError);

            Trace.WriteLine(String.Format(
                    "SelectInstances of type '{0}' attributes '{4}' condition '{1}' subtypes '{2}' -> {3} objects",
                    instanceClass, condition, includeSubTypes, result.NumberOfRows, attributes), typeof(EdmCommand).FullName);

            return GetDataTableFromResultSet(result);
        }

        /// <summary>
        /// Shorthand that selects with an empty attribute list.
        /// </summary>
        public DataTable SelectInstances(string instanceClass, string condition, bool includeSubTypes)
        {
            return SelectInstances(instanceClass, string.Empty, condition, includeSubTypes);
        }

        /// <summary>
        /// Fetches one instance by id and returns the first row of the converted table. It relies
        /// on the query returning at least one row that carries an instance id, since both the
        /// trace and the result read Rows[0] and its Type column.
        /// </summary>
        public DataRow GetInstance(int instanceId)
        {
            long QueryMode = 131072;

            QueryResult result = query.QueryInstance(instanceId, "", QueryMode);

            if (result.GetLastError != 0)
                throw new EdmCommandException(result.GetLastErrorText, result.GetLastError);

            DataTable table = this.GetDataTableFromResultSet(result);

            Trace.WriteLine(String.Format("GetInstance '{0}' -> {1}", instanceId, table.Rows[0].Field<string>("Type")), typeof(EdmCommand).FullName);

            return table.Rows[0];
        }

        /// <summary>
        /// Returns the whole converted table for the aggregate id, unlike GetInstance, which keeps
        /// one row.
        /// </summary>
        public DataTable GetAggregate(int instanceId)
        {
            long QueryMode = 131072;

            QueryResult result = query.QueryAggregate(instanceId, "", "", 0, 0, "", QueryMode);

            if (result.GetLastError != 0)
                throw new EdmCommandException(result.GetLastErrorText, result.GetLastError);

            Trace.WriteLine(String.Format("QueryAggregate id '{0}' -> {1} objects", instanceId, result.NumberOfRows), typeof(EdmCommand).FullName);

            return GetDataTableFromResultSet(result);
        }

        /// <summary>
        /// Binds the string parameter as argument 1 before running the schema's function. The table
        /// has no Type column because type info is off, though InstanceId still appears if the
        /// first row carries an id.
        /// </summary>
        public DataTable ExecuteQuery(string schema, string function, string parameter)
        {
            query.SetQueryArgumentString(1, parameter, soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiSTRING);

            long executeMode = 0;

            QueryResult result = query.ExecuteQuery(schema, function, "", 0, "", 0, executeMode);

            if (result.GetLastError != 0)
                throw new EdmCommandException(result.GetLastErrorText, result.GetLastError);

            Trace.WriteLine(String.Format("Execute query '{0}'.'{1}' -> {2} rows", schema, function, result.NumberOfRows), typeof(EdmCommand).FullName);


            return GetDataTableFromResultSet(result, false);
        }

        /// <summary>
        /// An empty result gives a table with no columns and no rows. Whether Type and InstanceId
        /// exist is decided from row 0 only: a nonzero id there adds them for every row, and
        /// addTypeInfo false drops just Type.
        /// </summary>
        public DataTable GetDataTableFromResultSet(QueryResult result, bool addTypeInfo = true)
        {
            DataTable table = new DataTable();

            if (result.NumberOfRows == 0)
            {
                return table;
            }
            bool hasInstanceId = result.RowInstanceId(0) != 0;

            if (addTypeInfo)
            {
                if (hasInstanceId)
                {
                    table.Columns.Add("Type");
                }
            }
            if (hasInstanceId)
            {
                table.Columns.Add("InstanceId", typeof(int));
            }

            // Column types come from row 0's cells alone; a later row whose cell has another type
            // is still written into the same column.
            for (int i = 0; i < result.NumberOfColumns; i++)
            {
                var cell = result.Cell(0, i);
                var edmPrimitiveType = (soltaDex.EDMIVBLib.tagSdaiPrimitiveType)cell.Type;
                Type type = null;
                // REAL and EXPRESSSTRING become decimal, LOGICAL and BOOLEAN bool, and instance,
                // aggregate and integer cells int. Enum and string cells become string, and
                // GENERIC and NULL become object. The listed unsupported kinds throw, and any kind
                // not named leaves type null.
                switch (edmPrimitiveType)
                {
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiREAL:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiEXPRESSSTRING:
                        type = typeof(decimal);
                        break;

                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiLOGICAL:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiBOOLEAN:
                        type = typeof(bool);
                        break;
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiINSTANCE:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiAGGR:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiINTEGER:
                        type = typeof(int);
                        break;
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiENUM:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiSTRING:
                        type = typeof(string);
                        break;
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiGENERIC:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiNULL:
                        type = typeof(object);
                        break;
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiADB:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiBINARY:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiDATA:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiDATE_TIME:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiGENERIC_ENUM:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiGENERIC_TYPE:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiNUMBER:
                    case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiUNDEFINED_TYPE:
                        throw new ApplicationException("Unknown type: col.datatype");
                }


                string label = result.ColumnLabel(i);
                // A blank label is replaced by the column index as text, matching the name the
                // fill loop uses for unlabelled cells.
                if (string.IsNullOrWhiteSpace(label))
                {
                    label = Convert.ToString(i);
                }

                // A repeated label reuses the first column when the types agree; for example, two
                // string columns named Name share one column. Differing types throw
                // NotImplementedException.
                if (table.Columns.Contains(label))
                {
                    if (table.Columns[label].DataType != type)
                    {
                        throw new NotImplementedException(String.Format("The Resultset already contains a column with the name {0} with a different datatype. This has not been implemented yet", label));
                    }
                }
                else
                {
                    // A null type means the cell kind was not mapped, and no column is created for
                    // it.
                    if (type != null)
                    {
                        table.Columns.Add(label, type);
                    }
                }
            }

            int numRows = result.NumberOfRows;
            int numColumns = result.NumberOfColumns;

            // Each result row becomes one DataRow, kept in result order.
            for (int r = 0; r < numRows; r++)
            {
                var newRow = table.NewRow();
                if (addTypeInfo)
                {
                    if (hasInstanceId)
                    {
                        // The server's type name is upper-cased here, so the object store's class
                        // lookup has to ignore case.
                        newRow.SetField<string>("Type", result.GetType(r).ToUpper());
                    }
                }

                if (hasInstanceId)
                {
                    newRow.SetField<int>("InstanceId", result.RowInstanceId(r));
                }

                for (int c = 0; c < numColumns; c++)
                {
                    var cell = result.Cell(r, c);
                    var label = result.ColumnLabel(c);
                    // The value starts as DBNull, so a cell kind the switch does not name leaves
                    // the field empty.
                    object value = DBNull.Value;

                    var cellType = (soltaDex.EDMIVBLib.tagSdaiPrimitiveType)cell.Type;
                    switch (cellType)
                    {
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiREAL:
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiEXPRESSSTRING:
                            value = cell.Value.realVal;
                            break;

                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiLOGICAL:
                            value = cell.Value.logicalVal;
                            break;

                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiBOOLEAN:
                            value = cell.Value.boolVal;
                            break;

                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiINSTANCE:
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiGENERIC:
                            // An instance reference of zero or less becomes null, which SetField
                            // stores as DBNull; only positive ids are kept.
                            if (cell.Value.instVal > 0)
                            {
                                value = cell.Value.instVal;
                            }
                            else
                            {
                                value = null;
                            }
                            break;

                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiAGGR:
                            // Aggregate ids follow the same rule: a positive id is kept, and
                            // anything else becomes null.
                            if (cell.Value.aggrVal > 0)
                            {
                                value = cell.Value.aggrVal;
                            }
                            else
                            {
                                value = null;
                            }
                            break;

                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiINTEGER:
                            value = cell.Value.intVal;
                            break;

                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiENUM:
                            value = cell.Value.enumVal;
                            // An enum with no text, whether empty or null, becomes null instead of
                            // an empty string.
                            if (String.IsNullOrEmpty(Convert.ToString(value)))
                            {
                                value = null;
                            }
                            break;

                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiSTRING:
                            value = cell.Value.stringVal;
                            break;

                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiNULL:
                            value = null;
                            break;
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiADB:
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiBINARY:
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiDATA:
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiDATE_TIME:
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiGENERIC_ENUM:
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiGENERIC_TYPE:
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiNUMBER:
                        case soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiUNDEFINED_TYPE:
                            throw new ApplicationException("Unknown type: col.datatype");
                    }

                    if (string.IsNullOrWhiteSpace(label))
                    {
                        // Unlabelled cells are set in the column named after their index, e.g. "3".
                        newRow.SetField(Convert.ToString(c), value);
                    }
                    else
                    {
                        // Only an empty field is written, so with repeated labels the first
                        // non-null value wins. Name="A" then Name="B" leaves "A", while a null
                        // first value lets "B" through.
                        if (newRow.IsNull(label))
                        {
                            newRow.SetField(label, value);
                        }
                    }
                }
                table.Rows.Add(newRow);
            }


            return table;
        }
    }
}
