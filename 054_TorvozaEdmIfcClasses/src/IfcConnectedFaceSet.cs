/*
 * Loads a set of faces: the topological item base loader runs first, then the CfsFaces key column
 * is resolved through ObjectStore to an aggregate of IfcFace.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcConnectedFaceSet : IfcTopologicalRepresentationItem
	{

		/// <summary>
		/// Stays null unless a CfsFaces key was loaded, and the getter returns null in that case.
		/// </summary>
		private EdmAggregate<IfcFace> aggCfsFaces;
		public EdmAggregate<IfcFace> CfsFaces
		{
			get
			{
				if (this.aggCfsFaces == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcFace>>(this.aggCfsFaces);
			}
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var aggCfsFaces_Key = row.Field<int?>("CfsFaces");
			if (aggCfsFaces_Key.HasValue)
				this.aggCfsFaces = ObjectStore.Get<EdmAggregate<IfcFace>>(aggCfsFaces_Key.Value);
		}
	}
}
