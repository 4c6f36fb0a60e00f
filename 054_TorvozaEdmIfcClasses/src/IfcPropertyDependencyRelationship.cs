/*
 * Loads a relationship between two properties: name, description and expression text, plus two
 * property keys, each kept in an EdmUnknown. The DependingProperty and DependantProperty getters
 * hand those wrappers to ObjectStore as IfcProperty. Either getter returns null if its key was
 * DBNull in the row.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertyDependencyRelationship : EdmInstance
	{
		private EdmUnknown refDependingProperty;
		private EdmUnknown refDependantProperty;
		public IfcLabel Name
		{
			get;
			private set;
		}

		public IfcText Description
		{
			get;
			private set;
		}

		public IfcText Expression
		{
			get;
			private set;
		}

		public IfcProperty DependingProperty
		{
			get
			{
				if (this.refDependingProperty != null)
				{
					return ObjectStore.Get<IfcProperty>(this.refDependingProperty);
				}
				return null;
			}
		}
		public IfcProperty DependantProperty
		{
			get
			{
				if (this.refDependantProperty != null)
				{
					return ObjectStore.Get<IfcProperty>(this.refDependantProperty);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			this.Expression = (IfcText)row.Field<string>("Expression");
			// The two keys are handled independently, so either reference may be present while the
			// other stays null.
			int? dependingPropertyKey = row.Field<int?>("DependingProperty");
			if (dependingPropertyKey.HasValue)
			{
				this.refDependingProperty = new EdmUnknown(dependingPropertyKey.Value);
			}
			int? dependantPropertyKey = row.Field<int?>("DependantProperty");
			if (dependantPropertyKey.HasValue)
			{
				this.refDependantProperty = new EdmUnknown(dependantPropertyKey.Value);
			}
		}
	}
}
