/*
 * Line curve defined by a point and a vector, each cached as a store reference. Setters write to
 * ObjectStore before caching, and getters resolve through ObjectStore.Get. LoadValues restores
 * both references after the base class has loaded.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcLine : IfcCurve
	{
		#region Declarations
		private IfcCartesianPoint refPnt;	// IfcCartesianPoint
		private IfcVector refDir;	// IfcVector
		#endregion Declarations


		#region Attributes
		public IfcCartesianPoint Pnt // : IfcCartesianPoint
		{
			get
			{
				return refPnt == null ? null : ObjectStore.Get<IfcCartesianPoint>(refPnt);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcCartesianPoint>(this, "Pnt", value);
				this.refPnt = value;
			} 
		}
		public IfcVector Dir // : IfcVector
		{
			get
			{
				return refDir == null ? null : ObjectStore.Get<IfcVector>(refDir);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcVector>(this, "Dir", value);
				this.refDir = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row); 
			// Pnt and Dir are read independently, so a row carrying only one id fills only that
			// field.
			long? lngPnt = row.Field<long?>("Pnt");			
 
			if (lngPnt.HasValue)
			{
				refPnt = ObjectStore.Get<IfcCartesianPoint>((int) lngPnt, false, null);
			
			}
 
			long? lngDir = row.Field<long?>("Dir");			
 
			if (lngDir.HasValue)
			{
				refDir = ObjectStore.Get<IfcVector>((int) lngDir, false, null);
			
			}
		}
		public IfcLine():base()
		{
				
		}
	} 
}
