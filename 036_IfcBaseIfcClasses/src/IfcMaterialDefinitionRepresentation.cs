/*
 * Product representation tied to one material, which is cached as a store reference. LoadValues
 * runs the base loader and then resolves the RepresentedMaterial id from the row.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcMaterialDefinitionRepresentation : IfcProductRepresentation
	{
		#region Declarations
		private IfcMaterial refRepresentedMaterial;	// IfcMaterial
		#endregion Declarations


		#region Attributes
		public IfcMaterial RepresentedMaterial // : IfcMaterial
		{
			get
			{
				return refRepresentedMaterial == null ? null : ObjectStore.Get<IfcMaterial>(refRepresentedMaterial);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcMaterial>(this, "RepresentedMaterial", value);
				this.refRepresentedMaterial = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row); 
			long? lngRepresentedMaterial = row.Field<long?>("RepresentedMaterial");			
 
			if (lngRepresentedMaterial.HasValue)
			{
				// The long id is narrowed to int before the lookup. A null column leaves the
				// reference as it was.
				refRepresentedMaterial = ObjectStore.Get<IfcMaterial>((int) lngRepresentedMaterial, false, null);
			
			}
		}
	} 
}
