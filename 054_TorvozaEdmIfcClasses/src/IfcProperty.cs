/*
 * Abstract base for properties, loaded without calling a base loader. Name and Description are
 * read as text and cast. Three key columns are then resolved through ObjectStore into aggregates
 * of dependency relationships and complex properties. Each getter returns null when its key was
 * absent and otherwise passes the stored aggregate back through ObjectStore.Get.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public abstract partial class IfcProperty : EdmInstance
	{
		public IfcIdentifier Name { get; private set; }
		public IfcText Description { get; private set; }

		/// <summary>
		/// PropertyForDependance and PropertyDependsOn share the IfcPropertyDependencyRelationship
		/// element type and differ only in their source column.
		/// </summary>
		private EdmAggregate<IfcPropertyDependencyRelationship> invAggPropertyForDependance;
		public EdmAggregate<IfcPropertyDependencyRelationship> PropertyForDependance
		{
			get
			{
				if (this.invAggPropertyForDependance == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcPropertyDependencyRelationship>>(this.invAggPropertyForDependance);
			}
		}
		private EdmAggregate<IfcPropertyDependencyRelationship> invAggPropertyDependsOn;
		public EdmAggregate<IfcPropertyDependencyRelationship> PropertyDependsOn
		{
			get
			{
				if (this.invAggPropertyDependsOn == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcPropertyDependencyRelationship>>(this.invAggPropertyDependsOn);
			}
		}
		/// <summary>
		/// Holds the IfcComplexProperty aggregate loaded for this property. IfcComplexProperty
		/// itself derives from this class and receives these fields through its base call.
		/// </summary>
		private EdmAggregate<IfcComplexProperty> invAggPartOfComplex;
		public EdmAggregate<IfcComplexProperty> PartOfComplex
		{
			get
			{
				if (this.invAggPartOfComplex == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcComplexProperty>>(this.invAggPartOfComplex);
			}
		}

		protected override void LoadValues(DataRow row)
		{
			this.Name = (IfcIdentifier)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			var invAggPropertyForDependance_Key = row.Field<int?>("PropertyForDependance");
			if (invAggPropertyForDependance_Key.HasValue)
				this.invAggPropertyForDependance = ObjectStore.Get<EdmAggregate<IfcPropertyDependencyRelationship>>(invAggPropertyForDependance_Key.Value);
			var invAggPropertyDependsOn_Key = row.Field<int?>("PropertyDependsOn");
			if (invAggPropertyDependsOn_Key.HasValue)
				this.invAggPropertyDependsOn = ObjectStore.Get<EdmAggregate<IfcPropertyDependencyRelationship>>(invAggPropertyDependsOn_Key.Value);
			var invAggPartOfComplex_Key = row.Field<int?>("PartOfComplex");
			if (invAggPartOfComplex_Key.HasValue)
				this.invAggPartOfComplex = ObjectStore.Get<EdmAggregate<IfcComplexProperty>>(invAggPartOfComplex_Key.Value);
		}
	}
}
