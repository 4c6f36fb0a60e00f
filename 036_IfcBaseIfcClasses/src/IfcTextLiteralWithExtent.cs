/*
 * Adds a box alignment string and an extent instance reference to the text literal. LoadValues
 * runs the base load first and then restores the extent id, so Extent stays null when the column
 * is DBNull.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTextLiteralWithExtent : IfcTextLiteral
	{
		Unknown refExtent;

		//attributes
		public IfcBoxAlignment BoxAlignment
		{
			get { return (IfcBoxAlignment)(string)Attributes["BoxAlignment"]; }
			set {  this.SetAttribute("BoxAlignment", (string)value); }
		}

		public IfcPlanarExtent Extent
		{
			get 
			{
				if (this.refExtent == null) return null;
				return ObjectStore.Get<IfcPlanarExtent>(this.refExtent);
			}
			set 
			{
				// Only the id returned by the store is cached, and the getter looks the instance
				// up again from that id on every read.
				int refValue = (int)ObjectStore.SetInstanceAttribute(this, "Extent", value);
				this.refExtent = new Unknown(refValue);
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    base.LoadValues(row);

		    long? refValue;
            refValue = row.Field<long?>("Extent");
            if (refValue.HasValue) this.refExtent = new Unknown((int)refValue.Value);
		}
	}
} // namespace Ifc.Base.IfcClasses
