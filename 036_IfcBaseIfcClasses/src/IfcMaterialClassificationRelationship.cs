/*
 * Links one material to a set of classifications. The classifications are an Aggregate<object>, so
 * their element type is not checked here, while the material is a typed reference. Both are
 * written to ObjectStore before caching and are resolved through ObjectStore.Get on read.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcMaterialClassificationRelationship : Instance  
	{
		#region Declarations
		private Aggregate<object> aggMaterialClassifications;	// IfcMaterialClassification
		private IfcMaterial refClassifiedMaterial;	// IfcMaterial
		#endregion Declarations


		#region Attributes
		public Aggregate<object> MaterialClassifications  // SET[1:?] OF IfcMaterialClassification
		{
			get 
			{
				// Returns null, not an empty set, when no aggregate has been set or loaded.
				return aggMaterialClassifications  == null ? null : ObjectStore.Get<Aggregate<object>>(aggMaterialClassifications);
			}
			set
			{
				base.ObjectStore.SetAggregateAttribute<object>(this, "MaterialClassifications", value);
				this.aggMaterialClassifications = value;
			}
		}
		public IfcMaterial ClassifiedMaterial // : IfcMaterial
		{
			get
			{
				return refClassifiedMaterial == null ? null : ObjectStore.Get<IfcMaterial>(refClassifiedMaterial);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcMaterial>(this, "ClassifiedMaterial", value);
				this.refClassifiedMaterial = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// The aggregate id and the material id are read independently from the row. Either may
			// be missing, which leaves that field null.
			long? lngMaterialClassifications = row.Field<long?>("MaterialClassifications");			
 
			if (lngMaterialClassifications.HasValue)
			{
				aggMaterialClassifications = ObjectStore.Get<Aggregate<object>>((int) lngMaterialClassifications, false, null);			
			}
			long? lngClassifiedMaterial = row.Field<long?>("ClassifiedMaterial");			
 
			if (lngClassifiedMaterial.HasValue)
			{
				refClassifiedMaterial = ObjectStore.Get<IfcMaterial>((int) lngClassifiedMaterial, false, null);
			
			}
		}
		public IfcMaterialClassificationRelationship():base()
		{
				
		}
	} 
}
