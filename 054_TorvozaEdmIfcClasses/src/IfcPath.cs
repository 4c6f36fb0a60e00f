/*
 * Path holding an aggregate of oriented edges, fetched from ObjectStore by the EdgeList key after
 * the base columns load. The EdgeList getter hands it back to ObjectStore on read; a null key
 * gives null.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcPath : IfcTopologicalRepresentationItem
	{
		private EdmAggregate<IfcOrientedEdge> aggEdgeList = null;
		public EdmAggregate<IfcOrientedEdge> EdgeList
		{
			get
			{
				if (aggEdgeList == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcOrientedEdge>>(aggEdgeList);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			int? keyEdgeList = row.Field<int?>("EdgeList");
			if (keyEdgeList.HasValue) this.aggEdgeList = ObjectStore.Get<EdmAggregate<IfcOrientedEdge>>(keyEdgeList.Value, false);
		}
	}
}
