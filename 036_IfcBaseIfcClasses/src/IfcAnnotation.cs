/*
 * Product-level annotation that lists curve, symbol and text occurrence types as known
 * data-contract types. Its only addition is the read-only inverse ContainedInStructure, which is
 * loaded from a row.
 */
using System.Runtime.Serialization;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	[KnownType(typeof(IfcAnnotationCurveOccurrence))]
	[KnownType(typeof(IfcAnnotationSymbolOccurrence))]
	[KnownType(typeof(IfcAnnotationTextOccurrence))] // Interface: IfcProduct
	public partial class IfcAnnotation : IfcProduct // Entity
	{ 
		// Inverse Attributes
		private Aggregate<IfcRelContainedInSpatialStructure> invAggContainedInStructure; 
		public Aggregate<IfcRelContainedInSpatialStructure> ContainedInStructure { get { if ( invAggContainedInStructure == null ) { return null; } return ObjectStore.Get<Aggregate<IfcRelContainedInSpatialStructure>>(invAggContainedInStructure); } }

		protected override void LoadValues(DataRow row)
		{
			// The base loader runs first so inherited fields are populated before the inverse link
			// is read.
			base.LoadValues(row);

			{ long? ag = row.Field<long?>("ContainedInStructure"); if(ag.HasValue) { invAggContainedInStructure = ObjectStore.Get<Aggregate<IfcRelContainedInSpatialStructure>>((int)ag); } }
		}
	} // ENTITY
} // NAMESPACE
