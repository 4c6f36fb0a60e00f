/*
 * Abstract solid whose only own attribute is its outer closed shell. The shell is cached as a
 * store reference and restored by LoadValues after the base class loads.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public abstract class IfcManifoldSolidBrep : IfcSolidModel
	{
		#region Declarations
		private IfcClosedShell refOuter;	// IfcClosedShell
		#endregion Declarations


		#region Attributes
		public IfcClosedShell Outer // : IfcClosedShell
		{
			get
			{
				return refOuter == null ? null : ObjectStore.Get<IfcClosedShell>(refOuter);
			}
			set
			{
				// The store is written first and the cache second, so a failing store call leaves
				// Outer's previous value readable.
				base.ObjectStore.SetInstanceAttribute<IfcClosedShell>(this, "Outer", value);
				this.refOuter = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row); 
			long? lngOuter = row.Field<long?>("Outer");			
 
			if (lngOuter.HasValue)
			{
				refOuter = ObjectStore.Get<IfcClosedShell>((int) lngOuter, false, null);
			
			}
		}
	} 
}
