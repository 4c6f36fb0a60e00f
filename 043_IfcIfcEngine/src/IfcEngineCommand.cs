using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Ifc.Base;
using IfcClasses = Ifc.Base.IfcClasses;

namespace Ifc.IfcEngine
{
	/// <summary>
	///     Queries instances and aggregates of a model loaded in the IFC engine.
	/// </summary>
	public class IfcEngineCommand : ICommand
	{
		/// <summary>
		/// Type codes passed to and returned by the engine; AddDataTableColumn maps each to a
		/// column type, and any other code throws.
		/// </summary>
		private const int SdaiAdb = 1;
		private const int SdaiAggregate = 2;
		private const int SdaiBoolean = 4;
		private const int SdaiEnum = 5;
		private const int SdaiInstance = 6;
		private const int SdaiInteger = 7;
		private const int SdaiLogical = 8;
		private const int SdaiReal = 9;
		private const int SdaiString = 10;
		private const int SdaiUnicode = 11;

		/// <summary>
		/// Engine handles are held as int, so the long passed to the constructor is truncated; the
		/// same cast is applied to instance and aggregate handles.
		/// </summary>
		private readonly int model;

		public IfcEngineCommand(long model)
		{
			this.model = (int)model;
		}

		/// <summary>
		/// Static, so every IfcEngineCommand shares one lock and engine calls run one at a time
		/// across all models.
		/// </summary>
		private static readonly object LockObject = new object();

		/// <summary>
		/// Filters and limits first, then adds alias columns to the rows that remain.
		/// </summary>
		public DataTable SelectInstances(string instanceClass, string attributes, string condition, bool includeSubTypes, int limit = 0)
		{
			var result = SelectInstances(instanceClass, condition, includeSubTypes, limit);
			if (result.Columns.Count > 0)
				ParseSelectAs(attributes, result);
			return result;
		}

		public DataTable SelectInstances(string instanceClass)
		{
			return SelectInstances(instanceClass, string.Empty, false);
		}

		/// <summary>
		/// The limit caps the rows read before the condition is applied, so a limit of 10 with a
		/// condition can return fewer than 10 rows. A limit of 0 or less means no cap.
		/// </summary>
		public DataTable SelectInstances(string instanceClass, string condition, bool includeSubTypes, int limit = 0)
		{
			lock (LockObject)
			{
				var resultset = includeSubTypes 
					? IfcEngine.xxxxGetEntityAndSubTypesExtentBN(model, instanceClass) 
					: IfcEngine.sdaiGetEntityExtentBN(model, instanceClass);

				var result = GetDataTableFromResultSet(resultset, limit);

				System.Diagnostics.Trace.WriteLine(
					$"SelectInstances of type '{instanceClass}' subtypes '{includeSubTypes}' -> {result.Rows.Count} objects", "IfcEngine");
				if (!string.IsNullOrEmpty(condition))
				{
					// The condition uses DataTable.Select expression syntax against the attribute
					// column names.
					var rows = result.Select(condition);
					if (rows.Any())
						return rows.CopyToDataTable();

					// CopyToDataTable throws on an empty sequence, so no matches gives a table
					// with no columns at all, not the empty schema.
					return new DataTable();
				}
				return result;
			}
		}

		/// <summary>
		///     Get the attributes of a single instance.
		/// </summary>
		/// <param name="instanceId"></param>
		/// <returns></returns>
		public DataRow GetInstance(long instanceId)
		{
			lock (LockObject)
			{
				IntPtr ptrName;
				// The entity is looked up again by name, because column layout and attribute reads
				// work on the entity handle.
				IfcEngine.engiGetEntityName(IfcEngine.sdaiGetInstanceType((int)instanceId), 10, out ptrName);
				var entityName = Marshal.PtrToStringAnsi(ptrName);
				var entity = IfcEngine.sdaiGetEntity(model, entityName);

				var attributes = CreateTableForEntity(entity, SetupTable(new DataTable()));
				AddRowFromInstace(entity, attributes, (int)instanceId, entityName);

				// Exactly one row is expected because a fresh table receives a single
				// AddRowFromInstace call.
				System.Diagnostics.Debug.Assert(attributes.Rows.Count == 1, "QueryInstance should only return one instance");

				var row = attributes.Rows[0];
				System.Diagnostics.Trace.WriteLine($"GetInstance '{instanceId}' -> {row.Field<string>("Type")}", "IfcEngineCommand");
				return row;
			}
		}

