/*
 * Holds a document's name and description, read from a DataRow, and the aggregate of applied
 * values that reference it. ReferencingValues resolves the stored aggregate through ObjectStore.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcReferencesValueDocument : EdmInstance
	{
		private EdmAggregate<IfcAppliedValue> aggReferencingValues;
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

		public EdmAggregate<IfcAppliedValue> ReferencingValues
		{
			get
			{
				if (this.aggReferencingValues != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcAppliedValue>>(this.aggReferencingValues);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			// A DBNull key leaves aggReferencingValues null, so the getter returns null.
			int? num = row.Field<int?>("ReferencingValues");
			if (num.HasValue)
			{
				this.aggReferencingValues = ObjectStore.Get<EdmAggregate<IfcAppliedValue>>(num.Value, false);
			}
		}
	}
}
