/*
 * Maps one asset row from a DataTable onto an object. The AssetID column is copied directly, and
 * the six related entities (cost values, a person, a calendar date) are held as stored references.
 * LoadValues runs after the base class has read the group-level columns. It turns each non-null
 * integer column into a reference through ObjectStore.Get, passing false as the second argument.
 * Each property getter hands that reference back to ObjectStore.Get to produce the instance it
 * returns, so any property stays null when its column held null.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;

    public class IfcAsset : IfcGroup
    {
        /// <summary>
        /// Holds what ObjectStore.Get returned for the OriginalValue id, not a value the getter
        /// returns as is; the five reference fields below follow the same pattern and stay null
        /// until LoadValues sees a non-null id.
        /// </summary>
        private IfcCostValue refOriginalValue;
        private IfcCostValue refCurrentValue;
        private IfcCostValue refTotalReplacementCost;
        private IfcPerson refResponsiblePerson;
        private IfcCalendarDate refIncorporationDate;
        private IfcCostValue refDepreciatedValue;

        public IfcIdentifier AssetID
        {
            get;
            private set;
        }

        public IfcCostValue OriginalValue
        {
            get
            {
                // A null reference short-circuits to null, so ObjectStore is not consulted for an
                // absent value; the five getters below work the same way.
                return this.refOriginalValue == null ? null : ObjectStore.Get<IfcCostValue>(refOriginalValue);
            }
        }

        public IfcCostValue CurrentValue
        {
            get
            {
                return this.refCurrentValue == null ? null : ObjectStore.Get<IfcCostValue>(refCurrentValue);
            }
        }

        public IfcCostValue TotalReplacementCost
        {
            get
            {
                return this.refTotalReplacementCost == null ? null : ObjectStore.Get<IfcCostValue>(refTotalReplacementCost);
            }
        }

        public IfcPerson ResponsiblePerson
        {
            get
            {
                return this.refResponsiblePerson == null ? null : ObjectStore.Get<IfcPerson>(refResponsiblePerson);
            }
        }

        public IfcCalendarDate IncorporationDate
        {
            get
            {
                return this.refIncorporationDate == null ? null : ObjectStore.Get<IfcCalendarDate>(refIncorporationDate);
            }
        }

        public IfcCostValue DepreciatedValue
        {
            get
            {
                return this.refDepreciatedValue == null ? null : ObjectStore.Get<IfcCostValue>(refDepreciatedValue);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            // Base columns are read first, so every level of the hierarchy is populated before
            // this class adds its own fields.
            base.LoadValues(row);

            this.AssetID = row.Field<string>("AssetID");

            // Field<int?> yields null for DBNull, so a missing relation leaves the field null; a
            // column name absent from the table makes Field throw instead.
            if (row.Field<int?>("OriginalValue").HasValue)
            {
                // The column is read a second time here for its id; the other five blocks repeat
                // this test-then-read shape with their own column names.
                this.refOriginalValue = ObjectStore.Get<IfcCostValue>(row.Field<int?>("OriginalValue").Value, false);
            }
            if (row.Field<int?>("CurrentValue").HasValue)
            {
                this.refCurrentValue = ObjectStore.Get<IfcCostValue>(row.Field<int?>("CurrentValue").Value, false);
            }
            if (row.Field<int?>("TotalReplacementCost").HasValue)
            {
                this.refTotalReplacementCost = ObjectStore.Get<IfcCostValue>(row.Field<int?>("TotalReplacementCost").Value, false);
            }
            if (row.Field<int?>("ResponsiblePerson").HasValue)
            {
                this.refResponsiblePerson = ObjectStore.Get<IfcPerson>(row.Field<int?>("ResponsiblePerson").Value, false);
            }
            if (row.Field<int?>("IncorporationDate").HasValue)
            {
                this.refIncorporationDate = ObjectStore.Get<IfcCalendarDate>(row.Field<int?>("IncorporationDate").Value, false);
            }
            if (row.Field<int?>("DepreciatedValue").HasValue)
            {
                this.refDepreciatedValue = ObjectStore.Get<IfcCostValue>(row.Field<int?>("DepreciatedValue").Value, false);
            }
        }
    }
}
