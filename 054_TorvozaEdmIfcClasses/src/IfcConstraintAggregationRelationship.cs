/*
 * Loads a relationship between one constraint and an aggregate of constraints, together with a
 * LogicalAggregator value, without calling a base loader. Name and Description are cast from text
 * and LogicalAggregator is parsed from text. RelatingConstraint is kept as an EdmUnknown key,
 * while RelatedConstraints is resolved through ObjectStore during loading.
 */
#pragma warning disable 1591
using System;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcConstraintAggregationRelationship : EdmInstance
	{
		public IfcLabel Name { get; private set; }
		public IfcText Description { get; private set; }
		public IfcLogicalOperatorEnum LogicalAggregator { get; private set; }
		/// <summary>
		/// Only the key is kept here; it is looked up as an IfcConstraint each time
		/// RelatingConstraint is read.
		/// </summary>
		private EdmUnknown refRelatingConstraint;
		public IfcConstraint RelatingConstraint
		{
			get
			{
				if (this.refRelatingConstraint == null) return null;
				return ObjectStore.Get<IfcConstraint>(this.refRelatingConstraint);
			}
		}
		private EdmAggregate<IfcConstraint> aggRelatedConstraints;
		public EdmAggregate<IfcConstraint> RelatedConstraints
		{
			get
			{
				if (this.aggRelatedConstraints == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcConstraint>>(this.aggRelatedConstraints);
			}
		}

		protected override void LoadValues(DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			var _LogicalAggregator = row.Field<string>("LogicalAggregator");
			// Empty or DBNull text keeps the default IfcLogicalOperatorEnum value.
			if (!string.IsNullOrEmpty(_LogicalAggregator))
				this.LogicalAggregator = (IfcLogicalOperatorEnum)Enum.Parse(typeof(IfcLogicalOperatorEnum), _LogicalAggregator);
			var refRelatingConstraint_Key = row.Field<int?>("RelatingConstraint");
			if (refRelatingConstraint_Key.HasValue)
				this.refRelatingConstraint = new EdmUnknown(refRelatingConstraint_Key.Value);
			var aggRelatedConstraints_Key = row.Field<int?>("RelatedConstraints");
			if (aggRelatedConstraints_Key.HasValue)
				this.aggRelatedConstraints = ObjectStore.Get<EdmAggregate<IfcConstraint>>(aggRelatedConstraints_Key.Value);
		}
    }
}
