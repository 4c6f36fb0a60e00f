/*
 * Relates one IfcAppliedValue, ComponentOfTotal, to a collection of Components combined by an
 * ArithmeticOperator, with Name and Description as strings. The single reference is held as an
 * Unknown id and the collection as an aggregate. Both are resolved through ObjectStore and filled
 * from a row by LoadValues.
 */
using System.Runtime.Serialization;
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	public partial class IfcAppliedValueRelationship : Instance
	{ // Attributes
		/// <summary>
		/// Null, empty or unknown text reads as ADD, the same as a stored ADD.
		/// </summary>
		public IfcArithmeticOperatorEnum ArithmeticOperator {  get { object v = Attributes["ArithmeticOperator"]; if(v is string && string.IsNullOrEmpty((string)v) == false && Enum.IsDefined(typeof(IfcArithmeticOperatorEnum),v)) { return (IfcArithmeticOperatorEnum)Enum.Parse(typeof(IfcArithmeticOperatorEnum),(string)v); } else if( v is IfcArithmeticOperatorEnum) { return (IfcArithmeticOperatorEnum)v; } else return IfcArithmeticOperatorEnum.ADD; } set { SetAttribute<IfcArithmeticOperatorEnum>("ArithmeticOperator",value); } } 
		public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute<string>("Name",(string)value); } } 
		public IfcText Description { get { return (IfcText)(string)Attributes["Description"]; } set { SetAttribute<string>("Description",(string)value); } } 
		/// <summary>
		/// The setter stores the value in ObjectStore and keeps only the returned id, narrowed from
		/// long to int.
		/// </summary>
		private Unknown refComponentOfTotal;public IfcAppliedValue ComponentOfTotal { get { if ( refComponentOfTotal == null ) { return null; } return ObjectStore.Get<IfcAppliedValue>(refComponentOfTotal); } set { long i = ObjectStore.SetInstanceAttribute<IfcAppliedValue>( this, "ComponentOfTotal", value); refComponentOfTotal = new Unknown((int)i); } } 
		private Aggregate<IfcAppliedValue> aggComponents;
		/// <summary>
		/// Setting registers the collection in ObjectStore before caching it; each read resolves
		/// the cached aggregate again.
		/// </summary>
		public Aggregate<IfcAppliedValue> Components { get { if ( aggComponents == null ) { return null; } return ObjectStore.Get<Aggregate<IfcAppliedValue>>(aggComponents); } set { ObjectStore.SetAggregateAttribute<IfcAppliedValue>(this, "Components",value); aggComponents = value; } } 

		protected override void LoadValues(DataRow row)
		{

			{ long? r = row.Field<long?>("ComponentOfTotal"); if(r.HasValue) { refComponentOfTotal = new Unknown((int)r); } }
			{ long? ag = row.Field<long?>("Components"); if(ag.HasValue) { aggComponents = ObjectStore.Get<Aggregate<IfcAppliedValue>>((int)ag); } }
		}
	} // ENTITY
} // NAMESPACE
