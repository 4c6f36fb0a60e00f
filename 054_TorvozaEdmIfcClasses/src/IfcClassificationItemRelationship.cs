/*
 * Builds a classification item relationship from a database row. LoadValues turns the RelatingItem
 * and RelatedItems key columns into objects fetched from ObjectStore. Both getters pass the stored
 * object back through ObjectStore.Get on every read.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcClassificationItemRelationship : EdmInstance
	{
		private IfcClassificationItem refRelatingItem;
		public IfcClassificationItem RelatingItem
		{
			get
			{
				if (this.refRelatingItem == null) return null;
				return ObjectStore.Get<IfcClassificationItem>(this.refRelatingItem);
			}
		}

		private EdmAggregate<IfcClassificationItem> aggRelatedItems;
		public EdmAggregate<IfcClassificationItem> RelatedItems
		{
			get
			{
				if (this.aggRelatedItems == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcClassificationItem>>(this.aggRelatedItems);
			}
		}

		protected override void LoadValues(DataRow row)
		{
			// A DBNull key column gives a null int?, so the field stays null and the getter
			// returns null without calling ObjectStore.
			var refRelatingItem_Key = row.Field<int?>("RelatingItem");
			if (refRelatingItem_Key.HasValue)
				this.refRelatingItem = ObjectStore.Get<IfcClassificationItem>(refRelatingItem_Key.Value);
			var aggRelatedItems_Key = row.Field<int?>("RelatedItems");
			if (aggRelatedItems_Key.HasValue)
				this.aggRelatedItems = ObjectStore.Get<EdmAggregate<IfcClassificationItem>>(aggRelatedItems_Key.Value);
		}
	}
}
