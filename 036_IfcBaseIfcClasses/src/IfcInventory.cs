/*
 * Describes an inventory, a kind of group, with an enum type, an untyped jurisdiction value, a
 * list of responsible people, a last-update date, and current and original cost values. Simple
 * values go through the Attributes table. The list is an Aggregate and the date and costs are
 * instance references, all filled by LoadValues from nullable id columns after the base group
 * loads. Getters return null while a field is unset and otherwise fetch through ObjectStore on
 * each read. Setters write to ObjectStore first, then keep the value locally.
 */
using System.Data;


namespace Ifc.Base.IfcClasses
{
    public class IfcInventory : IfcGroup
    {
        private Aggregate<IfcPerson> aggResponsiblePersons;

        private IfcCalendarDate refLastUpdateDate;

        private IfcCostValue refCurrentValue;

        private IfcCostValue refOriginalValue;

        public IfcInventoryTypeEnum InventoryType
        {
            get
            {
                object val = Attributes["InventoryType"];
                // Only an exact member name or an enum value survives. Every other stored value,
                // null included, reads as ASSETINVENTORY.
                if ((val is string) && !string.IsNullOrEmpty((string)val) && (System.Enum.IsDefined(typeof(IfcInventoryTypeEnum), val)))
                {
                    return ((IfcInventoryTypeEnum)System.Enum.Parse(typeof(IfcInventoryTypeEnum), (string)val));
                } 
                else if (val is IfcInventoryTypeEnum)
                {
                    return ((IfcInventoryTypeEnum)val);
                } else return IfcInventoryTypeEnum.ASSETINVENTORY;
            }
            set
            {
                this.SetAttribute<IfcInventoryTypeEnum>("InventoryType", value);
            }
        }

        public object Jurisdiction
        {
            get
            {
                // The value is returned as stored, with no type check or conversion, and the
                // setter accepts any object.
                return Attributes["Jurisdiction"];
            }
            set
            {
                this.SetAttribute<object>("Jurisdiction", value);
            }
        }

        public Aggregate<IfcPerson> ResponsiblePersons
        {
            get
            {
                if (aggResponsiblePersons == null)
                {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcPerson>>(aggResponsiblePersons);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<IfcPerson>(this, "ResponsiblePersons", value);
                // The local field keeps the caller's aggregate, which later getter calls pass to
                // ObjectStore.Get.
                this.aggResponsiblePersons = value;
            }
        }

        public IfcCalendarDate LastUpdateDate
        {
            get
            {
                if (refLastUpdateDate == null)
                {
                    return null;
                } else return ObjectStore.Get<IfcCalendarDate>(refLastUpdateDate);
            }
            set
            {
                // The id returned by SetInstanceAttribute is dropped; the field holds the instance
                // itself.
                ObjectStore.SetInstanceAttribute<IfcCalendarDate>(this, "LastUpdateDate", value);
                this.refLastUpdateDate = value;
            }
        }

        public IfcCostValue CurrentValue
        {
            get
            {
                if (refCurrentValue == null)
                {
                    return null;
                } else return ObjectStore.Get<IfcCostValue>(refCurrentValue);
            }
            set
            {
                ObjectStore.SetInstanceAttribute<IfcCostValue>(this, "CurrentValue", value);
                this.refCurrentValue = value;
            }
        }

        public IfcCostValue OriginalValue
        {
            get
            {
                if (refOriginalValue == null)
                {
                    return null;
                } else return ObjectStore.Get<IfcCostValue>(refOriginalValue);
            }
            set
            {
                ObjectStore.SetInstanceAttribute<IfcCostValue>(this, "OriginalValue", value);
                this.refOriginalValue = value;
            }
        }



        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // Each of the four columns is optional, and a DBNull leaves the matching field null so
            // its getter returns null. Present ids are narrowed from long to int before the
            // ObjectStore lookup.
            long? _ResponsiblePersons = row.Field<long?>("ResponsiblePersons");
            if (_ResponsiblePersons != null) {
                aggResponsiblePersons = ObjectStore.Get<Aggregate<IfcPerson>>((int)_ResponsiblePersons);
            }

            long? _LastUpdateDate = row.Field<long?>("LastUpdateDate");
            if (_LastUpdateDate != null) {
                refLastUpdateDate = ObjectStore.Get<IfcCalendarDate>((int)_LastUpdateDate);
            }

            long? _CurrentValue = row.Field<long?>("CurrentValue");
            if (_CurrentValue != null) {
                refCurrentValue = ObjectStore.Get<IfcCostValue>((int)_CurrentValue);
            }

            long? _OriginalValue = row.Field<long?>("OriginalValue");
            if (_OriginalValue != null) {
                refOriginalValue = ObjectStore.Get<IfcCostValue>((int)_OriginalValue);
            }

        }

    }


}
