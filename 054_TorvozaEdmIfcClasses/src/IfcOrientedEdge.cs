/*
 * Edge that adds an Orientation flag and an underlying edge key after the base edge columns. The
 * key is only wrapped in EdmUnknown at load and resolved as IfcEdge through ObjectStore when
 * EdgeElement is read.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOrientedEdge : IfcEdge
	{
		public bool? Orientation { get; private set; }
		private EdmUnknown refEdgeElement = null;
		public IfcEdge EdgeElement
		{
			get
			{
				if (refEdgeElement == null) return null;
				else return ObjectStore.Get<IfcEdge>(refEdgeElement);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			this.Orientation = row.Field<bool?>("Orientation");
			int? keyEdgeElement = row.Field<int?>("EdgeElement");
			if (keyEdgeElement.HasValue) this.refEdgeElement = new EdmUnknown(keyEdgeElement.Value);
		}
	}
}
