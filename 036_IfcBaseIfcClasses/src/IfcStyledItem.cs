/*
 * Links a representation item to presentation style assignments and an optional label. The label
 * lives in the Attributes table. The item is cached as an Unknown wrapping its id and the styles
 * as an aggregate; LoadValues fills both after the base fields, and getters resolve them through
 * ObjectStore.
 */
using System;
using System.Data;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStyledItem : IfcRepresentationItem
	{
		private Unknown refItem = null;
		private Aggregate<IfcPresentationStyleAssignment> aggStyles = null;

		public IfcLabel Name
		{
			get
			{
				return (IfcLabel)(String)Attributes["Name"];
			}
			set
			{
				SetAttribute("Name", (String)value);
			}
		}
		public IfcRepresentationItem Item
		{
			get
			{
				if (refItem == null)
					return null;
					return ObjectStore.Get<IfcRepresentationItem>(refItem);
			}
			set 
			{
				// The setter keeps the Int64 id returned by SetInstanceAttribute, narrowed to
				// Int32 and wrapped, rather than the item itself. This matches LoadValues, which
				// wraps the row id without a lookup.
				Int64 tmpValue = ObjectStore.SetInstanceAttribute<IfcRepresentationItem>(this, "Item", value);
				refItem = new Unknown((Int32)tmpValue);
			}
		}
		public Aggregate<IfcPresentationStyleAssignment> Styles
		{
			get
			{
				if (aggStyles == null)
					return null;
					return ObjectStore.Get<Aggregate<IfcPresentationStyleAssignment>>(aggStyles);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<IfcPresentationStyleAssignment>(this, "Styles", value);
				aggStyles = value;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			long? tmpItem = row.Field<long?>("Item");
			if (tmpItem.HasValue) refItem = new Unknown((Int32)tmpItem.Value);
			long? tmpStyles = row.Field<long?>("Styles");
			if (tmpStyles.HasValue) aggStyles = ObjectStore.Get<Aggregate<IfcPresentationStyleAssignment>>((int)tmpStyles.Value, false);
		}

	}
} // Namespace
