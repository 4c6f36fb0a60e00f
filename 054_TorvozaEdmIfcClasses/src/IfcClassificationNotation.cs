/*
 * Loads a classification notation by resolving the NotationFacets key column through ObjectStore
 * to an aggregate of facets. The getter passes that aggregate back through ObjectStore.Get.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcClassificationNotation : EdmInstance, IfcClassificationNotationSelect
	{
		private EdmAggregate<IfcClassificationNotationFacet> aggNotationFacets;
		public EdmAggregate<IfcClassificationNotationFacet> NotationFacets
		{
			get
			{
				if (this.aggNotationFacets == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcClassificationNotationFacet>>(this.aggNotationFacets);
			}
		}

		protected override void LoadValues(DataRow row)
		{
			// When the column is DBNull the field is not written, so on a fresh instance
			// NotationFacets returns null.
			var aggNotationFacets_Key = row.Field<int?>("NotationFacets");
			if (aggNotationFacets_Key.HasValue)
				this.aggNotationFacets = ObjectStore.Get<EdmAggregate<IfcClassificationNotationFacet>>(aggNotationFacets_Key.Value);
		}
	}
}
