/*
 * Loads a link between one constraint and an aggregate of classification notation selections. It
 * reads only two key columns and calls no base loader. ClassifiedConstraint keeps its key in an
 * EdmUnknown until it is read, while RelatedClassifications is resolved through ObjectStore at
 * load time.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcConstraintClassificationRelationship : EdmInstance
	{
		private EdmUnknown refClassifiedConstraint;
		public IfcConstraint ClassifiedConstraint
		{
			get
			{
				if (this.refClassifiedConstraint == null) return null;
				return ObjectStore.Get<IfcConstraint>(this.refClassifiedConstraint);
			}
		}
		/// <summary>
		/// Elements are typed by the IfcClassificationNotationSelect interface, which both
		/// IfcClassificationNotation and IfcClassificationReference implement.
		/// </summary>
		private EdmAggregate<IfcClassificationNotationSelect> aggRelatedClassifications;
		public EdmAggregate<IfcClassificationNotationSelect> RelatedClassifications
		{
			get
			{
				if (this.aggRelatedClassifications == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcClassificationNotationSelect>>(this.aggRelatedClassifications);
			}
		}

		protected override void LoadValues(DataRow row)
		{
			var refClassifiedConstraint_Key = row.Field<int?>("ClassifiedConstraint");
			if (refClassifiedConstraint_Key.HasValue)
				this.refClassifiedConstraint = new EdmUnknown(refClassifiedConstraint_Key.Value);
			var aggRelatedClassifications_Key = row.Field<int?>("RelatedClassifications");
			if (aggRelatedClassifications_Key.HasValue)
				this.aggRelatedClassifications = ObjectStore.Get<EdmAggregate<IfcClassificationNotationSelect>>(aggRelatedClassifications_Key.Value);
		}
	}
}
