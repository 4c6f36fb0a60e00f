/*
 * Loads texture, inventory, time series and junction box entities from DataRow columns named after
 * their properties. Strings and decimals become properties directly, enum columns go through
 * Enum.Parse when non-empty, and integer columns are object ids resolved with ObjectStore.Get into
 * private fields. Getters return null for an unset field and otherwise pass the field through
 * ObjectStore.Get again. IfcIrregularTimeSeries adds its value list on top of the abstract
 * IfcTimeSeries load, and each IfcIrregularTimeSeriesValue loads its own list of values.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
    public class IfcImageTexture : IfcSurfaceTexture
    {
        public IfcIdentifier UrlReference { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.UrlReference = (IfcIdentifier)row.Field<string>("UrlReference");
        }
    }
    public class IfcInventory : IfcGroup
    {
        EdmAggregate<IfcPerson> aggResponsiblePersons;
        IfcCalendarDate refLastUpdateDate;
        IfcCostValue refCurrentValue;
        IfcCostValue refOriginalValue;

        public IfcInventoryTypeEnum InventoryType { get; private set; }
        public EdmAggregate<IfcPerson> ResponsiblePersons { get { return aggResponsiblePersons == null ? null : ObjectStore.Get(aggResponsiblePersons); } }
        public IfcCalendarDate LastUpdateDate { get { return refLastUpdateDate == null ? null : ObjectStore.Get(refLastUpdateDate); } }
        public IfcCostValue CurrentValue { get { return refCurrentValue == null ? null : ObjectStore.Get<IfcCostValue>(refCurrentValue); } }
        public IfcCostValue OriginalValue { get { return refOriginalValue == null ? null : ObjectStore.Get<IfcCostValue>(refOriginalValue); } }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // An empty or null InventoryType leaves the default enum value. An unknown name makes
            // Enum.Parse throw, which stops the rest of this load.
            string sInventoryType = row.Field<string>("InventoryType");
            if (!string.IsNullOrEmpty(sInventoryType)) { this.InventoryType = (IfcInventoryTypeEnum)Enum.Parse(typeof(IfcInventoryTypeEnum), sInventoryType); }
            // The four references below are independent: each DBNull column leaves only its own
            // field null, and an id such as 5 is passed to ObjectStore.Get as 5.
            int? oResponsiblePersons = row.Field<int?>("ResponsiblePersons"); if (oResponsiblePersons != null) { aggResponsiblePersons = ObjectStore.Get<EdmAggregate<IfcPerson>>((int)oResponsiblePersons); }
            int? oLastUpdateDate = row.Field<int?>("LastUpdateDate"); if (oLastUpdateDate != null) { refLastUpdateDate = ObjectStore.Get<IfcCalendarDate>((int)oLastUpdateDate); }
            int? oCurrentValue = row.Field<int?>("CurrentValue"); if (oCurrentValue != null) { refCurrentValue = ObjectStore.Get<IfcCostValue>((int)oCurrentValue); }
            int? oOriginalValue = row.Field<int?>("OriginalValue"); if (oOriginalValue != null) { refOriginalValue = ObjectStore.Get<IfcCostValue>((int)oOriginalValue); }
        }
    }
    /// <summary>
    /// Abstract base for IfcIrregularTimeSeries. It also implements IfcMetricValueSelect and
    /// IfcObjectReferenceSelect, so a series can be held wherever either select type is expected.
    /// </summary>
    public abstract class IfcTimeSeries : EdmInstance, IfcMetricValueSelect, IfcObjectReferenceSelect
    {
        EdmAggregate<IfcTimeSeriesReferenceRelationship> invAggDocumentedBy;

        public IfcLabel Name { get; private set; }
        public IfcText Description { get; private set; }
        public IfcTimeSeriesDataTypeEnum TimeSeriesDataType { get; private set; }
        public IfcDataOriginEnum DataOrigin { get; private set; }
        public IfcLabel UserDefinedDataOrigin { get; private set; }
        public EdmAggregate<IfcTimeSeriesReferenceRelationship> DocumentedBy { get { return invAggDocumentedBy == null ? null : ObjectStore.Get(invAggDocumentedBy); } }

        /// <summary>
        /// Reads only this class's columns. Subclass loads call it first, so Name, the enums and
        /// DocumentedBy are set before the subclass reads its own columns.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            this.Name = (IfcLabel)row.Field<string>("Name");
            this.Description = (IfcText)row.Field<string>("Description");
            // Both enum columns follow the same rule: skipped when null or empty, leaving the
            // default value, and otherwise parsed by name, with ArgumentException for an unknown
            // name.
            string sTimeSeriesDataType = row.Field<string>("TimeSeriesDataType");
            if (!string.IsNullOrEmpty(sTimeSeriesDataType)) { this.TimeSeriesDataType = (IfcTimeSeriesDataTypeEnum)Enum.Parse(typeof(IfcTimeSeriesDataTypeEnum), sTimeSeriesDataType); }
            string sDataOrigin = row.Field<string>("DataOrigin");
            if (!string.IsNullOrEmpty(sDataOrigin)) { this.DataOrigin = (IfcDataOriginEnum)Enum.Parse(typeof(IfcDataOriginEnum), sDataOrigin); }
            this.UserDefinedDataOrigin = (IfcLabel)row.Field<string>("UserDefinedDataOrigin");
            int? oDocumentedBy = row.Field<int?>("DocumentedBy");
            if (oDocumentedBy != null) { invAggDocumentedBy = ObjectStore.Get<EdmAggregate<IfcTimeSeriesReferenceRelationship>>(((int)oDocumentedBy)); }
        }
    }
    public class IfcIrregularTimeSeries : IfcTimeSeries
    {
        EdmAggregate<IfcIrregularTimeSeriesValue> aggValues;

        public EdmAggregate<IfcIrregularTimeSeriesValue> Values { get { return aggValues == null ? null : ObjectStore.Get(aggValues); } }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // The Values column is an id for the whole list of IfcIrregularTimeSeriesValue
            // entries, fetched once here; a DBNull id leaves Values returning null.
            int? oValues = row.Field<int?>("Values");
            if (oValues != null) { this.aggValues = ObjectStore.Get<EdmAggregate<IfcIrregularTimeSeriesValue>>(((int)oValues)); }
        }
    }
    public class IfcIrregularTimeSeriesValue : EdmInstance
    {
        EdmAggregate<IfcValue> aggListValues;

        public EdmAggregate<IfcValue> ListValues { get { return aggListValues == null ? null : ObjectStore.Get(aggListValues); } }

        protected override void LoadValues(DataRow row)
        {
            // ListValues is likewise a single id for an aggregate of IfcValue, not the values
            // themselves.
            int? oListValues = row.Field<int?>("ListValues");
            if (oListValues != null) { this.aggListValues = ObjectStore.Get<EdmAggregate<IfcValue>>(((int)oListValues)); }
        }
    }
    public class IfcJunctionBoxType : IfcFlowFittingType
    {
        public IfcJunctionBoxTypeEnum PredefinedType { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // Follows the same enum rule as the other PredefinedType loads: null or empty keeps
            // the default, and an unknown name throws.
            string sPredefinedType = row.Field<string>("PredefinedType");
            if (!string.IsNullOrEmpty(sPredefinedType)) { this.PredefinedType = (IfcJunctionBoxTypeEnum)Enum.Parse(typeof(IfcJunctionBoxTypeEnum), sPredefinedType); }
        }
    }
}
