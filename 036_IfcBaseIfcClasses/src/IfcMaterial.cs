/*
 * Material with a name in Attributes and two read-only inverse sets: the definition
 * representations and the classification relationships that point at this material. The inverse
 * sets have no setters. LoadValues fills them from the row's aggregate ids, and their getters
 * resolve the cached aggregate through ObjectStore.Get or return null when none was loaded.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcMaterial : Instance , IfcMaterialSelect , IfcObjectReferenceSelect
	{
		#region Declarations
		Aggregate<IfcMaterialDefinitionRepresentation> invAggHasRepresentation; 	// Inverse: IfcMaterialDefinitionRepresentation.RepresentedMaterial
		Aggregate<IfcMaterialClassificationRelationship> invAggClassifiedAs; 	// Inverse: IfcMaterialClassificationRelationship.ClassifiedMaterial
		#endregion Declarations


		#region Attributes
		public IfcLabel Name // : IfcLabel
		{
			get
			{
				// Name is cast to string before the conversion, so a non-string stored value
				// throws InvalidCastException.
				return (IfcLabel) (string) Attributes["Name"];
			}
			set 
			{ 
				SetAttribute<string>("Name", (string) value);
			}
		}
		#endregion Attributes
		#region Inverse Attributes
		public Aggregate<IfcMaterialDefinitionRepresentation> HasRepresentation // : SET OF IfcMaterialDefinitionRepresentation.RepresentedMaterial
		{
			get
			{
	  		    return invAggHasRepresentation == null ? null : ObjectStore.Get<Aggregate<IfcMaterialDefinitionRepresentation>>(invAggHasRepresentation);
			}
		}
		public Aggregate<IfcMaterialClassificationRelationship> ClassifiedAs // : SET OF IfcMaterialClassificationRelationship.ClassifiedMaterial
		{
			get
			{
	  		    return invAggClassifiedAs == null ? null : ObjectStore.Get<Aggregate<IfcMaterialClassificationRelationship>>(invAggClassifiedAs);
			}
		}
		#endregion Inverse Attributes






		protected override void LoadValues(DataRow row)
		{
			// Each inverse set is read independently. A null column leaves that set null, which
			// callers see as null rather than as an empty set.
			long? lngHasRepresentation = row.Field<long?>("HasRepresentation");			
 
			if (lngHasRepresentation.HasValue)
			{
				invAggHasRepresentation = ObjectStore.Get<Aggregate<IfcMaterialDefinitionRepresentation>>((int) lngHasRepresentation, false, null);			
			}
			long? lngClassifiedAs = row.Field<long?>("ClassifiedAs");			
 
			if (lngClassifiedAs.HasValue)
			{
				invAggClassifiedAs = ObjectStore.Get<Aggregate<IfcMaterialClassificationRelationship>>((int) lngClassifiedAs, false, null);			
			}
		}
		
		public IfcMaterial():base()
		{
				
		}
	} 
}
