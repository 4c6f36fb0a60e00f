/*
 * Mapped item pairing a representation map source with a transformation target. The source is
 * cached as a typed reference fetched on load. The target is kept as an Unknown wrapping an id and
 * is resolved through ObjectStore.Get only when MappingTarget is read.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcMappedItem : IfcRepresentationItem
	{
		#region Declarations
		private IfcRepresentationMap refMappingSource;	// IfcRepresentationMap
		private Unknown refMappingTarget;	// IfcCartesianTransformationOperator
		#endregion Declarations


		#region Attributes
		public IfcRepresentationMap MappingSource // : IfcRepresentationMap
		{
			get
			{
				return refMappingSource == null ? null : ObjectStore.Get<IfcRepresentationMap>(refMappingSource);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcRepresentationMap>(this, "MappingSource", value);
				this.refMappingSource = value;
			} 
		}
		public IfcCartesianTransformationOperator MappingTarget // : IfcCartesianTransformationOperator
		{
			get
			{
				return refMappingTarget == null ? null : ObjectStore.Get<IfcCartesianTransformationOperator>(refMappingTarget);
			}
			set
			{
			    // The cached target comes from the id the store returns for the new value,
			    // narrowed to int.
			    long unk = base.ObjectStore.SetInstanceAttribute<IfcCartesianTransformationOperator>(this, "MappingTarget", value);
                this.refMappingTarget = new Unknown((int)unk);
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row); 
			long? lngMappingSource = row.Field<long?>("MappingSource");			
 
			if (lngMappingSource.HasValue)
			{
				refMappingSource = ObjectStore.Get<IfcRepresentationMap>((int) lngMappingSource, false, null);
			
			}
 
			long? lngMappingTarget = row.Field<long?>("MappingTarget");			
 
			if (lngMappingTarget.HasValue)
			{
                // There is no store lookup here, unlike MappingSource above; only the id is
                // wrapped.
                refMappingTarget = new Unknown((int)lngMappingTarget);
			}
		}
		public IfcMappedItem():base()
		{
				
		}
	} 
}
