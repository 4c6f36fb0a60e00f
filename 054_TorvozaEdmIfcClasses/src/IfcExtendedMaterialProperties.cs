/*
 * Adds a description, a name and an extended property aggregate to material properties.
 * base.LoadValues reads the Material column first, then the aggregate is fetched from ObjectStore
 * by row id. The ExtendedProperties getter looks it up again on each read.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcExtendedMaterialProperties : IfcMaterialProperties
    {
        private EdmAggregate<IfcProperty> aggExtendedProperties = null;
        public IfcText Description { get; private set; }
        public IfcLabel Name { get; private set; }
        public EdmAggregate<IfcProperty> ExtendedProperties { get { if (aggExtendedProperties == null) { return null; } return ObjectStore.Get<EdmAggregate<IfcProperty>>(aggExtendedProperties); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.Description = row.Field<String>("Description");
            this.Name = row.Field<String>("Name");
            Int32? pExtendedProperties = row.Field<Int32?>("ExtendedProperties");
            // A null column keeps the aggregate null, so ExtendedProperties returns null.
            if (pExtendedProperties != null) {
                aggExtendedProperties = ObjectStore.Get<EdmAggregate<IfcProperty>>((Int32)pExtendedProperties, false);
            }
        }
        
    }
}
