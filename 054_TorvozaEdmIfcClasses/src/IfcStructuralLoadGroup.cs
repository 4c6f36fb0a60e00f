/*
 * Loads a structural load group: three enums for its type, action and source, a ratio Coefficient,
 * a Purpose label, and two inverse aggregates linking it to result groups and analysis models. The
 * enums are parsed from their stored names only when the cell is non-empty. The measures pass
 * through explicit casts. Both aggregates are looked up during loading with ObjectStore.Get and
 * false, and resolved again on each read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLoadGroup : IfcGroup
    #region Properties

    {
        public IfcLoadGroupTypeEnum PredefinedType
        {
			get;
			private set;
        }
        public IfcActionTypeEnum ActionType
        {
			get;
			private set;
        }
        public IfcActionSourceTypeEnum ActionSource
        {
			get;
			private set;
        }
        public IfcRatioMeasure Coefficient
        {
			get;
			private set;
        }
        public IfcLabel Purpose
        {
			get;
			private set;
        }
		private EdmAggregate<IfcStructuralResultGroup> invAggSourceOfResultGroup;
		public EdmAggregate<IfcStructuralResultGroup> SourceOfResultGroup
		{
			get
			{
				if (invAggSourceOfResultGroup == null)
					return null;

				return ObjectStore.Get<EdmAggregate<IfcStructuralResultGroup>>(invAggSourceOfResultGroup);
			}
		}
		private EdmAggregate<IfcStructuralAnalysisModel> invAggLoadGroupFor;
		public EdmAggregate<IfcStructuralAnalysisModel> LoadGroupFor
		{
			get
			{
				if (invAggLoadGroupFor == null)
					return null;

				return ObjectStore.Get<EdmAggregate<IfcStructuralAnalysisModel>>(invAggLoadGroupFor);
			}
		}
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            // Each enum read is independent: an empty cell keeps that property's prior value, but
            // one unparsable name throws and leaves every later column, including Coefficient and
            // Purpose, unread.
            var EnumPredefinedType = row.Field<string>("PredefinedType");
            if (!string.IsNullOrEmpty(EnumPredefinedType))
            {
                this.PredefinedType = (IfcLoadGroupTypeEnum)Enum.Parse(typeof(IfcLoadGroupTypeEnum), EnumPredefinedType);
            }
            var EnumActionType = row.Field<string>("ActionType");
            if (!string.IsNullOrEmpty(EnumActionType))
            {
                this.ActionType = (IfcActionTypeEnum)Enum.Parse(typeof(IfcActionTypeEnum), EnumActionType);
            }
            var EnumActionSource = row.Field<string>("ActionSource");
            if (!string.IsNullOrEmpty(EnumActionSource))
            {
                this.ActionSource = (IfcActionSourceTypeEnum)Enum.Parse(typeof(IfcActionSourceTypeEnum), EnumActionSource);
            }
            // A DBNull cell comes back from Field<decimal?> as null before the cast to
            // IfcRatioMeasure is applied.
            this.Coefficient = (IfcRatioMeasure)row.Field<decimal?>("Coefficient");
            this.Purpose = (IfcLabel)row.Field<string>("Purpose");
            var RefSourceOfResultGroup = row.Field<int?>("SourceOfResultGroup");
            if (RefSourceOfResultGroup != null)
            {
                this.invAggSourceOfResultGroup = ObjectStore.Get<EdmAggregate<IfcStructuralResultGroup>>(RefSourceOfResultGroup.Value, false);
            }
            // As with SourceOfResultGroup, a DBNull id leaves the field null, so LoadGroupFor
            // returns null instead of an empty aggregate.
            var RefLoadGroupFor = row.Field<int?>("LoadGroupFor");
            if (RefLoadGroupFor != null)
            {
                this.invAggLoadGroupFor = ObjectStore.Get<EdmAggregate<IfcStructuralAnalysisModel>>(RefLoadGroupFor.Value, false);
            }
        }
    #endregion //LoadValues
    }
}
