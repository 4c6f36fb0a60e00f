/*
 * Local placement holding a relative placement in Attributes and a link to another placement. The
 * link is kept only as an Unknown built from its id. Unlike the typed references elsewhere, the
 * link is not fetched on load; it is resolved through ObjectStore.Get only when PlacementRelTo is
 * read.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcLocalPlacement : IfcObjectPlacement
	{
		#region Declarations
		private Unknown refPlacementRelTo;	// IfcObjectPlacement
		#endregion Declarations


		#region Attributes
		public object RelativePlacement // : IfcAxis2Placement
		{
			get
			{
				return Attributes["RelativePlacement"];
			}
			set 
			{ 
				SetAttribute<object>("RelativePlacement", value);
			}
		}
		public IfcObjectPlacement PlacementRelTo // : OPTIONAL IfcObjectPlacement
		{
			get
			{
				return refPlacementRelTo == null ? null : ObjectStore.Get<IfcObjectPlacement>(refPlacementRelTo);
			}
			set
			{
			    // The cached value is built from the id the store returns, narrowed to int, not
			    // from the value passed in.
			    long unk = base.ObjectStore.SetInstanceAttribute<IfcObjectPlacement>(this, "PlacementRelTo", value);
                this.refPlacementRelTo = new Unknown((int)unk);
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row); 
			long? lngPlacementRelTo = row.Field<long?>("PlacementRelTo");			
 
			if (lngPlacementRelTo.HasValue)
			{
                refPlacementRelTo = new Unknown((int)lngPlacementRelTo);
			}
		}
		public IfcLocalPlacement():base()
		{
				
		}
	} 
}
