/*
 * Abstract property base with name and description in Attributes, two read-only
 * dependency-relationship aggregates and one complex-property aggregate. LoadValues is the only
 * writer of these three fields and reads each from its own nullable key column. Each getter
 * returns null while its field is unset and otherwise resolves it through ObjectStore.
 */
namespace Ifc.Base.IfcClasses
{
	using System.ComponentModel;
	using System.Data;
	
	using static IfcConstants;
	
	public abstract class IfcProperty : Instance
	{
		public IfcIdentifier Name {
			get {
				return (IfcIdentifier)((string)Attributes["Name"]);
			}
			set
			{
				SetAttribute("Name", (string)value);
			}
		}
		
		public IfcText Description {
			get {
				return (IfcText)((string)Attributes["Description"]);
			}
			set
			{
				SetAttribute("Description", (string)value);
			}
		}
		
		/// <summary>
		/// Set only in LoadValues; stays null when the row's PropertyForDependance column is null.
		/// </summary>
		Aggregate<IfcPropertyDependencyRelationship> invAggPropertyForDependance = null;
		public Aggregate<IfcPropertyDependencyRelationship> PropertyForDependance {
			get {
				if (invAggPropertyForDependance == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcPropertyDependencyRelationship>>(invAggPropertyForDependance);
			}
		}
		
		Aggregate<IfcPropertyDependencyRelationship> invAggPropertyDependsOn = null;
		public Aggregate<IfcPropertyDependencyRelationship> PropertyDependsOn {
			get {
				if (invAggPropertyDependsOn == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcPropertyDependencyRelationship>>(invAggPropertyDependsOn);
			}
		}
		
		Aggregate<IfcComplexProperty> invAggPartOfComplex = null;
		public Aggregate<IfcComplexProperty> PartOfComplex {
			get {
				if (invAggPartOfComplex == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcComplexProperty>>(invAggPartOfComplex);
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			// The three columns are read independently, so any subset may be present, and each
			// missing one leaves its getter returning null.
			var attr = row.Field<long?>("PropertyForDependance");
			if (attr != null) {
				invAggPropertyForDependance = ObjectStore.Get<Aggregate<IfcPropertyDependencyRelationship>>((int)attr, false, null);
			}
			var attr1 = row.Field<long?>("PropertyDependsOn");
			if (attr1 != null) {
				invAggPropertyDependsOn = ObjectStore.Get<Aggregate<IfcPropertyDependencyRelationship>>((int)attr1, false, null);
			}
			var attr2 = row.Field<long?>("PartOfComplex");
			if (attr2 != null) {
				invAggPartOfComplex = ObjectStore.Get<Aggregate<IfcComplexProperty>>((int)attr2, false, null);
			}
		}
	}
}
