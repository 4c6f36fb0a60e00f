/*
 * Loads a relationship from one constraint to an aggregate of constraints, reading Name,
 * Description and two key columns without calling a base loader.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcConstraintRelationship : EdmInstance
	{
		public IfcLabel Name { get; private set; }
		public IfcText Description { get; private set; }

		/// <summary>
		/// Stores an EdmUnknown around the key rather than a resolved object, so the IfcConstraint
		/// lookup happens in the RelatingConstraint getter on each read.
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
			var refRelatingConstraint_Key = row.Field<int?>("RelatingConstraint");
			if (refRelatingConstraint_Key.HasValue)
				this.refRelatingConstraint = new EdmUnknown(refRelatingConstraint_Key.Value);
			// Unlike RelatingConstraint, the aggregate is fetched from ObjectStore here at load
			// time. A DBNull key leaves RelatedConstraints returning null.
			var aggRelatedConstraints_Key = row.Field<int?>("RelatedConstraints");
			if (aggRelatedConstraints_Key.HasValue)
				this.aggRelatedConstraints = ObjectStore.Get<EdmAggregate<IfcConstraint>>(aggRelatedConstraints_Key.Value);
		}
	}
}
