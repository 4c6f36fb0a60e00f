/*
 * Abstract base for constraints that reads its columns straight from the row without calling a
 * base loader. Five scalar columns come first: Name, Description, ConstraintSource and
 * UserDefinedGrade are text cast to the label and text types, and ConstraintGrade is parsed into
 * IfcConstraintEnum. Six key columns are then each resolved through ObjectStore into an aggregate
 * of relationship objects. Each matching getter returns null when its key was absent and otherwise
 * passes the stored aggregate back through ObjectStore.Get.
 */
#pragma warning disable 1591
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public abstract partial class IfcConstraint : EdmInstance
	{

		/// <summary>
		/// The six aggregate fields are written only by LoadValues, and only when their key column
		/// holds a value, so on a fresh instance each stays null for a DBNull column.
		/// </summary>
		private EdmAggregate<IfcConstraintClassificationRelationship> invAggClassifiedAs;
		public EdmAggregate<IfcConstraintClassificationRelationship> ClassifiedAs
		{
			get
			{
				if (this.invAggClassifiedAs == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcConstraintClassificationRelationship>>(this.invAggClassifiedAs);
			}
		}
		/// <summary>
		/// RelatesConstraints and IsRelatedWith share the IfcConstraintRelationship element type
		/// but are loaded from two different columns.
		/// </summary>
		private EdmAggregate<IfcConstraintRelationship> invAggRelatesConstraints;
		public EdmAggregate<IfcConstraintRelationship> RelatesConstraints
		{
			get
			{
				if (this.invAggRelatesConstraints == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcConstraintRelationship>>(this.invAggRelatesConstraints);
			}
		}
		private EdmAggregate<IfcConstraintRelationship> invAggIsRelatedWith;
		public EdmAggregate<IfcConstraintRelationship> IsRelatedWith
		{
			get
			{
				if (this.invAggIsRelatedWith == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcConstraintRelationship>>(this.invAggIsRelatedWith);
			}
		}
		private EdmAggregate<IfcPropertyConstraintRelationship> invAggPropertiesForConstraint;
		public EdmAggregate<IfcPropertyConstraintRelationship> PropertiesForConstraint
		{
			get
			{
				if (this.invAggPropertiesForConstraint == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcPropertyConstraintRelationship>>(this.invAggPropertiesForConstraint);
			}
		}
		/// <summary>
		/// Aggregates and IsAggregatedIn likewise share the IfcConstraintAggregationRelationship
		/// element type and differ only in the column they load from.
		/// </summary>
		private EdmAggregate<IfcConstraintAggregationRelationship> invAggAggregates;
		public EdmAggregate<IfcConstraintAggregationRelationship> Aggregates
		{
			get
			{
				if (this.invAggAggregates == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcConstraintAggregationRelationship>>(this.invAggAggregates);
			}
		}
		private EdmAggregate<IfcConstraintAggregationRelationship> invAggIsAggregatedIn;
		public EdmAggregate<IfcConstraintAggregationRelationship> IsAggregatedIn
		{
			get
			{
				if (this.invAggIsAggregatedIn == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcConstraintAggregationRelationship>>(this.invAggIsAggregatedIn);
			}
		}
		public IfcLabel Name { get; private set; }
		public IfcText Description { get; private set; }
		public IfcConstraintEnum ConstraintGrade { get; private set; }
		public IfcLabel ConstraintSource { get; private set; }
		public IfcLabel UserDefinedGrade { get; private set; }

		protected override void LoadValues(DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			// Parsed only when non-empty, so a DBNull or empty ConstraintGrade leaves the enum at
			// its default. Text that names no member throws from Enum.Parse before any of the
			// aggregate keys below are read.
			var _ConstraintGrade = row.Field<string>("ConstraintGrade");
			if (!string.IsNullOrEmpty(_ConstraintGrade))
				this.ConstraintGrade = (IfcConstraintEnum)Enum.Parse(typeof(IfcConstraintEnum), _ConstraintGrade);
			this.ConstraintSource = (IfcLabel)row.Field<string>("ConstraintSource");
			this.UserDefinedGrade = (IfcLabel)row.Field<string>("UserDefinedGrade");
			// Example: a ClassifiedAs value of 15 becomes
			// ObjectStore.Get<EdmAggregate<IfcConstraintClassificationRelationship>>(15), which is
			// stored in invAggClassifiedAs and returned by ClassifiedAs.
			var invAggClassifiedAs_Key = row.Field<int?>("ClassifiedAs");
			if (invAggClassifiedAs_Key.HasValue)
				this.invAggClassifiedAs = ObjectStore.Get<EdmAggregate<IfcConstraintClassificationRelationship>>(invAggClassifiedAs_Key.Value);
			var invAggRelatesConstraints_Key = row.Field<int?>("RelatesConstraints");
			if (invAggRelatesConstraints_Key.HasValue)
				this.invAggRelatesConstraints = ObjectStore.Get<EdmAggregate<IfcConstraintRelationship>>(invAggRelatesConstraints_Key.Value);
			var invAggIsRelatedWith_Key = row.Field<int?>("IsRelatedWith");
			if (invAggIsRelatedWith_Key.HasValue)
				this.invAggIsRelatedWith = ObjectStore.Get<EdmAggregate<IfcConstraintRelationship>>(invAggIsRelatedWith_Key.Value);
			var invAggPropertiesForConstraint_Key = row.Field<int?>("PropertiesForConstraint");
			if (invAggPropertiesForConstraint_Key.HasValue)
				this.invAggPropertiesForConstraint = ObjectStore.Get<EdmAggregate<IfcPropertyConstraintRelationship>>(invAggPropertiesForConstraint_Key.Value);
			var invAggAggregates_Key = row.Field<int?>("Aggregates");
			if (invAggAggregates_Key.HasValue)
				this.invAggAggregates = ObjectStore.Get<EdmAggregate<IfcConstraintAggregationRelationship>>(invAggAggregates_Key.Value);
			var invAggIsAggregatedIn_Key = row.Field<int?>("IsAggregatedIn");
			if (invAggIsAggregatedIn_Key.HasValue)
				this.invAggIsAggregatedIn = ObjectStore.Get<EdmAggregate<IfcConstraintAggregationRelationship>>(invAggIsAggregatedIn_Key.Value);
		}
	}
}
