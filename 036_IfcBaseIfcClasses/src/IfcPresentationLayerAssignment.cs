/*
 * Wraps a layer assignment record as properties. The text attributes round-trip through Attributes
 * as strings. The assigned-items aggregate is held in a field that LoadValues fills from a row's
 * key and the getter resolves through ObjectStore.
 */
namespace Ifc.Base.IfcClasses
{
	using System.ComponentModel;
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcPresentationLayerAssignment : Instance
	{
		/// <summary>
		/// Null until LoadValues reads a key or the setter runs; while it is null, AssignedItems
		/// returns null without calling ObjectStore.
		/// </summary>
		Aggregate<object> aggAssignedItems = null;
		public IfcLabel Name {
			get {
				return (IfcLabel)((string)Attributes["Name"]);
			}
			set
			{
				SetAttribute("Name", (string)value);
			}
		}
		
		public IfcText Description {
			get {
				return (IfcText)((string)Attributes["Description"]);
			}
			set
			{
				SetAttribute("Description", (string)value);
			}
		}
		
		public IfcIdentifier Identifier {
			get {
				return (IfcIdentifier)((string)Attributes["Identifier"]);
			}
			set
			{
				SetAttribute("Identifier", (string)value);
			}
		}
		
		public Aggregate<object> AssignedItems {
			get {
				if (aggAssignedItems == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<object>>(aggAssignedItems);
			}
			set
			{
				// The value goes to ObjectStore first, so the cached field changes only if that
				// call returns without throwing.
				ObjectStore.SetAggregateAttribute(this, "AssignedItems", value);
				aggAssignedItems = value;
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			var attr = row.Field<long?>("AssignedItems");
			if (attr != null) {
				aggAssignedItems = ObjectStore.Get<Aggregate<object>>((int)attr, false, null);
			}
		}
	}
}