		/// <summary>
		///     Get a DataTable containing all members of the aggregate.
		///     If the aggregate contains other types than instances, the table will only contain one column, holding the primitive values.
		///     If the aggregate contains instances, all attributes will be returned and form a table containing multiple columns.
		///     N.B. Not to be confused with the term "Aggregates" in the context of modelling.
		/// </summary>
		/// <param name="aggregate"></param>
		/// <returns></returns>
		public DataTable GetAggregate(long aggregate)
		{
			lock (LockObject)
			{
				// An aggregate handle is treated like a result set, so the same member count and
				// element calls apply.
				var resultset = (int)aggregate;

				var count = IfcEngine.sdaiGetMemberCount(resultset);
				// An empty aggregate returns a table with no columns, whatever its element type.
				if (count == 0)
					return new DataTable();

				var type = 0;
				IfcEngine.engiGetAggrType(resultset, ref type);
				DataTable table;
				if (type == SdaiInstance)
				{
					// The aggregate contains instances.
					table = GetDataTableFromResultSet(resultset);
				}
				else
				{
					// Create a dataTable, 
					table = new DataTable();

					// Attribute name is empty, as this aggregate does not have any column headers.
					AddDataTableColumn(table, type, string.Empty);


					// Every non-instance element type writes into the single column at index 0;
					// types outside the switch leave the cell null.
					for (var i = 0; i < count; i++)
					{
						IntPtr ptrString = IntPtr.Zero;
						object val = null;
						int intVal = 0;
						double fltVal = 0;

						var row = table.NewRow();
						switch (type)
						{
							case SdaiEnum:
							case SdaiString:
							case SdaiUnicode:
								IfcEngine.engiGetAggrElement(resultset, i, type, out ptrString);
								val = ptrString != IntPtr.Zero ? Marshal.PtrToStringAnsi(ptrString) : null;
								break;
							case SdaiBoolean:
							case SdaiLogical:
								IfcEngine.engiGetAggrElement(resultset, i, type, out intVal);
								val = intVal != 0;
								break;
							case SdaiInteger:
								IfcEngine.engiGetAggrElement(resultset, i, type, out intVal);
								val = intVal;
								break;
							case SdaiReal:
								IfcEngine.engiGetAggrElement(resultset, i, type, out fltVal);
								val = fltVal;
								break;
						}
						row.SetField(0, val);

						table.Rows.Add(row);
					}
				}
				System.Diagnostics.Trace.WriteLine($"GetAggregate '{aggregate}' -> {table.Rows.Count} rows", "IfcEngineCommand");
				return table;
			}
		}

		/// <summary>
		/// Entities can differ between rows, so columns are the union of every entity's attributes.
		/// A row only fills its own entity's columns and leaves the rest null.
		/// </summary>
		private DataTable GetDataTableFromResultSet(long aggregate, int limit = 0)
		{
			// Check that aggregate has instances.
			var resultset = (int)aggregate;
			var count = IfcEngine.sdaiGetMemberCount(resultset);
			var result = new DataTable();
			if (count == 0)
				return result;

			// Example: 500 members with a limit of 100 reads only members 0 to 99.
			if (limit > 0 && count > limit)
				count = limit;
			
			// Create necessary columns for each entity type present in the resultset.
			var instances = new List<string>();
			SetupTable(result);

			for (var i = 0; i < count; i++)
			{
				int instance;
				IfcEngine.engiGetAggrElement(resultset, i, SdaiInstance, out instance);

				IntPtr ptrEntityName;
				IfcEngine.engiGetEntityName(IfcEngine.sdaiGetInstanceType(instance), 10, out ptrEntityName);
				var entityName = Marshal.PtrToStringAnsi(ptrEntityName);
				var entity = IfcEngine.sdaiGetEntity(model, entityName);

				// Columns are added only the first time an entity name is seen, so adding the same
				// columns twice is avoided.
				if (!instances.Contains(entityName))
				{
					instances.Add(entityName);
					CreateTableForEntity(entity, result);
				}

				AddRowFromInstace(entity, result, instance, entityName);
			}
			return result;
		}

