/*
 * Adds a string identifier and a read-only inverse collection of flow-control relationships to
 * distribution control elements. The identifier lives in the inherited Attributes store, while the
 * collection is a cached aggregate that only LoadValues assigns.
 */
using System;
using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcDistributionElement
	/// </summary>
	public class IfcDistributionControlElement : IfcDistributionElement
	{
		/// <summary>
		/// Instance attribute: ControlElementId
		/// Identifier for the control element.
		/// </summary>
		public IfcIdentifier ControlElementId
		{
			get
			{
				return ((IfcIdentifier)(System.String)(Attributes["ControlElementId"]));
			}
			set
			{
				SetAttribute<System.String>("ControlElementId",(System.String)value);
			}
		}
		
		/// <summary>
		/// Inverse attribute: AssignedToFlowElement
		/// reference to ifcroundelController
		/// </summary>
		private Aggregate<IfcRelFlowControlElements> invAggAssignedToFlowElement = null;
		public Aggregate<IfcRelFlowControlElements> AssignedToFlowElement
		{
			get
			{
				// Null until LoadValues finds a non-null AssignedToFlowElement column; otherwise
				// the cached aggregate is passed back through ObjectStore.Get.
				if (invAggAssignedToFlowElement == null) return null; else
				return ObjectStore.Get<Aggregate<IfcRelFlowControlElements>>(invAggAssignedToFlowElement);
			}
		}
		protected override void LoadValues(DataRow row)
		{
			// Supertype columns are loaded first, so inherited attributes are filled before this
			// class's own column.
			base.LoadValues(row);
			Int64? invAggAssignedToFlowElementValue = row.Field<Int64?>("AssignedToFlowElement");
			if (invAggAssignedToFlowElementValue != null)
				invAggAssignedToFlowElement = ObjectStore.Get<Aggregate<IfcRelFlowControlElements>>((long)(int)invAggAssignedToFlowElementValue,false,null);
		}
	}
}
