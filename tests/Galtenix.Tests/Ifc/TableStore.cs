/*
 * Backs the IFC object store base class with in-memory DataTables, so entity classes can be read
 * without a model file. Tests fill it through Add, AddAggregate and AddValueAggregate, which pass
 * the data to the nested command. The base class then queries that same command through GetCommand
 * for class tables, single rows and aggregates. Instances must be added before any aggregate that
 * lists them, because aggregate rows are copied from the instance rows at that moment. Setters on
 * the store change no table; each one appends a readable line to Writes, which tests assert on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;

namespace Galtenix.Tests.Ifc
{
    /// <summary>
    /// Test fake: an Ifc.Base object store whose model is held in DataTables, one table per entity
    /// class (columns InstanceId, Type and the attributes) and one table per aggregate. It runs the
    /// product's IfcObjectStoreBase and entity classes headless; writes are only recorded.
    /// </summary>
    internal class TableStore : IfcObjectStoreBase
    {
        /// <summary>
        /// Holds every table; the builder methods and GetCommand share this one instance, so the
        /// rows added here are the rows the base class reads.
        /// </summary>
        private readonly TableCommand command = new TableCommand();

        /// <summary>
        /// Each recorded write has the form "set #id.key=value", "link #id.key=#target", "aggregate
        /// #id.key=count", "append #id member" or "remove #id member".
        /// </summary>
        public readonly List<string> Writes = new List<string>();

        /// <summary>Adds an instance row of class type with the given attribute columns and values.</summary>
        public TableStore Add(long id, string type, params (string Column, object Value)[] values)
        {
            command.Add(id, type, values);
            return this;
        }

        /// <summary>Adds an aggregate whose rows are the given instances (InstanceId, Type).</summary>
        public TableStore AddAggregate(long id, params long[] memberIds)
        {
            command.AddAggregate(id, memberIds);
            return this;
        }

        public TableStore AddValueAggregate(long id, params object[] values)
        {
            command.AddValueAggregate(id, values);
            return this;
        }

        public override ICommand GetCommand() => command;

        public override List<IExProperty> GetAllProperties(IfcRoot ifcRoot) => throw new NotSupportedException();

        public override void SetAttribute<T>(Instance instance, string key, T value) => Writes.Add($"set #{instance.InstanceId}.{key}={value}");

        public override long SetInstanceAttribute<T>(Instance instance, string key, T value)
        {
            // A null target is recorded with an empty id and returns 0.
            Writes.Add($"link #{instance.InstanceId}.{key}=#{value?.InstanceId}");
            return value?.InstanceId ?? 0;
        }

        public override long SetAggregateAttribute<T>(Instance instance, string key, Aggregate<T> value)
        {
            // A null aggregate is recorded with an empty count and returns 0.
            Writes.Add($"aggregate #{instance.InstanceId}.{key}={value?.Count}");
            return value?.InstanceId ?? 0;
        }

        public override void AppendAggregateMember(IAggregate aggregateInstance, object member) => Writes.Add($"append #{aggregateInstance.InstanceId} {member}");

        public override void RemoveAggregateMember(IAggregate aggregateInstance, object member) => Writes.Add($"remove #{aggregateInstance.InstanceId} {member}");

        /// <summary>
        /// Creating instances is outside this store, so any code path that calls New fails the test
        /// with NotSupportedException.
        /// </summary>
        public override T New<T>() => throw new NotSupportedException();

        public override T New<T>(Action<T> init) => throw new NotSupportedException();

        private class TableCommand : ICommand
        {
            /// <summary>
            /// Maps a class name to its table, matched ignoring case, so "IFCSPACE" and "IfcSpace"
            /// share one table.
            /// </summary>
            private readonly Dictionary<string, DataTable> classes = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Maps an id to its row, for GetInstance and for copying members into aggregates;
            /// re-adding an id points it at the newer row, while the older row stays in its class
            /// table.
            /// </summary>
            private readonly Dictionary<long, DataRow> rows = new Dictionary<long, DataRow>();
            private readonly Dictionary<long, DataTable> aggregates = new Dictionary<long, DataTable>();

            public void Add(long id, string type, (string Column, object Value)[] values)
            {
                // The first instance of a class creates its table with the InstanceId and Type
                // columns.
                if (!classes.TryGetValue(type, out var table))
                {
                    table = NewTable();
                    classes.Add(type, table);
                }
                // Columns are added as needed and typed object, so instances of one class may
                // bring different attribute sets; earlier rows read DBNull in columns added later.
                foreach (var v in values)
                    if (!table.Columns.Contains(v.Column))
                        table.Columns.Add(v.Column, typeof(object));
                var row = table.NewRow();
                row["InstanceId"] = id;
                row["Type"] = type;
                // Null values are stored as DBNull, the DataRow form of a missing value.
                foreach (var v in values)
                    row[v.Column] = v.Value ?? DBNull.Value;
                table.Rows.Add(row);
                rows[id] = row;
            }

            public void AddAggregate(long id, long[] memberIds)
            {
                var table = NewTable();
                foreach (var memberId in memberIds)
                {
                    // Throws KeyNotFoundException when a member id was not added first.
                    var source = rows[memberId];
                    // The aggregate's columns are the union of its members' class columns, so
                    // members of different classes fit in one table.
                    foreach (DataColumn c in source.Table.Columns)
                        if (!table.Columns.Contains(c.ColumnName))
                            table.Columns.Add(c.ColumnName, c.DataType);
                    var row = table.NewRow();
                    // Values are copied, so later changes to the member's row do not reach the
                    // aggregate.
                    foreach (DataColumn c in source.Table.Columns)
                        row[c.ColumnName] = source[c];
                    table.Rows.Add(row);
                }
                aggregates[id] = table;
            }

            public void AddValueAggregate(long id, object[] values)
            {
                var table = new DataTable();
                // The column takes the runtime type of the first non-null value, or object when
                // there is none; for example, the values 2.5, null, 4.0 give a double column with
                // the rows 2.5, DBNull, 4.0.
                table.Columns.Add("Value", values.FirstOrDefault(v => v != null)?.GetType() ?? typeof(object));
                foreach (var v in values)
                    table.Rows.Add(v ?? DBNull.Value);
                aggregates[id] = table;
            }

            private static DataTable NewTable()
            {
                var table = new DataTable();
                table.Columns.Add("InstanceId", typeof(long));
                table.Columns.Add("Type", typeof(string));
                return table;
            }

            public DataTable SelectInstances(string instanceClass, string attributes, string condition, bool includeSubTypes, int limit = 0)
            {
                var result = NewTable();
                // Resolves the class name to a type in the IfcClasses namespace, ignoring case; an
                // unknown name yields null, and then only the table with the exact name can match.
                var wanted = typeof(IfcRoot).Assembly.GetType("Ifc.Base.IfcClasses." + instanceClass, false, true);
                foreach (var entry in classes)
                {
                    var type = typeof(IfcRoot).Assembly.GetType("Ifc.Base.IfcClasses." + entry.Key, false, true);
                    // A table matches by name or, when includeSubTypes is set, when its class
                    // derives from the requested one; both types must resolve for the second case.
                    var matches = string.Equals(entry.Key, instanceClass, StringComparison.OrdinalIgnoreCase)
                        || (includeSubTypes && wanted != null && type != null && type.IsSubclassOf(wanted));
                    if (matches)
                        result.Merge(entry.Value, false, MissingSchemaAction.Add);
                }
                if (string.IsNullOrEmpty(condition))
                    return result;
                // The condition is a DataTable filter expression such as "Name = 'OUT-1'"; Clone
                // copies only the columns, and ImportRow adds each selected row.
                var selected = result.Clone();
                foreach (var row in result.Select(condition))
                    selected.ImportRow(row);
                return selected;
            }

            public DataTable SelectInstances(string instanceClass) => SelectInstances(instanceClass, "", "", false);

            /// <summary>
            /// An unknown id throws KeyNotFoundException, as it does in GetAggregate.
            /// </summary>
            public DataRow GetInstance(long instanceId) => rows[instanceId];

            public DataTable GetAggregate(long instanceId) => aggregates[instanceId];
        }
    }
}