		/// <summary>
		/// The table must already hold Type, InstanceId and this entity's columns; SetField throws
		/// if a named column is missing.
		/// </summary>
		private static void AddRowFromInstace(int entity, DataTable table, int instance, string entityName)
		{
			var row = table.NewRow();
			var attributeCount = IfcEngine.engiGetEntityNoArguments(entity);
			// Column 0 is type.
			// Column 1 is id

			row.SetField("Type", entityName?.ToUpper());
			row.SetField("InstanceId", instance);

			for (var a = 0; a < attributeCount; a++)
			{
				// Add the attribute for the instance.
				int attributeType = 0;
				IntPtr ptrEntityArgumentName;
				IfcEngine.engiGetEntityArgumentName(entity, a, 10, out ptrEntityArgumentName);
				IfcEngine.engiGetEntityArgumentType(entity, a, ref attributeType);
				var attributeName = Marshal.PtrToStringAnsi(ptrEntityArgumentName);

				// Empty names are skipped here, so the positional branch below is reached only for
				// names made only of whitespace.
				if (string.IsNullOrEmpty(attributeName))
					continue;
				
				// Get the value of the attribute.
				var value = GetAttributeValue(instance, attributeType, attributeName);

				if (string.IsNullOrWhiteSpace(attributeName))
				{
					// If the attribute does not have a name, the value is set in the column named after its index.
					row.SetField(System.Convert.ToString(a), value);
				}
				else if (row.IsNull(attributeName))
				{
					row.SetField(attributeName, value);
				}
			}
			table.Rows.Add(row);
		}

		/// <summary>
		/// The attribute type comes from the entity definition and chooses how the engine is asked
		/// for the value. Unknown types throw.
		/// </summary>
		private static object GetAttributeValue(int instance, int attributeType, string attributeName)
		{
			object value = null;
			int longVal = 0;
			IntPtr strVal = IntPtr.Zero;
			double fltVal = 0;
			switch (attributeType)
			{
				case SdaiEnum:
					IfcEngine.sdaiGetAttrBN(instance, Encoding.UTF8.GetBytes(attributeName), SdaiString, out strVal);
					if (strVal != IntPtr.Zero)
					{
						// Enum values come back wrapped in dots, which are stripped, so
						// ".ELEMENT." becomes "ELEMENT".
						value = Marshal.PtrToStringAnsi(strVal)?.Replace(".", "");
					}
					break; 
				case SdaiString:
				case SdaiUnicode:
					IfcEngine.sdaiGetAttrBN(instance, Encoding.UTF8.GetBytes(attributeName), SdaiUnicode, out strVal);
					value = strVal != IntPtr.Zero ? Marshal.PtrToStringUni(strVal) : null;
					break; 
				// Boolean and Logicals are stored as int pointers.
				case SdaiBoolean:
				case SdaiLogical:
					IfcEngine.sdaiGetAttrBN(instance, attributeName, SdaiBoolean, out longVal);
					value = longVal != 0;
					break;
				case SdaiAggregate:
					IfcEngine.sdaiGetAttrBN(instance, attributeName, SdaiAggregate, out longVal);
					// A zero handle means the attribute is unset and gives null; otherwise the
					// cell holds the raw aggregate handle, which can be passed to GetAggregate.
					value = longVal != 0 ? (object)longVal : null;
					break;
				case SdaiInstance:
					IfcEngine.sdaiGetAttrBN(instance, attributeName, SdaiInstance, out longVal);
					// The instance handle can be passed to GetInstance.
					value = longVal != 0 ? (object)longVal : null;
					break;
				case SdaiInteger:
					IfcEngine.sdaiGetAttrBN(instance, attributeName, SdaiInteger, out longVal);
					value = longVal;
					break;
				case SdaiReal:
					IfcEngine.sdaiGetAttrBN(instance, attributeName, SdaiReal, out fltVal);
					value = fltVal;
					break;
				case SdaiAdb:
					IfcEngine.sdaiGetAttrBN(instance, attributeName, SdaiAdb, out longVal);
					if (longVal == 0)
					{
						value = null;
					}
					else
					{
						string typePath;
						value = GetAdbValue(attributeName, longVal, out typePath);
						if (!string.IsNullOrEmpty(typePath))
						{
							// Wrap the value in the class named by the type path.
							var assembly = typeof(IfcClasses.IfcRoot).Assembly;
							// The lookup ignores case, so an upper-case engine type path can still
							// match a class name. If no class matches, CreateInstance returns null
							// and the cell is null.
							value = assembly.CreateInstance("Ifc.Base.IfcClasses." + typePath, true, BindingFlags.CreateInstance, null, new[] { value }, null, new object[0]);
						}
					}
					break;
				default:
					throw new NotImplementedException("Data type not implemented");
			}
			return value;
		}

