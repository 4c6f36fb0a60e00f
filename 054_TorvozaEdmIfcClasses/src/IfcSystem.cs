/*
 * Loads an aggregate of building service relations for a system, fetched from ObjectStore by row
 * id at load time. The ServicesBuildings getter looks it up again on each read, and it returns
 * null when the column was null.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcSystem : IfcGroup
    {
        private EdmAggregate<IfcRelServicesBuildings> invAggServicesBuildings = null;
        public EdmAggregate<IfcRelServicesBuildings> ServicesBuildings { get { if (invAggServicesBuildings == null) { return null; } return ObjectStore.Get<EdmAggregate<IfcRelServicesBuildings>>(invAggServicesBuildings); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            Int32? pServicesBuildings = row.Field<Int32?>("ServicesBuildings");
            // Only a non-null ServicesBuildings column sets the aggregate, so an absent value
            // leaves the getter returning null.
            if (pServicesBuildings != null) {
                invAggServicesBuildings = ObjectStore.Get<EdmAggregate<IfcRelServicesBuildings>>((Int32)pServicesBuildings, false);
            }
        }
        
    }
}
