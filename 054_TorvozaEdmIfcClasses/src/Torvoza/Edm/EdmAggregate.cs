using System;
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Edm
{
    /// <summary>
    /// Класс для работы с ООП-агрегатами EXPRESS-схемы.
    /// </summary>
    /// <typeparam name="TInstanceType">
    /// Тип экземпляров в агрегате.
    /// </typeparam>
    public class EdmAggregate<TInstanceType> : List<TInstanceType>, IEdmAggregate
    {
        /// <summary>
        /// Must be set before Load(DataTable), because entity rows are resolved through it.
        /// </summary>
        public IfcObjectStore ObjectStore { get; set; }
        /// <summary>
        /// Загруженность экземпляра. Так как полной информации об экземпляре
        /// может еще не быть.
        /// </summary>
        public bool IsLoaded { get; private set; }

        #region IIdentifiable Members

        public int InstanceId { get; set; }

        /// <summary>
        /// An aggregate is only filled from a whole table, never from a single row.
        /// </summary>
        public void Load(DataRow row)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Items are appended, so loading the same table twice doubles the list. IsLoaded becomes
        /// true only after every row succeeds; an exception part way leaves a partial list with
        /// IsLoaded false.
        /// </summary>
        public void Load(DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                // The element type decides the path. Entity elements are looked up by the
                // "InstanceId" and "Type" columns. Scalar elements are read straight from the
                // first column.
                if (typeof(IEdmInstance).IsAssignableFrom(typeof(TInstanceType)))
                {
                    // Fetching through the store keeps one object per instance id, so the same
                    // entity in two aggregates is one object.
                    IEdmInstance edmInstance =
                        ObjectStore.Get(
                        row.Field<int>("InstanceId"),
                        row.Field<string>("Type"),
                        false);
                    // Each row fills the fields of its element before the element is added.
                    edmInstance.Load(row);
                    this.Add((TInstanceType)edmInstance);
                }
                else
                {
                    // Если это скалярная коллекция элементы попали в таблицу в виде значений.
                    TInstanceType item = row.Field<TInstanceType>(0);
                    // For non-nullable element types, a DBNull in column 0 makes Field<T> throw;
                    // nullable types receive null.
                    this.Add(item);
                }
            }

            // Set last, so a failed load is never reported as loaded.
            IsLoaded = true;
        }

        #endregion
    }
}
