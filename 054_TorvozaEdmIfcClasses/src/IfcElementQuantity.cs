/*
 * Reads a measurement-method label and a quantities aggregate for an element quantity set. The
 * aggregate is fetched from ObjectStore by row id at load time, and the Quantities getter looks it
 * up again on each read.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcElementQuantity : IfcPropertySetDefinition
    {
        private EdmAggregate<IfcPhysicalQuantity> aggQuantities = null;
        public IfcLabel MethodOfMeasurement { get; private set; }
        public EdmAggregate<IfcPhysicalQuantity> Quantities { get { if (aggQuantities == null) { return null; } return ObjectStore.Get<EdmAggregate<IfcPhysicalQuantity>>(aggQuantities); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.MethodOfMeasurement = row.Field<String>("MethodOfMeasurement");
            Int32? pQuantities = row.Field<Int32?>("Quantities");
            // A null Quantities column leaves the aggregate null, so the getter returns null
            // without calling ObjectStore.
            if (pQuantities != null) {
                aggQuantities = ObjectStore.Get<EdmAggregate<IfcPhysicalQuantity>>((Int32)pQuantities, false);
            }
        }
        
    }
}
