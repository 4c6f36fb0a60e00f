/*
 * Enumerated property value holding an aggregate of chosen values and a reference to their
 * enumeration. LoadValues runs the base loader, then resolves both from key columns through
 * ObjectStore. Each setter hands the new value to ObjectStore first and then caches it.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcPropertyEnumeratedValue : IfcSimpleProperty
	{
		Aggregate<object> aggEnumerationValues = null;
		/// <summary>
		/// Cached as the typed instance, not a key wrapper; the getter passes this instance back to
		/// ObjectStore on each read.
		/// </summary>
		IfcPropertyEnumeration refEnumerationReference = null;
		public Aggregate<object> EnumerationValues {
			get {
				if (aggEnumerationValues == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<object>>(aggEnumerationValues);
			}
			set
			{
				ObjectStore.SetAggregateAttribute(this, "EnumerationValues", value);
				aggEnumerationValues = value;
			}
		}
		
		public IfcPropertyEnumeration EnumerationReference {
			get {
				if (refEnumerationReference == null) {
					return null;
				} else
				return ObjectStore.Get<IfcPropertyEnumeration>(refEnumerationReference);
			}
			set
			{
				ObjectStore.SetInstanceAttribute(this, "EnumerationReference", value);
				refEnumerationReference = value;
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var attr = row.Field<long?>("EnumerationValues");
			if (attr != null) {
				aggEnumerationValues = ObjectStore.Get<Aggregate<object>>((int)attr, false, null);
			}
			var attr1 = row.Field<long?>("EnumerationReference");
			if (attr1 != null) {
				refEnumerationReference = ObjectStore.Get<IfcPropertyEnumeration>((int)attr1, false, null);
			}
		}
	}
}
