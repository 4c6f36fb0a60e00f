using System;
using System.Collections.Generic;

namespace Torvoza.Edm
{
    /// <summary>
    /// Базовый класс экземпляров EXPRESS-схем.
    /// </summary>
    public abstract class EdmInstance : IEdmInstance
    {
        #region IEdmInstance Members

        /// <summary>
        /// Загрузка всех полей экземпляра сущности в ОП.
        /// </summary>
        protected abstract void LoadValues(System.Data.DataRow row);

        /// <summary>
        /// Загруженность экземпляра в ОП. Так как полной информации об экземпляре
        /// может еще не быть.
        /// </summary>
        public bool IsLoaded { get; private set; }

        #endregion

        #region IIdentifiable Members

        /// <summary>
        /// Идентификатор экземпляра в БД. Так же о номере в хэш-таблице
        /// хранилища.
        /// </summary>
        public int InstanceId { get; set; }

        #endregion

        #region IResident Members

        /// <summary>
        /// Хранилище, которому принадлежит данный объект.
        /// </summary>
        public IfcObjectStore ObjectStore { get; set; }

        /// <summary>
        /// Имя класса сущности.
        /// </summary>
        public string ClassName
        {
            // Uses the runtime type, so a subclass reports its own name rather than the declared
            // base.
            get
            {
                return this.GetType().Name;
            }
        }

        #endregion

        #region IEdmInstance Members

        /// <summary>
        /// Загрузка экземпляра класса сущности в ООП.
        /// </summary>
        /// <param name="row">
        /// Строка таблицы с данными экземпляра из ДБ.
        /// </param>
        public void Load(System.Data.DataRow row)
        {
            // Every column of the row is kept as an attribute (DBNull as null), so the extra columns a
            // query selects beside the entity's own can be read by name.
            this.attributes.Clear();
            foreach (System.Data.DataColumn column in row.Table.Columns)
            {
                var value = row[column];
                this.attributes[column.ColumnName] = value == DBNull.Value ? null : value;
            }
            // Loading the values comes first, so if LoadValues throws, IsLoaded stays false.
            this.LoadValues(row);
            this.IsLoaded = true;
        }

        #endregion

        private readonly Dictionary<string, object> attributes =
            new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// The value of a column of the row the instance was loaded from, matched by name without regard
        /// to case; null when the row has no such column.
        /// </summary>
        public object GetAttribute(string key)
        {
            object value;
            return this.attributes.TryGetValue(key, out value) ? value : null;
        }
    }
}
