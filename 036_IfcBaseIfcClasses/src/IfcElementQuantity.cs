/*
 * Holds a quantity set's measurement-method label and its list of physical quantities. The label
 * lives in the Attributes dictionary, and the list is cached as an aggregate that is either loaded
 * from a row id or assigned through the setter.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    public class IfcElementQuantity : IfcPropertySetDefinition
    {
        private Aggregate<IfcPhysicalQuantity> aggQuantities;

        public IfcLabel MethodOfMeasurement
        {
            get
            {
                return ((IfcLabel)(((string)(this.Attributes["MethodOfMeasurement"]))));
            }
            set
            {
                this.SetAttribute("MethodOfMeasurement", ((string)(value)));
            }
        }

        public Aggregate<IfcPhysicalQuantity> Quantities
        {
            get
            {
                if ((this.aggQuantities == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcPhysicalQuantity>>(((IInstance)(this.aggQuantities)));
                }
            }
            set
            {
                // The store is updated before the field, so if SetAggregateAttribute throws, the
                // cached list keeps its previous value.
                ObjectStore.SetAggregateAttribute(this, "Quantities", value);
                this.aggQuantities = value;
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // A DBNull Quantities column leaves aggQuantities null, and the Quantities getter then
            // returns null.
            long? tempQuantities = row.Field<long?>("Quantities");
            if (tempQuantities.HasValue)
            {
                this.aggQuantities = ObjectStore.Get<Aggregate<IfcPhysicalQuantity>>(((long)(((int)(tempQuantities.Value)))), false, null);
            }
        }
    }
}
