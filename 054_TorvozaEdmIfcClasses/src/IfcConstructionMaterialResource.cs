/*
 * Extends IfcConstructionResource with a usage ratio and a Suppliers aggregate. LoadValues reads
 * both from the row after the base class has read its own columns. The Suppliers id is looked up
 * once in ObjectStore at load, and the returned aggregate is passed back to ObjectStore.Get on
 * every read of the property.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcConstructionMaterialResource
    /// </summary>
    public class IfcConstructionMaterialResource : IfcConstructionResource
    {
        #region attributes

        /// <summary>
        /// UsageRatio
        /// </summary>
        public IfcRatioMeasure UsageRatio { get; private set; }

        /// <summary>
        /// aggregate of Suppliers
        /// </summary>
        private EdmAggregate<IfcActorSelect> aggSuppliers;

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        #endregion

        #region entity refernece access

        /// <summary>
        /// Suppliers
        /// </summary>
        public EdmAggregate<IfcActorSelect> Suppliers  { 
            get
            {
                // A null field means the Suppliers column was DBNull at load, so the property
                // returns null without consulting the store.
                if (this.aggSuppliers == null)
                    return null;
                return ObjectStore.Get<EdmAggregate<IfcActorSelect>>(this.aggSuppliers);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // The decimal? from the row is assigned to IfcRatioMeasure, so this compiles only
            // through that type's conversion from decimal?. A DBNull cell reaches the conversion
            // as null.
            this.UsageRatio = row.Field<System.Decimal?>("UsageRatio");  
                  
            int? i_Suppliers = row.Field< int?>("Suppliers");  
            if (i_Suppliers.HasValue)
            {        
                this.aggSuppliers = ObjectStore.Get<EdmAggregate<IfcActorSelect>>(i_Suppliers.Value, false);       
            }        
        }

        #endregion        
    }
}
