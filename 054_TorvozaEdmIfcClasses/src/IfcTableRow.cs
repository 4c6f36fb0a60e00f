using System.Data;
using System.Linq;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A reusable component of information consisting of the definition of a row within a table with a collection of cells.
    /// </summary>
    /// <remarks>
    ///  <para>
    /// NOTE 1: It is expected that the construction of IfcTableRow objects may not be tied to a specific table
    /// definition, so there is no "template class" IfcTableRowDefinition.
    /// 
    /// NOTE 2: It is expected that instances of IfcTableRow may need to be maintained independent from a
    /// specific instance of IfcTable. This is why the IfcTableRow is defined as a separate class instead of
    /// directly within the IfcTable attribute Rows.
    ///  </para>
    /// </remarks>
    public class IfcTableRow : EdmInstance
    {
        /// <summary>
        /// Cell aggregate; stays null when the RowCells column is null.
        /// </summary>
        private EdmAggregate<IfcValue> aggRowCells;
        /// <summary>
        /// Inverse reference to the owning tables, loaded as an aggregate even though OfTable
        /// exposes at most one.
        /// </summary>
        private EdmAggregate<IfcTable> invAggRefOfTable;

        /// <summary>
        /// A flage indicating if the row is a table heading.
        /// </summary>
        public bool? IsHeading { get; private set; }

        /// <summary>
        /// The individual cells within the row.
        /// </summary>
        public EdmAggregate<IfcValue> RowCells
        {
            get
            {
                return aggRowCells == null ? null : ObjectStore.Get<EdmAggregate<IfcValue>>(aggRowCells);
            }
        }

        /// <summary>
        /// The table within the IfcTableRow is specified.
        /// </summary>
        public IfcTable OfTable
        {
            get
            {
                if (invAggRefOfTable == null)
                    return null;
                
                // Re-fetched from the store on each read, like the other aggregate properties.
                EdmAggregate<IfcTable> agg = ObjectStore.Get<EdmAggregate<IfcTable>>(this.invAggRefOfTable);
            
                // An empty inverse aggregate gives null rather than throwing on index 0; when
                // several tables hold the row, only the first is returned.
                if (agg.Count > 0)
                {                    
                    return agg[0];
                }
                return null;         
            }
        }

        protected override void LoadValues(DataRow row)
        {
            this.IsHeading = row.Field<bool?>("IsHeading");
            // Null column leaves the cell aggregate unset, so RowCells returns null rather than an
            // empty list.
            int? RowCells = row.Field<int?>("RowCells");
            if (RowCells != null)
                this.aggRowCells = ObjectStore.Get<EdmAggregate<IfcValue>>((int)RowCells);
   
            // The OfTable column holds the id of the inverse aggregate.
            int? OfTable = row.Field<int?>("OfTable");
            if (OfTable != null)
                this.invAggRefOfTable = ObjectStore.Get<EdmAggregate<IfcTable>>((int)OfTable);
        }
    }
}
