/*
 * Loads the resource level of an object: the IfcObject base loader runs first. The ResourceOf key
 * column is then resolved through ObjectStore to an aggregate of IfcRelAssignsToResource, or left
 * null when the column is DBNull.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public abstract partial class IfcResource : IfcObject
	{
		private EdmAggregate<IfcRelAssignsToResource> invAggResourceOf;
		public EdmAggregate<IfcRelAssignsToResource> ResourceOf
		{
			get
			{
				if (this.invAggResourceOf == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcRelAssignsToResource>>(this.invAggResourceOf);
			}
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var invAggResourceOf_Key = row.Field<int?>("ResourceOf");
			if (invAggResourceOf_Key.HasValue)
				this.invAggResourceOf = ObjectStore.Get<EdmAggregate<IfcRelAssignsToResource>>(invAggResourceOf_Key.Value);
		}
	}
}