		/// <summary>
		/// The type path names the defined type of the select value. The caller uses it to wrap the
		/// value, and the enum branch uses it to tell booleans apart.
		/// </summary>
		private static object GetAdbValue(string attributeName, int longVal, out string typePath)
		{
			object value = null;
			IntPtr attributeValue = IntPtr.Zero;
			var intVal = 0;
			var fltVal = 0.0;

			var attributeType = IfcEngine.sdaiGetADBType(longVal);
			
			IntPtr pStrTypePath = IntPtr.Zero;
			IfcEngine.sdaiGetADBTypePath(longVal, 0, out pStrTypePath);
			typePath = Marshal.PtrToStringAnsi(pStrTypePath);

			switch (attributeType)
			{
				case SdaiEnum:
					IfcEngine.sdaiGetADBValue(longVal, SdaiString, out attributeValue);
					if (attributeValue != IntPtr.Zero)
					{
						value = Marshal.PtrToStringAnsi(attributeValue)?.Replace(".", "");
					}
					if (typePath != null && (typePath.Equals("IFCBOOLEAN", StringComparison.InvariantCultureIgnoreCase) || typePath.Equals("IFCLOGICAL", StringComparison.InvariantCultureIgnoreCase)))
					{
						// Boolean and logical defined types arrive as enum text, so "T" becomes
						// true; anything else, including "U" for a logical, becomes false.
						value = value != null && (string)value == "T";
					}
					break;
				case SdaiString:
				case SdaiUnicode:
					IfcEngine.sdaiGetADBValue(longVal, SdaiUnicode, out attributeValue);
					value = attributeValue != IntPtr.Zero ? Marshal.PtrToStringUni(attributeValue) : null;
					break;
				// Boolean and Logicals are stored as int pointers.
				case SdaiBoolean:
				case SdaiLogical:
					IfcEngine.sdaiGetADBValue(longVal, SdaiBoolean, out intVal);
					value = intVal != 0;
					break;
				case SdaiInteger:
					IfcEngine.sdaiGetADBValue(longVal, SdaiInteger, out intVal);
					value = intVal;
					break;
				case SdaiReal:
					IfcEngine.sdaiGetADBValue(longVal, SdaiReal, out fltVal);
					value = fltVal;
					break;
				default:
					throw new NotImplementedException($"ADB data type not implemented: {attributeType}, {attributeName}");
			}
			return value;
		}

		/// <summary>
		///  Add the type and instance id columns to a datatable.
		/// </summary>
		/// <param name="table"></param>
		/// <returns></returns>
		private static DataTable SetupTable(DataTable table)
		{
			// Column order matters: Type is index 0 and InstanceId is index 1.
			table.Columns.Add("Type");
			table.Columns.Add("InstanceId", typeof(long));
			return table;
		}

		/// <summary>
		///  Create a datatable that can be used to hold all attributes applicable for the entity.
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="table"></param>
		/// <returns></returns>
		private static DataTable CreateTableForEntity(int entity, DataTable table)
		{
			// Gather all the columns from the entirety of the instances.
			var noEntityArguments = IfcEngine.engiGetEntityNoArguments(entity);
			for (var a = 0; a < noEntityArguments; a++)
			{
				// Add the attribute for the instance.
				int attributeType = 0;
				IntPtr ptrEntityArgumentName;
				IfcEngine.engiGetEntityArgumentName(entity, a, 10, out ptrEntityArgumentName);
				IfcEngine.engiGetEntityArgumentType(entity, a, ref attributeType);
				var attributeName = Marshal.PtrToStringAnsi(ptrEntityArgumentName);

				if (string.IsNullOrWhiteSpace(attributeName))
				{
					// If the attribute does not have a name, the column is named attribute n, started from 0. 
					attributeName = System.Convert.ToString(a);
				}
				AddDataTableColumn(table, attributeType, attributeName);
			}
			return table;
		}

