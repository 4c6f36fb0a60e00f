/*
 * Abstract value record with IfcMonetaryValue as a known subtype. Name and Description are
 * strings, and ApplicableDate and FixedUntilDate are untyped objects, all in the Attributes map.
 * UnitBasis is a cached IfcMeasureWithUnit that is resolved through ObjectStore. Three read-only
 * inverse collections link this record to IfcReferencesValueDocument and to
 * IfcAppliedValueRelationship items. LoadValues fills the reference and all three inverse fields
 * from one row.
 */
using System.Runtime.Serialization;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	[KnownType(typeof(IfcMonetaryValue))] 
	public abstract partial class IfcAppliedValue : Instance, IfcObjectReferenceSelect
	{ // Attributes
		public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute<string>("Name",(string)value); } } 
		public IfcText Description { get { return (IfcText)(string)Attributes["Description"]; } set { SetAttribute<string>("Description",(string)value); } } 
		/// <summary>
		/// No type is enforced: whatever object was stored is returned unchanged, so callers must
		/// check its runtime type.
		/// </summary>
		public object ApplicableDate { get { return Attributes["ApplicableDate"]; } set { SetAttribute<object>("ApplicableDate",value); } } 
		public object FixedUntilDate { get { return Attributes["FixedUntilDate"]; } set { SetAttribute<object>("FixedUntilDate",value); } } 
		private IfcMeasureWithUnit refUnitBasis;public IfcMeasureWithUnit UnitBasis { get { if ( refUnitBasis == null ) { return null; } return ObjectStore.Get<IfcMeasureWithUnit>(refUnitBasis); } set { ObjectStore.SetInstanceAttribute<IfcMeasureWithUnit>(this, "UnitBasis",value); refUnitBasis = value; } } 

		// Inverse Attributes
		private Aggregate<IfcReferencesValueDocument> invAggValuesReferenced; 
		public Aggregate<IfcReferencesValueDocument> ValuesReferenced { get { if ( invAggValuesReferenced == null ) { return null; } return ObjectStore.Get<Aggregate<IfcReferencesValueDocument>>(invAggValuesReferenced); } }
		/// <summary>
		/// ValueOfComponents and IsComponentIn share an element type but come from different
		/// columns, so they stay separate lists.
		/// </summary>
		private Aggregate<IfcAppliedValueRelationship> invAggValueOfComponents; 
		public Aggregate<IfcAppliedValueRelationship> ValueOfComponents { get { if ( invAggValueOfComponents == null ) { return null; } return ObjectStore.Get<Aggregate<IfcAppliedValueRelationship>>(invAggValueOfComponents); } }
		private Aggregate<IfcAppliedValueRelationship> invAggIsComponentIn; 
		public Aggregate<IfcAppliedValueRelationship> IsComponentIn { get { if ( invAggIsComponentIn == null ) { return null; } return ObjectStore.Get<Aggregate<IfcAppliedValueRelationship>>(invAggIsComponentIn); } }

		/// <summary>
		/// A null column leaves its field null, so that property returns null rather than an empty
		/// collection.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{

			{ long? r = row.Field<long?>("UnitBasis"); if(r.HasValue) { refUnitBasis = ObjectStore.Get<IfcMeasureWithUnit>((int)r); } }
			{ long? ag = row.Field<long?>("ValuesReferenced"); if(ag.HasValue) { invAggValuesReferenced = ObjectStore.Get<Aggregate<IfcReferencesValueDocument>>((int)ag); } }
			{ long? ag = row.Field<long?>("ValueOfComponents"); if(ag.HasValue) { invAggValueOfComponents = ObjectStore.Get<Aggregate<IfcAppliedValueRelationship>>((int)ag); } }
			{ long? ag = row.Field<long?>("IsComponentIn"); if(ag.HasValue) { invAggIsComponentIn = ObjectStore.Get<Aggregate<IfcAppliedValueRelationship>>((int)ag); } }
		}
	} // ENTITY
} // NAMESPACE
