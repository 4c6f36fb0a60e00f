using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A reusable component of information consisting of a table with a collection of rows of cells.
    /// </summary>
    /// <remarks>
    ///  <para>
    ///  NOTE 1: This is used to support any table, for example, the tables used for material properties.
    ///  </para>
    ///  <para>
    ///  NOTE 2: It is expected that the construction of IfcTable objects may not be tied to a specific table
    ///  definition, so there is no "template class" IfcTableDefinition.
    ///  </para>
    /// </remarks>
    public class IfcTable : EdmInstance, IfcMetricValueSelect, ISelectBoth
    {
        /// <summary>
        /// Holds the row aggregate fetched at load time; it stays null when the Rows column is
        /// null.
        /// </summary>
        private EdmAggregate<IfcTableRow> aggRows;
        
        /// <summary>
        /// Name of the table 
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Collection of table rows
        /// </summary>
        public EdmAggregate<IfcTableRow> Rows
        {
            get
            {
                // Goes back to the object store on every read instead of returning the cached
                // field, so callers get the store's current instance; null means the row had no
                // Rows reference.
                return aggRows == null ? null : ObjectStore.Get<EdmAggregate<IfcTableRow>>(aggRows);
            }
        }

        /// <summary>
        /// Does not call a base LoadValues, so only Name and Rows come from the row.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            this.Name = row.Field<string>("Name");
            // The column holds the integer id of the stored aggregate, not the rows themselves.
            int? Rows = row.Field<int?>("Rows");

            if (Rows != null)
                this.aggRows = ObjectStore.Get<EdmAggregate<IfcTableRow>>((int)Rows);
        }
    }
}
