/*
 * Gives distribution flow elements a read-only inverse collection of flow-control relationships,
 * filled from the HasControlElements column when LoadValues runs after the supertype's loading.
 */
using System;
using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcDistributionElement
	/// </summary>
	public class IfcDistributionFlowElement : IfcDistributionElement
	{
		/// <summary>
		/// Inverse attribute: HasControlElements
		/// </summary>
		private Aggregate<IfcRelFlowControlElements> invAggHasControlElements = null;
		public Aggregate<IfcRelFlowControlElements> HasControlElements
		{
			get
			{
				// Returns null when the row had no value; with no setter, only LoadValues can
				// assign this field.
				if (invAggHasControlElements == null) return null; else
				return ObjectStore.Get<Aggregate<IfcRelFlowControlElements>>(invAggHasControlElements);
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			Int64? invAggHasControlElementsValue = row.Field<Int64?>("HasControlElements");
			if (invAggHasControlElementsValue != null)
				invAggHasControlElements = ObjectStore.Get<Aggregate<IfcRelFlowControlElements>>((long)(int)invAggHasControlElementsValue,false,null);
		}
	}
}
