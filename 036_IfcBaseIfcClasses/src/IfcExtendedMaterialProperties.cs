/*
 * Extends material properties with a description, a name and a list of extra properties. The two
 * texts live in the Attributes dictionary, and the list is a cached aggregate that is set from a
 * row id or by the setter.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    public class IfcExtendedMaterialProperties : IfcMaterialProperties
    {
        private Aggregate<IfcProperty> aggExtendedProperties;

        public IfcText Description
        {
            get
            {
                return ((IfcText)(((string)(this.Attributes["Description"]))));
            }
            set
            {
                this.SetAttribute("Description", ((string)(value)));
            }
        }

        public IfcLabel Name
        {
            get
            {
                return ((IfcLabel)(((string)(this.Attributes["Name"]))));
            }
            set
            {
                this.SetAttribute("Name", ((string)(value)));
            }
        }

        public Aggregate<IfcProperty> ExtendedProperties
        {
            get
            {
                if ((this.aggExtendedProperties == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcProperty>>(((IInstance)(this.aggExtendedProperties)));
                }
            }
            set
            {
                // The store is written before the field is cached, so a throwing
                // SetAggregateAttribute leaves aggExtendedProperties unchanged.
                ObjectStore.SetAggregateAttribute(this, "ExtendedProperties", value);
                this.aggExtendedProperties = value;
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? tempExtendedProperties = row.Field<long?>("ExtendedProperties");
            if (tempExtendedProperties.HasValue)
            {
                // A DBNull column keeps the field null, and ExtendedProperties then returns null
                // instead of an empty list.
                this.aggExtendedProperties = ObjectStore.Get<Aggregate<IfcProperty>>(((long)(((int)(tempExtendedProperties.Value)))), false, null);
            }
        }
    }
}
