/*
 * Extends the layer assignment with three nullable flags (on, frozen, blocked) kept in Attributes
 * and a style aggregate cached in a field. LoadValues runs the base loader before reading its own
 * column.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcPresentationLayerWithStyle : IfcPresentationLayerAssignment
	{
		Aggregate<object> aggLayerStyles = null;
		public bool? LayerOn {
			get {
				// Unboxes the stored value: a null entry gives null, and a value of any type other
				// than bool throws InvalidCastException.
				return (bool?)(Attributes["LayerOn"]);
			}
			set
			{
				SetAttribute("LayerOn", value);
			}
		}
		
		public bool? LayerFrozen {
			get {
				return (bool?)(Attributes["LayerFrozen"]);
			}
			set
			{
				SetAttribute("LayerFrozen", value);
			}
		}
		
		public bool? LayerBlocked {
			get {
				return (bool?)(Attributes["LayerBlocked"]);
			}
			set
			{
				SetAttribute("LayerBlocked", value);
			}
		}
		
		public Aggregate<object> LayerStyles {
			get {
				if (aggLayerStyles == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<object>>(aggLayerStyles);
			}
			set
			{
				ObjectStore.SetAggregateAttribute(this, "LayerStyles", value);
				aggLayerStyles = value;
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			// Base columns load first, so AssignedItems is filled before LayerStyles.
			base.LoadValues(row);
			var attr = row.Field<long?>("LayerStyles");
			if (attr != null) {
				aggLayerStyles = ObjectStore.Get<Aggregate<object>>((int)attr, false, null);
			}
		}
	}
}
