/*
 * Annotation occurrence that adds a nullable GlobalOrLocal enum, kept in the Attributes map, and a
 * FillStyleTarget point stored as an Unknown id. IfcAnnotationFillArea is registered as a known
 * data-contract type on this class.
 */
using System.Runtime.Serialization;
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	[KnownType(typeof(IfcAnnotationFillArea))] // Interface: IfcAnnotationOccurrence
	public partial class IfcAnnotationFillAreaOccurrence : IfcAnnotationOccurrence // Entity
	{ // Attributes
		/// <summary>
		/// A missing, empty or unrecognised value yields null rather than a default member.
		/// </summary>
		public IfcGlobalOrLocalEnum? GlobalOrLocal {  get { object v = Attributes["GlobalOrLocal"]; if(v is string && string.IsNullOrEmpty((string)v) == false && Enum.IsDefined(typeof(IfcGlobalOrLocalEnum),v)) { return (IfcGlobalOrLocalEnum)Enum.Parse(typeof(IfcGlobalOrLocalEnum),(string)v); } else if( v is IfcGlobalOrLocalEnum) { return (IfcGlobalOrLocalEnum)v; } return null; } set { SetAttribute<IfcGlobalOrLocalEnum?>("GlobalOrLocal",value); } } 
		private Unknown refFillStyleTarget;public IfcPoint FillStyleTarget { get { if ( refFillStyleTarget == null ) { return null; } return ObjectStore.Get<IfcPoint>(refFillStyleTarget); } set { long i = ObjectStore.SetInstanceAttribute<IfcPoint>( this, "FillStyleTarget", value); refFillStyleTarget = new Unknown((int)i); } } 


		protected override void LoadValues(DataRow row)
		{
			// After the base fields, FillStyleTarget is read as a bare id and resolved only when
			// the property is accessed.
			base.LoadValues(row);

			{ long? r = row.Field<long?>("FillStyleTarget"); if(r.HasValue) { refFillStyleTarget = new Unknown((int)r); } }
		}
	} // ENTITY
} // NAMESPACE
