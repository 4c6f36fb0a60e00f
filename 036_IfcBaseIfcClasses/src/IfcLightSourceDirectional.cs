/*
 * Directional light source that adds one cached orientation reference to the inherited light
 * source attributes, restored by LoadValues.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcLightSourceDirectional : IfcLightSource
	{
		#region Declarations
		private IfcDirection refOrientation;	// IfcDirection
		#endregion Declarations


		#region Attributes
		public IfcDirection Orientation // : IfcDirection
		{
			get
			{
				return refOrientation == null ? null : ObjectStore.Get<IfcDirection>(refOrientation);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcDirection>(this, "Orientation", value);
				this.refOrientation = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// Calling the base loader first restores LightColour. Without it, only Orientation
			// would be filled from the row.
			base.LoadValues(row); 
			long? lngOrientation = row.Field<long?>("Orientation");			
 
			if (lngOrientation.HasValue)
			{
				refOrientation = ObjectStore.Get<IfcDirection>((int) lngOrientation, false, null);
			
			}
		}
		public IfcLightSourceDirectional():base()
		{
				
		}
	} 
}
