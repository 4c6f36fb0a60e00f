/*
 * Base for model objects that fill a case-insensitive attribute dictionary from a data row once,
 * then let subclasses read typed values in LoadValues. Attribute writes go to the object store
 * first and then to the local dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Ifc.Base
{
    public abstract class Instance : IInstance
    {
        private readonly object lockObject = new object();

        public readonly Dictionary<string, object> Attributes =
            new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

        public bool IsLoaded { get; private set; }

        public long InstanceId { get; set; }

        public IIfcObjectStore ObjectStore { get; set; }
        
        public string ClassName => this.GetType().Name;
        
        public void Load(DataRow row)
        {
            lock (this.lockObject)
            {
                // A null row leaves the object unloaded, so a later call with a row, or a full
                // load from the store, can still fill it.
                if (row == null || IsLoaded)
                {
                    return;
                }

                System.Diagnostics.Debug.Assert(this.InstanceId == row.Field<long>("InstanceId"), 
                    "Instance ID to not match the one you are trying to load");

                LoadAttributes(row);

                LoadValues(row);

                // This is set last, so if LoadAttributes or LoadValues throws, the object stays
                // unloaded and a later Load tries again.
                this.IsLoaded = true;
            }
        }

        public object GetAttribute(string key)
        {
            // A missing key and a stored null both give null.
            return Attributes.ContainsKey(key) ? Attributes[key] : null;
        }

        public void SetAttribute<T>(string key, T value)
        {
            // If the store throws, the local dictionary is left unchanged.
            ObjectStore.SetAttribute(this, key, value);

            if (Attributes.ContainsKey(key))
            {
                Attributes[key] = value;
            }
            else
            {
                Attributes.Add(key, value);
            }
        }

        protected virtual void LoadValues(DataRow row)
        { }

        private void LoadAttributes(DataRow row)
        {
            var table = row.Table;
            var columns = table.Columns;
            Attributes.Clear();

            for (var i = 0; i < columns.Count; i++)
            {
                var columnName = columns[i].ColumnName;
                var value = row[i];
                if (value == DBNull.Value)
                {
                    value = null;
                }

                // The dictionary ignores case, so columns named Name and NAME collide and throw
                // here.
                if (Attributes.ContainsKey(columnName))
                {
                    throw new InvalidOperationException("Model contains more than one column with name '" + columnName + "'");
                }
                this.Attributes.Add(columnName, value);
            }
        }
    }
}
