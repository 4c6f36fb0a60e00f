/*
 * Represents an edge with a parent edge, cached as an Unknown wrapping the parent's id. The setter
 * stores the id that SetInstanceAttribute returns, LoadValues stores the row's id, and the getter
 * resolves either through ObjectStore.
 */
using System;
using System.Data;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcSubedge : IfcEdge
	{
		private Unknown refParentEdge = null;

		public IfcEdge ParentEdge
		{
			get
			{
				if (refParentEdge == null)
					return null;
					return ObjectStore.Get<IfcEdge>(refParentEdge);
			}
			set 
			{
				Int64 tmpValue = ObjectStore.SetInstanceAttribute<IfcEdge>(this, "ParentEdge", value);
				refParentEdge = new Unknown((Int32)tmpValue);
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			long? tmpParentEdge = row.Field<long?>("ParentEdge");
			if (tmpParentEdge.HasValue) refParentEdge = new Unknown((Int32)tmpParentEdge.Value);
		}

	}
} // Namespace