		/// <summary>
		///  Add a new column to a datatable.
		/// </summary>
		/// <param name="table"></param>
		/// <param name="attributeType"></param>
		/// <param name="name"></param>
		private static void AddDataTableColumn(DataTable table, long attributeType, string name)
		{
			Type type = null;
			switch (attributeType)
			{
				case SdaiAdb:
					type = typeof(object);
					break;
				case SdaiAggregate:
				case SdaiInstance:
					type = typeof(long);
					break;
				case SdaiReal:
					type = typeof(double);
					break;
				case SdaiBoolean:
				case SdaiLogical:
					type = typeof(bool);
					break;
				case SdaiInteger:
					type = typeof(int);
					break;
				case SdaiEnum:
				case SdaiString:
				case SdaiUnicode:
					type = typeof(string);
					break;
				default:
					throw new ApplicationException("Unknown type: col.datatype");
			}

			// If the table already contains a columns with the name, skip if schema is compatible.
			if (table.Columns.Contains(name))
			{
				if (table.Columns[name].DataType == type)
					return;
				
				throw new NotImplementedException($"The Resultset already contains a column with the name '{name}' with a different datatype. This has not been implemented yet");
			}
			
			// Add the new column.
			table.Columns.Add(name, type);
		}

		/// <summary>
		///  Add alias columns, given as 'name->alias' or 'name[x:y]->alias', to the result set.
		/// </summary>
		/// <param name="attributes"></param>
		/// <param name="result"></param>
		private static void ParseSelectAs(string attributes, DataTable result)
		{
			if (!string.IsNullOrEmpty(attributes))
			{
				var attributeList = attributes.Split(new[] {','});
				foreach (var attribute in attributeList)
				{
					var alias = attribute.Trim();
					var sepPos = alias.IndexOf("->", StringComparison.Ordinal);
					// A separator at position 0, meaning no source name, and entries without "->"
					// are ignored without any error.
					if (sepPos > 0)
					{
						var selectAs = alias.Substring(0, sepPos);
						var newSelectAs = alias.Substring(sepPos + 2);
						// A bracket only at position 0 does not count as a substring request; such
						// an entry is handled as a plain copy.
						if (selectAs.IndexOf('[') > 0)
						{
							HandleSubstringSelectAs(selectAs, newSelectAs, result);
						}
						else
						{
							HandleCopySelectAs(selectAs, newSelectAs, result);
						}
					}
				}
			}
		}

		/// <summary>
		///  Copy a substring of an existing column to a new column to the given result set.
		/// </summary>
		/// <param name="selectWithSubstring"></param>
		/// <param name="aliasName"></param>
		/// <param name="result"></param>
		private static void HandleSubstringSelectAs(string selectWithSubstring, string aliasName, DataTable result)
		{
			// syntax is [oldName[x:y]->newName]

			var regex = new Regex(@"(.*)\[([0-9]+):([0-9]+)\]");
			var match = regex.Match(selectWithSubstring);

			if (!match.Success)
			{
				throw new ArgumentException("Wrong format on sub select: '" + selectWithSubstring + "'");
			}
			var selectName = match.Groups[1].Value;
			// Positions are one-based and inclusive: "Name[2:4]" gives start 1 and length 3, which
			// is characters 2 to 4.
			int start = int.Parse(match.Groups[2].Value) - 1; // this one is one based
			int length = int.Parse(match.Groups[3].Value) - start;

			// An unknown source name returns a null column, and reading its DataType then throws a
			// NullReferenceException.
			var existingColumn = result.Columns[selectName];
			var column = new DataColumn(aliasName, existingColumn.DataType);
			result.Columns.Add(column);

			// Generate the substrings
			foreach (DataRow row in result.Rows)
			{
				var str = row[existingColumn].ToString();
				// Throws if a value is shorter than the range; a null cell becomes an empty string
				// here and so throws too.
				var substr = str.Substring(start, length);
				row[column] = substr;
			}
		}

		/// <summary>
		///  Copy the result of an existing column to a new column to the given result set.
		/// </summary>
		/// <param name="selectName"></param>
		/// <param name="aliasName"></param>
		/// <param name="result"></param>
		private static void HandleCopySelectAs(string selectName, string aliasName, DataTable result)
		{
			var existingColumn = result.Columns[selectName];
			var column = new DataColumn(aliasName, existingColumn.DataType);
			result.Columns.Add(column);

			// Copy the values from the existing column to the new column.
			foreach (DataRow row in result.Rows)
			{
				row[column] = row[existingColumn];
			}
		}
	}
}
