/*
 * Fill-area geometry with one OuterBoundary curve and an optional InnerBoundaries collection. Both
 * are held as references and resolved through ObjectStore on each read.
 */
using System.Runtime.Serialization;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcGeometricRepresentationItem
	public partial class IfcAnnotationFillArea : IfcGeometricRepresentationItem // Entity
	{ // Attributes
		/// <summary>
		/// The setter keeps only the id that SetInstanceAttribute returns, wrapped in Unknown. The
		/// getter turns that id back into an IfcCurve, or returns null if nothing was set or
		/// loaded.
		/// </summary>
		private Unknown refOuterBoundary;public IfcCurve OuterBoundary { get { if ( refOuterBoundary == null ) { return null; } return ObjectStore.Get<IfcCurve>(refOuterBoundary); } set { long i = ObjectStore.SetInstanceAttribute<IfcCurve>( this, "OuterBoundary", value); refOuterBoundary = new Unknown((int)i); } } 
		private Aggregate<IfcCurve> aggInnerBoundaries;
		/// <summary>
		/// The setter registers the collection with ObjectStore and then keeps the passed aggregate
		/// itself.
		/// </summary>
		public Aggregate<IfcCurve> InnerBoundaries { get { if ( aggInnerBoundaries == null ) { return null; } return ObjectStore.Get<Aggregate<IfcCurve>>(aggInnerBoundaries); } set { ObjectStore.SetAggregateAttribute<IfcCurve>(this, "InnerBoundaries",value); aggInnerBoundaries = value; } } 

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);

			{ long? r = row.Field<long?>("OuterBoundary"); if(r.HasValue) { refOuterBoundary = new Unknown((int)r); } }
			{ long? ag = row.Field<long?>("InnerBoundaries"); if(ag.HasValue) { aggInnerBoundaries = ObjectStore.Get<Aggregate<IfcCurve>>((int)ag); } }
		}
	} // ENTITY
} // NAMESPACE
