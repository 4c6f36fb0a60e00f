/*
 * Records the relating product of an assignment as an EdmUnknown row id. RelatingProduct asks
 * ObjectStore.Get for an IfcProduct from it on each read, or returns null when the column was
 * DBNull.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssignsToProduct : IfcRelAssigns
    {
        private EdmUnknown refRelatingProduct;
        public IfcProduct RelatingProduct
        {
            get
            {
                if (refRelatingProduct == null) return null;
                return ObjectStore.Get<IfcProduct>(refRelatingProduct);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingProduct = row.Field<int?>("RelatingProduct");
            if (_RelatingProduct.HasValue) refRelatingProduct = new EdmUnknown(_RelatingProduct.Value);
        }
    }
}
